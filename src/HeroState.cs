/*
 * Holds the hero's persistent progress and per-run stats on one scene object, reached through the
 * static State. Upgrade levels are indexes into stat tables that Awake fills, and refreshHeroValue
 * turns a level into current limits, copies them onto the PlayerControl of the object tagged
 * Player when one exists, and reports through the static setUI event. addScore and addExp clamp at
 * zero and notify the UI. The check methods compare counters with fixed thresholds, unlock each
 * achievement once through unlockAchive, and save through GameManager only when dataSlot is
 * non-empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroState : MonoBehaviour {

    /// <summary>
    /// The first HeroState to run Awake becomes State; later instances leave it unchanged.
    /// </summary>
    public static HeroState State;
    public bool canShoot = true;

	public string playerName = "MagicWing";
	//unique indicator to different saved game object
    public string dataSlot;

	//player's stats
	public int hp;       // Player's hit points.
	public int maxHp;    // Player's maximum hit points
	public int mp, maxMp, pow, maxPow;
    public int exp;
	public int score;    // Last score displayed on the heads-up display.
    public int lastScore;
    public int topScore;
    public int maxCombo;
    public float playedTime;
    public int buyHpExp;
    public int buyMpExp;
    /// <summary>
    /// A static event shared by every instance. It is invoked without a null check, so a handler
    /// must be subscribed before any method here raises it; otherwise the call throws
    /// NullReferenceException.
    /// </summary>
    public static event Action<string,int> setUI;//假装作为委托

    //combo counter
    public int hitCombo;

    //技能解锁
    public bool isActiveNecklace;
    public bool isRevived;



    /// <summary>
    /// Every table under these headers is replaced in Awake, so values set in the Inspector do not
    /// survive.
    /// </summary>
    [Header("升级宝石需要的经验")]
    public int[] gemNeedExp;
    [Header("升级能量罐需要的经验")]
    public int[] powNeedExp;
    [Header("升级拳和枪需要的经验")]
    public int[] armNeedExp;

    [Header("血条参数（绿晶石）")]
    public int hpGemLevel;
    public int[] hpLevelArr;

    [Header("蓝条参数（蓝晶石）")]
    public int mpGemLevel;
    public int[] mpLevelArr;

    [Header("技能消耗参数（紫晶石）")]
    public int mpConsumeGemLevel;
    /// <summary>
    /// Filled from mpDownArr by refreshHeroValue("mpConsume"), which then has the player reload its
    /// skills.
    /// </summary>
    public int mpDown;
    public int[] mpDownArr;

    [Header("能量罐参数")]
    public int powSlotLevel;
    public int[] powSlotLevelArr;

    [Header("拳的参数")]
    public int armLevel;
    public int allAddPow;
    public int[] allPowPerArr;

    [Header("枪的参数")]
    public int gunLevel;
    public int gunCoolNow;
    public int gunCoolMax;
    public int gunAddPow;

    /// <summary>
    /// Fraction of gunCoolMax below which refreshHeroValue("gun") sets canShoot, e.g. a maximum of
    /// 160 gives 128.
    /// </summary>
    public const float gunCritialVal = 0.8f;
    public const int gunStep = 5;
    public const int gunStepDown = -2;
    public int[] gunCoolMaxArr;
    public int[] gunPowPerArr;


    [Header("刀参数")]
    public int swordLevel;
    public int swordDurableNow;
    public int swordDurableMax;
    public int swordAddPow;

    public const int swordStepDown = 6;
    public int[] swordDurableMaxArr;
    public int[] swordPowPerArr;


    [Header("通关评价")]
    public List<string> easyReport;
    public List<string> normalReport;
    public List<string> hardReport;
    public List<string> expertReport;

    [Header("技能激活")]
    public bool SK0, SK1, SK2, SK3, SK4, SK5, SK6, SK7, SK8, SK9, SK10;
    public bool SK11, SK12, SK13, SK14, SK15, SK16, SK17, SK18;

    //成就记录
    [Header("成就")]
    public bool[] achiveMent = new bool[32];
    //图鉴记录
    [Header("图鉴")]
    public bool[] illustrate = new bool[13];

    [Header("累计完美防御次数")]
    public int PDefenceAmount;

    [Header("累计杀敌数")]
    public int killEnemyAmount;

    //dataSlot用来在最后计算储存是否需要储存
    private void Awake()
    {
        if (State == null)
        {
            State = this;
        }

        // Each level field indexes these tables, so valid levels are 0–5 for hp, mp, pow and gun,
        // 0–4 for arm and sword, and 0–3 for mpConsume; a larger level throws
        // IndexOutOfRangeException.
        armNeedExp = new int[] { 500, 1000, 1500, 2000, 2500, 3000 };
        gemNeedExp = new int[] { 400, 800, 1200, 1600, 2000, 2400 };

        allPowPerArr = new int[] { 0, 2, 3, 4, 5 };

        hpLevelArr = new int[] { 100, 150, 200, 250, 300, 350 };//血量数值

        mpLevelArr = new int[] { 150, 180, 210, 240, 270, 300 };//蓝量数值

        mpDownArr = new int[] { 0, -2, -4, -6 };//蓝量消耗数值

        powNeedExp = new int[] { 800, 1600, 2400, 3200, 4000, 4800 };

        powSlotLevelArr = new int[] { 1, 2, 3, 4, 5, 6 };

        gunCoolMaxArr = new int[] { 100, 130, 160, 190, 220, 250 };
        gunPowPerArr = new int[] { 0, 1, 2, 3, 4, 5 };

        //1 3 5 7 10
        swordDurableMaxArr = new int[] { 0, 100, 150, 200, 250 };
        swordPowPerArr = new int[] { 0, 3, 5, 7, 10 };
    }

	/// <summary>
	/// Resets the per-run values, then refreshes every derived stat. hp and mp are refilled to
	/// their maximum inside refreshHeroValue, while pow is pushed to the player as the 0 set here.
	/// </summary>
	public void initVal(){
		score = 0;
		pow = 0;
        gunCoolNow = 0;
        canShoot = true;

        isRevived = false;

        refreshHeroValue("hp");
        refreshHeroValue("mp");
        refreshHeroValue("pow");

        refreshHeroValue("arm");
        refreshHeroValue("gun");
        refreshHeroValue("sword");
        refreshHeroValue("mpConsume");
        
	}

	//trigger a reward animation after each hit
	public void addScore( int n ){
		
		// Example: score 5 with n = -8 gives -3, which is clamped to 0. topScore only ever moves
		// up.
		score += n;
		// Ensure score never goes below zero.
		if( score <= 0 ) score = 0;

        if (score > topScore)
        {
            topScore = score;
        }

        setUI("score", score);//递交HeroState这个类，并且直接调用GameManager里面的函数
	}

	public void addExp(int n){
		// Same clamp as score; the new exp is then sent to the UI under the key "exp".
		exp += n;
		// Ensure exp never goes below zero.
		if( exp <= 0 ) exp = 0;

        setUI("exp", exp);
    }

    public void startSetUI(string key, int n)
    {
        setUI(key, n);
    }


	/// <summary>
	/// Recomputes the stat named by _valStr from its level. Outside a scene with a Player-tagged
	/// object, only the local fields change, and in most cases no UI event is raised.
	/// </summary>
	public void refreshHeroValue(string _valStr){

        GameObject p = GameObject.FindWithTag("Player");
        PlayerControl pControl;
        switch (_valStr)
        {
            #region 枪
            case "gun":
                gunCoolMax = gunCoolMaxArr[gunLevel];
                gunAddPow = gunPowPerArr[gunLevel];

                if (p == null){ break; }//菜单里面不能使用，所以作为break

                //使用场景中使用
                pControl = p.GetComponent<PlayerControl>();
                pControl.loadSkill();
                if (!pControl.myGunBar)
                {
                    break;
                }
                pControl.gunCoolMax = gunCoolMax;
                pControl.myGunBar.initBar(gunCoolNow, gunCoolMax);
                // canShoot is only ever set true here; e.g. gunCoolMax 100 with gunCoolNow 70 is
                // under 80, so shooting is enabled.
                if (gunCoolNow < gunCoolMax * gunCritialVal)
                {
                    State.canShoot = true;
                }
                //刷新gunicon
                setUI("setGunState", gunLevel);
                break;
            #endregion

            #region 血，蓝，能量上限

            case "hp":
                maxHp = hpLevelArr[hpGemLevel];
                // Raising the level refills hp to the new maximum.
                hp = maxHp;

                if (p == null) { break; }//菜单里面不能使用，所以作为break
                pControl = p.GetComponent<PlayerControl>();
                pControl.hp = hp;
                pControl.maxHp = maxHp;
                //刷新房间内英雄状态显示
                setUI("setHeroHpBar", hpGemLevel);
                break;

            case "mp":
                maxMp = mpLevelArr[mpGemLevel];
                mp = maxMp;
                if (p == null) { break; }//菜单里面不能使用，所以作为break

                pControl = p.GetComponent<PlayerControl>();
                pControl.mp = mp;
                pControl.maxMp = maxMp;
                //刷新房间内英雄状态显示
                setUI("setHeroMpBar", mpGemLevel);
                break;
            
            case "pow":
                // Only the maximum changes; the current pow is kept as it is.
                maxPow = powSlotLevelArr[powSlotLevel];
                if (p == null) { break; }//菜单里面不能使用，所以作为break

                pControl = p.GetComponent<PlayerControl>();
                pControl.pow = pow;
                pControl.maxPow = maxPow;
                //刷新房间内英雄状态显示
                setUI("setHeroPowBar", powSlotLevel);
                break;


            //刀的修改
            case "sword":

                swordDurableMax = swordDurableMaxArr[swordLevel];
                //刷新耐久
                swordDurableNow = swordDurableMax;
                swordAddPow = swordPowPerArr[swordLevel];

                if (p == null) { break; }//菜单里面不能使用，所以作为break

                pControl = p.GetComponent<PlayerControl>();
                pControl.loadSkill();
                pControl.swordDurableNow = swordDurableNow;
                pControl.swordDurableMax = swordDurableMax;
                //刷新gunicon
                setUI("setHeroSwordBar", swordLevel);
                break;


            //拳的修改
            case "arm":

                allAddPow = allPowPerArr[armLevel];

                if (p == null) { break; }//菜单里面不能使用，所以作为break

                pControl = p.GetComponent<PlayerControl>();
                pControl.loadSkill();
                //刷新gunicon
                setUI("setArmState", armLevel);
                break;


            //蓝耗
            case "mpConsume":

                mpDown = mpDownArr[mpConsumeGemLevel];//这个变量是在技能结尾用于计算技能消耗的MP

                if (p == null) { break; }//菜单里面不能使用，所以作为break

                pControl = p.GetComponent<PlayerControl>();
                pControl.loadSkill();
                break;

            case "neckLace":
                setUI("neckLace", 0);
                break;

            // Names not handled above are forwarded to setUI unchanged, with 0 as the value.
            default:
                setUI(_valStr, 0);
                break;

                #endregion
        }


    }


    /// <summary>
    /// Marks the id, asks GameManager to unlock "achieve_&lt;id&gt;" on Steam, adds
    /// GameManager.achiveExp[id] to exp and queues a localized message. id must be valid for both
    /// achiveMent (32 entries) and achiveExp.
    /// </summary>
    public void unlockAchive(int id, bool isNonFunc = false)
    {
        LangPack pack = GameManager.Instance.myLangPack;
        int val = GameManager.achiveExp[id];
        achiveMent[id] = true;


        //解锁steam成就
        GameManager.Instance.UnlockSteamAchievement("achieve_" + id);


        if (!isNonFunc)
            //成就对应的经验值
            addExp(val);
        else
        {
            // Same clamp as addExp but without raising setUI; checkPlayedTime uses this route.
            exp += val;
            // Ensure exp never goes below zero.
            if (exp <= 0) exp = 0;
        }
 

        GameManager.Instance.addViewAchive(pack.achive_unlock + ": " + pack.achiveNames[id] + "\n" + pack.achive_addExp + ": " + val);

    }

    /// <summary>
    /// Like unlockAchive but for illustrate (13 entries), without Steam. The message shows a stage
    /// number of id + 1, e.g. id 0 is stage 1.
    /// </summary>
    public void unlockCG(int id, bool isNonFunc = false)
    {
        LangPack pack = GameManager.Instance.myLangPack;
        int val = GameManager.cgExp[id];
        illustrate[id] = true;


        if (!isNonFunc)
            //成就对应的经验值
            addExp(val);
        else
        {
            exp += val;
            // Ensure exp never goes below zero.
            if (exp <= 0) exp = 0;
        }

        GameManager.Instance.addViewAchive("<color=yellow>" + pack.lang_stage + (id + 1) + ": " + pack.cg_nulock + "</color>" + "\n" + pack.collectionTips[id] + "\n" + pack.achive_addExp + ": " + val);

    }


    /// <summary>
    /// One call can unlock several tiers: with PDefenceAmount 150 and none unlocked, ids 12 and 13
    /// unlock and a single save follows.
    /// </summary>
    public void checkPDefence()
    {
        bool saveFlag = false;

        int initId = 12;
        if (!achiveMent[initId] && PDefenceAmount >= 10)
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        initId = 13;
        if (!achiveMent[initId] && PDefenceAmount >= 100)
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        initId = 14;
        if (!achiveMent[initId] && PDefenceAmount >= 1000)
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        // Saving waits until all tiers are checked, so there is at most one save per call.
        if (saveFlag && State.dataSlot != "")
        {
            //本地保存覆盖
            GameManager.Instance.saveGameData();
        }
    }

    public void checkKillEnemy()
    {
        bool saveFlag = false;

        int initId = 15;
        if (!achiveMent[initId] && killEnemyAmount >= 500)
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        initId = 16;
        if (!achiveMent[initId] && killEnemyAmount >= 5000)
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        initId = 17;
        if (!achiveMent[initId] && killEnemyAmount >= 50000)
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        if (saveFlag && State.dataSlot != "")
        {
            //本地保存覆盖
            GameManager.Instance.saveGameData();
        }
    }


    public void checkAllSkills()
    {
        LangPack pack = GameManager.Instance.myLangPack;

        int totalSkill = 19;
        int skillAmount = 0;

        // totalSkill 19 matches SK0 to SK18. GetField looks each name up on State's type, so a
        // missing SK field would make GetValue throw.
        for (int i = 0; i < totalSkill; i++)
        {
            if ((bool)State.GetType().GetField("SK" + i).GetValue(State))
            {
                ++skillAmount;
            }
        }

        int initId = 24;
        if (skillAmount >= totalSkill && !achiveMent[initId])
        {
            unlockAchive(initId, false);
            if (State.dataSlot != "")
            {
                //本地保存覆盖
                GameManager.Instance.saveGameData();
            }
        }
    }

    public void checkAllEquipment()
    {
        LangPack pack = GameManager.Instance.myLangPack;
        bool saveFlag = false;

        int initId = 18;
        // A maximum level is the table length minus one, e.g. hpLevelArr has 6 entries, so level
        // 5.
        if (!achiveMent[initId] && hpGemLevel >= (hpLevelArr.Length - 1))
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        initId = 19;
        if (!achiveMent[initId] && mpGemLevel >= (mpLevelArr.Length - 1))
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        initId = 20;
        if (!achiveMent[initId] && powSlotLevel >= (powSlotLevelArr.Length - 1))
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        initId = 21;
        if (!achiveMent[initId] && armLevel >= (allPowPerArr.Length - 1))
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        initId = 22;
        if (!achiveMent[initId] && gunLevel >= (gunPowPerArr.Length - 1))
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        initId = 23;
        // id 23 needs every stat at its top level, including mpConsumeGemLevel at 3; swordLevel is
        // not part of it.
        if (!achiveMent[initId] && hpGemLevel >= (hpLevelArr.Length - 1)
            && mpGemLevel >= (mpLevelArr.Length - 1)
            && mpConsumeGemLevel >= (mpDownArr.Length - 1)
            && powSlotLevel >= (powSlotLevelArr.Length - 1)
            && armLevel >= (allPowPerArr.Length - 1)
            && gunLevel >= (gunPowPerArr.Length - 1))
        {
            unlockAchive(initId, false);
            saveFlag = true;
        }

        if (saveFlag && State.dataSlot != "")
        {
            //本地保存覆盖
            GameManager.Instance.saveGameData();
        }
    }

    public void checkPlayedTime()
    {
        LangPack pack = GameManager.Instance.myLangPack;
        int initId = 31;
        // The threshold is 6 * 60 * 60 = 21600 in playedTime's units.
        if (!achiveMent[initId] && playedTime >= 6 * 60 * 60)
        {
            unlockAchive(initId, true);
            
            if (State.dataSlot != "")
            {
                //本地保存覆盖
                GameManager.Instance.saveGameData();
            }
        }
    }


    public void checkSurviveWave(int waveNumber)
    {
        LangPack pack = GameManager.Instance.myLangPack;
        bool isSave = false;

        //首杀第一波
        int initId = 25;
        // Thresholds 10, 100 and 300; one high wave number can unlock all three in one call.
        if (!achiveMent[initId] && waveNumber >= 10)
        {
            unlockAchive(initId, false);
            isSave = true;
        }

        initId = 26;
        if (!achiveMent[initId] && waveNumber >= 100)
        {
            unlockAchive(initId, false);
            isSave = true;
        }

        initId = 27;
        if (!achiveMent[initId] && waveNumber >= 300)
        {
            unlockAchive(initId, false);
            isSave = true;
        }

        if (isSave && State.dataSlot != "")
        {
            //本地保存覆盖
            GameManager.Instance.saveGameData();
        }
    }
}
