/*
 * Runs the player hero as a state machine driven by the animator. Update samples the keymap into
 * h, v and the button flags, then switches on ThisAction to request the next animation through
 * setAnim. FixedUpdate applies the velocities each action needs and keeps the hero inside the
 * camera's horizontal range. When the animator changes state, switchState clears the per-state
 * input latches, sets ThisAction, and spends skill costs and starts effects for special moves.
 * hitBoxOnEnable picks the skill data for the opening hit box, isHitTarget counts combos and wears
 * the sword, and setValue copies hp, mp, pow, gun heat and sword durability back into
 * HeroState.State after each change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Fields and methods used here without a declaration, such as hp, anim, rb, ThisAction, clipTime,
/// _Act, facing, inAir, setAnim and isMetCondition, come from CharacterBase or its own bases. This
/// class adds the player input, the combo routes, the weapon switching and the HUD bookkeeping on
/// top of them.
/// </summary>
public class PlayerControl : CharacterBase
{

    /*      Private參數      */
    
    float 
    nowKeepJumpTime;    //按住噴射 時間累計
    /// <summary>
    /// Stays true while up is held, so checkJumpPress and checkJumpInAir act only on the frame up
    /// goes from released to held, not on every frame it stays down.
    /// </summary>
    bool 
    pressJump;      //檢查一次噴射
    /// <summary>
    /// Set by checkJumpPress when a jump starts from a grounded state. On the next physics step
    /// checkJumpInAir consumes it to apply the take-off speed and refill the boost counter and hold
    /// timer.
    /// </summary>
    bool
    groundJump;     //地面噴射
    /// <summary>
    /// Air boosts still available. Take-off refills it to maxJumpCount. switchState sets it to 0
    /// when an air attack or air shot starts, so those moves use up any remaining boost.
    /// </summary>
    int 
    nowJumpCount;           //空中噴射次數
    /// <summary>
    /// Time.time when the last air shot state began. AirForward loops its shot only while less than
    /// 0.8 seconds have passed since this stamp.
    /// </summary>
    float
    nowAirGunTime;          //空中射擊時間
    /// <summary>
    /// Seconds left in the current dash. switchState sets it to dashTime, Update counts it down
    /// while in Dash, and FixedUpdate ends the dash once it reaches zero or below.
    /// </summary>
    float
    nowDashTime;        //衝刺時間
    /// <summary>
    /// Seconds left in the current roll. switchState sets it to rollTime, Update counts it down in
    /// GetUpRoll, and FixedUpdate stops the horizontal movement when it is used up.
    /// </summary>
    float 
    nowRollTime;      //翻滾時間
    /// <summary>
    /// Time.time of the last gun-heat decrease. Update lowers the heat at most once per second by
    /// comparing against it.
    /// </summary>
    float 
    gunCoolTime;    //冷卻
    /// <summary>
    /// nowRiseDragon counts rise-dragon starts since the last reSetVaule, which only Idle and
    /// Crouch trigger. The air and dash branches allow a new one only while it is below
    /// airRiseDragonMax. riseDragonLevel is 1 after a dash-started rise dragon, 2 after
    /// RiseDragonSuper, and 0 after a reset. While it is above 0, a rise dragon chains into
    /// RiseDragonCon.
    /// </summary>
    int 
    nowRiseDragon,          //上升降龍累計次數
    riseDragonLevel;        //超上升降龍判斷
    /// <summary>
    /// Combo counter display. It is created on the first hit that brings the combo to 3 or more and
    /// reused for later counts.
    /// </summary>
    HitCombo
    myHitCombo;         //連擊顯示
    /*      打擊及特技鍵判定      */
    [HideInInspector]
    public float
    h,              //左右
    v;              //上下
    /// <summary>
    /// Filled by Update each sampled frame. fire1, fire2, dash, berserk, gunBtn, swordBtn and aid
    /// are true only on the frame the key goes down. fire1P, fire2P and defence stay true while the
    /// key is held, which lets shots repeat and defence be kept up.
    /// </summary>
    public bool
    fire1,              //輕攻擊
    fire2,              //重攻擊
    fire1P, fire2P,         //按住輕重攻擊
    dash,               //跑動
    aid,                //支援技
    berserk,                //怒氣爆發
    defence,                //反擊                 
    gunBtn,             //換槍
    swordBtn;               //換劍
    /// <summary>
    /// Latches that remember a press so it can be acted on later in the clip. switchState clears
    /// fire1Pressed, fire2Pressed and berserkPressed on every state change. defencePressed is
    /// cleared only when the defence key is released and set again at the end of Update while it is
    /// held.
    /// </summary>
    public bool 
    fire1Pressed,   //有無按輕攻 檢查鍵用
    fire2Pressed,   //有無按重攻 檢查鍵用
    berserkPressed, //怒氣按鈕檢查
    defencePressed; //防禦鍵檢查
    /*      角色身上控制物件      */
    private HeroStateUI 
    heroUI;             //英雄狀態顯示UI
    /// <summary>
    /// Weapon icon panel from the HUD. It is updated on every weapon switch and when a worn-out
    /// sword is dropped.
    /// </summary>
    private WeaponPanel
    myWeapon;               //武器面板
    /// <summary>
    /// Child transform where the shot ray starts and where the muzzle flash is placed.
    /// </summary>
    Transform 
    gunPoint;   
    /// <summary>
    /// Animator controllers swapped onto anim whenever the weapon changes. Switch and attack state
    /// names are requested the same way on each controller.
    /// </summary>
    public RuntimeAnimatorController
    FistAC,     //徒手系Animator
    GunAC,      //槍支系Animator
    SwordAC;    //劍系Animator
    /*      技能控制物件與參數值      */
    Skill_Hero 
    mySkList;       //主角技能控制集 
    /// <summary>
    /// jumpPow is the vertical take-off speed and proJumpPow the speed of an air boost.
    /// keepJumpTime and keepJumpForce set how long, and how hard, extra upward force is added each
    /// physics step while up stays held after take-off. With a 0.02 second fixed step, 0.2 seconds
    /// is ten pushes of 20.
    /// </summary>
    float 
    jumpPow = 11f,      //跳起高度
    proJumpPow = 11f,   //噴射高度
    keepJumpTime = 0.2f,    //按住噴射時間
    keepJumpForce = 20f;    //噴射力道
    /// <summary>
    /// Number of air boosts refilled at each ground take-off.
    /// </summary>
    int 
    maxJumpCount = 1;                   //最高噴射次數
    /// <summary>
    /// dashPowerX is the horizontal speed held for dashTime seconds. The roll moves at rollSpeed
    /// for rollTime seconds, and switchState overwrites rollSpeed's sign with the roll direction on
    /// every roll.
    /// </summary>
    float 
    dashTime = 0.2f,    //衝刺時間
    dashPowerX = 30f,   //衝刺水平力道
    rollTime = 0.5f,    //翻滾持續時間
    rollSpeed = 10f;    //翻滾移動速度
    /// <summary>
    /// Upper bound on nowRiseDragon for rise dragons started from the air or from a dash.
    /// </summary>
    int
    airRiseDragonMax = 1;                   //空中可降龍次數  
    /// <summary>
    /// Handles to the running revive and get-up glow coroutines. They are kept so a new start can
    /// stop the old one before two of them write to the material at once.
    /// </summary>
    private Coroutine
    reviveCo,   //閃爍index
    getupCo;    //閃爍index
    /// <summary>
    /// Set when a combo branch commits to a follow-up. hitBoxOnEnable reads it to choose the
    /// no-FallFly versions of the heavy and k1 skills, and switchState clears it on every state
    /// change.
    /// </summary>
    bool 
    continueAtk;        //可以接續打斷動作

    /*      OnEnable      */
    void OnEnable () {
        // While enabled, the hero receives HeroState.setUI broadcasts through setValue and is
        // listed in GameManager.PlayerBox. OnDisable removes both, so a disabled hero is neither
        // updated by the event nor kept in the player list.
        HeroState.setUI += this.setValue;    //設置狀態
        GameManager.PlayerBox.Add(this.gameObject);
    }
    /// <summary>
    /// Must mirror OnEnable exactly. Otherwise the static event keeps a delegate to this object,
    /// which is why setValue checks this == null before writing state.
    /// </summary>
    void OnDisable () {
        HeroState.setUI -= this.setValue;    //取消狀態
        GameManager.PlayerBox.Remove(this.gameObject);
    }

    /*      StartFunc      */
    protected override void Start () {
        // The base setup runs before the player-specific wiring below, which reads inherited
        // fields such as render and anim.
        base.Start();   //角色初始設定
        // Builds the Skill_Hero table. Every isMetCondition, runMetCondition and mySK lookup reads
        // mySkList, so this must come before any state code runs.
        loadSkill();    //技能動作集讀取
        // The hero's attacks target both enemies and buildings; this mask is also what the dash
        // uses in FixedUpdate to stop when touching a target.
        targetMask = enemiesMask | buildingMask;
        ThisCamp = Camp.Player; //主角隊伍設定
        // ** 身上接駁 **
        hurtBox = this.transform.Find("HurtBox");   //可受擊區
        bodyBox = this.transform.Find("Body").GetComponent<BodyChecker>();  //身體判定區
        hitBox = this.transform.Find("HitBox").GetComponent<HitBox>();      //打擊判定區
        hitBox.init();  //打擊函式初始化
        gunPoint = this.transform.Find("GunPoint"); //槍針取得
        // The HUD is found by object name each time Start runs. Every bar and panel field assigned
        // next comes from this one HeroStateUI.
        heroUI = GameObject.Find("HEROUI").transform.Find("HeroStateUI").GetComponent<HeroStateUI>();   //顯示面板取得
        myHpBar = heroUI.hpBar;     //生命條
        myMpBar = heroUI.mpBar;     //能量條
        myPowBar = heroUI.powBar;   //怒氣條
        myGunBar = heroUI.gunBar;   //射擊條
        mySwordBar = heroUI.swordBar;   //劍磨耐久
        myWeapon = heroUI.weaponPanel;  //武器面板
        // ** 資料初始化 **
        Physics2D.queriesStartInColliders = false;  //射線取消自己的碰撞器
        // After the new material is assigned to render.material, render.sharedMaterial refers to
        // this same per-instance copy. That is why later code such as onDead and the glow
        // coroutines can write _Value and _Saturation through sharedMaterial without touching
        // other renderers.
        myMat = new Material(Shader.Find ("BRAROTO/SetHSV"));    //赋值新材料球，为了跟其物体的材料球区别开
        render.material = myMat; //替换新的材料球
        render.sharedMaterial.SetFloat ("_Value", shader_Value); //再用回设置的值
        // defaultMoveSpeed keeps the base value so onDead can restore moveSpeed after anything
        // that changed it.
        moveSpeed = defaultMoveSpeed = 7f;  //角色移速設定
        // Sets the inherited moveFieldX value to 1 for this hero.
        moveFieldX = 1f;    //畫面左右超出界線
        // ** 狀態歸檔 **
        HeroState.State.refreshHeroValue("hp");    //角色生命值
        HeroState.State.refreshHeroValue("mp");    //角色能量值
        HeroState.State.refreshHeroValue("pow");   //角色怒氣值
        HeroState.State.refreshHeroValue("sword"); //角色劍耐久
        HeroState.State.refreshHeroValue("mpConsume"); //角色能量耗費
        // Gun heat starts from the value kept in HeroState.State, not from zero, and the gun bar
        // is initialized with it. gunBarAnim is assigned only after initBar, and setValue checks
        // it for null before playing an animation on it.
        gunCoolNow = HeroState.State.gunCoolNow;   //射擊冷卻累計值
        gunCoolMax = HeroState.State.gunCoolMax;   //射擊冷卻最大值
        myGunBar.initBar(gunCoolNow, gunCoolMax);  //射擊條初始化
        gunBarAnim = heroUI.gunBarAnim; //射擊條改動
        // ** 初始角色狀態 **
        ThisMeleeWeapon = WeaponState.Fist; //近戰武器設定為徒手
        ThisWeapon = WeaponState.Fist;  //近戰武器設定為徒手
        anim.runtimeAnimatorController = FistAC; //動畫集設為徒手系
        myWeapon.switchState(ThisWeapon);    //武器面板浮空徒手圖
        // def and maxDef start equal at 5.
        def = maxDef = 5;  //防禦值+
        // ** 受傷及死亡音效表 **
        hurtAnimList = new string[] { "Hurt0" };
        hurtSoundList = new string[] { "hero_damage0","hero_damage1" };
        dieSoundList = new string[] { "hero_damage2"};
        // ** 後置初始化 **
        afterStart();   //後置初始化
        // When the stored player name matches either spelling, every skill flag SK0 through SK18
        // is turned on. It logs a red console message first.
        if(HeroState.State.playerName == "mhhfcom" || HeroState.State.playerName == "Mhhfcom")
        {
            Debug.Log("<color=red>技能全开</color>");
            for (int i=0;i < 19;i++)
            {
                // Reflection looks up each public field named SK plus the index on HeroState.State
                // and sets it to true. The loop bound 19 covers SK0 through SK18, the highest flag
                // this file checks.
                HeroState.State.GetType().GetField("SK" + i).SetValue(HeroState.State,true);
            }
        }
    }

    /*      UpdateFunc      */
    protected override void Update () {
        // Base Update runs first, so the state handling below sees the inherited values it updated
        // this frame.
        base.Update();  //角色基本Update
        // ** 控制鍵判定 **
        if(!GameManager.Instance.isGamePause && !GameManager.Instance.isControlLock)    //遊戲不處於暫停
        {
            // Input is read only when the game is neither paused nor control-locked. Otherwise h,
            // v and every button flag keep their values from the last sampled frame, including
            // one-frame KeyDown flags.
            KType key = GameManager.Instance.myKeymap;   //取得鍵位設定
            //左右
            bool xl = Input.GetKey(key.Left);  //左
            bool xr = Input.GetKey(key.Right); //右
            // Opposite keys cancel each other. Both held, or neither held, gives h = 0; otherwise
            // left gives -1 and right gives 1. Update only ever assigns -1, 0 or 1, which the
            // facing comparisons and the localScale flips rely on.
            if(xl && xr || !xl && !xr)
            {
                this.h = 0f;  //無輸入停止水平移動
            }
            else if (xl)
            {
                this.h = -1f;  //按左驅動水平移動   
            }
            else if (xr)
            {
                this.h = 1f;  //按右驅動水平移動
            }
            //上下
            bool yu = Input.GetKey(key.Jump);  //上
            bool yd = Input.GetKey(key.Crouch); //下
            // The same cancellation applies vertically: Jump alone gives v = 1 and Crouch alone
            // gives v = -1. Many states compare v with the exact value -1, and the jump checks
            // test v > 0.
            if(yu && yd || !yu && !yd)
            {
                this.v = 0f;  //無輸入停止垂直移動
            }
            else if (yu)
            {
                this.v = 1f;  //按上驅動垂直移動   
            }
            else if (yd)
            {
                this.v = -1f;  //按下驅動垂直移動
            }

            // These KeyDown flags are true for one frame per press, so each press can trigger at
            // most one state change.
            this.fire1 = Input.GetKeyDown(key.LightAtk); //檢查輕攻擊鍵
            this.fire2 = Input.GetKeyDown(key.HeavyAtk); //檢查重攻擊鍵
            this.dash = Input.GetKeyDown(key.Dash); 
            this.berserk = Input.GetKeyDown(key.Berserk);
            this.gunBtn = Input.GetKeyDown(key.GunSwitch);    //檢查武器切換
            this.swordBtn = Input.GetKeyDown(key.SwordSwitch);      //檢查武器切換
            this.aid = Input.GetKeyDown(key.Call);      //支援技
            // The held versions of the attack keys are what let shooting states replay their clip
            // while the button stays down.
            this.fire1P = Input.GetKey(key.LightAtk);
            this.fire2P = Input.GetKey(key.HeavyAtk);
            this.defence = Input.GetKey(key.Defence);      //開啟防禦

            // 防禦鍵沒按
            if(!defence)
            {
                // Releasing defence clears the latch. Because the latch is set again at the end of
                // Update while defence is held, the "defence && defencePressed == false" tests in
                // the control methods pass only on the first held frame. Holding defence through a
                // return to Idle does not restart DefenceBefore.
                defencePressed = false;
            }
        }

        // ** 武器冷卻降低 **
        if(HeroState.State.gunCoolNow > 0 && Time.time - gunCoolTime > 1)
        {
            // Once per second while heat is above zero, HeroState.gunStepDown is passed to
            // setValue, which adds it to gunCoolNow. Going through setValue also updates the bar,
            // its flash animation and canShoot. Example: the last decrease at 10.0 and Time.time
            // at 11.05 passes the one-second test, and the stamp becomes 11.05.
            setValue("gunCool", HeroState.gunStepDown);
            gunCoolTime = Time.time;
        }
        
        // ** 角色動作判定  **
        switch(ThisAction)
        {   
            // ** 基本狀態處理 **
            case Action.Idle:
                // Reaching Idle with no hp runs the death path here. onDead returns early once
                // isDead is set, so a repeat within the same death does nothing, and the forced
                // Dead animation hands control to the Dead case.
                if(hp <= 0)
                {
                    onDead();  //宣告死亡
                    setAnim("Dead", true);
                    break;
                }
                
                // Moving is the animator's movement blend value. Idle always writes 0, and Move
                // writes the magnitude of h.
                anim.SetFloat("Moving", 0);  //移動狀態結束
                checkInAir();   //檢查是否在空中
                // Dash together with defence rolls. This is checked before the sideways input, so
                // holding a direction while pressing both keys still rolls.
                if(dash && defence && isMetCondition(mySkList.GetUpRoll) )    //踏衝防禦跳起
                {
                    setAnim("GetUpRoll", true);
                }
                else if(h != 0) //左右有輸入
                {
                    setAnim("Move");
                }
                
                // Down held in Idle requests Crouch after any roll or move request made earlier in
                // the same frame.
                if(v < 0) //下鍵有輸入
                {
                    setAnim("Crouch", true);
                }
                
                // standControl runs on every Idle frame, even after one of the setAnim calls
                // above, so an attack pressed on the same frame can also request its animation.
                standControl(); //基本站立攻擊控制
            break;
            
            case Action.Move:
                // The blend value follows the magnitude of h. The actual movement is done in
                // FixedUpdate from moveSpeed × h.
                anim.SetFloat("Moving", Mathf.Abs(h));   //移動狀態開始
                checkInAir();   //檢查是否在空中
                if(h != 0)     //左右有輸入
                {
                    // Setting localScale.x to h mirrors the hero, and h is exactly -1 or 1 inside
                    // this branch.
                    transform.localScale = new Vector3(h, 1, 1);	//轉向控制
                }

                if(h == 0) //左右輸入停止
                {
                    setAnim("Idle", true);
                }

                if(v < 0) //下鍵有輸入
                {
                    setAnim("Crouch", true);
                }
                standControl(); //基本站立攻擊控制
            break;
            
            case Action.Crouch:
                if(h != 0)     //左右有輸入
                {
                    transform.localScale = new Vector3(h, 1, 1);	//轉向控制
                }
                // Any v other than -1, whether released or up, leaves the crouch for Idle.
                if(v != -1)
                {
                    setAnim("Idle");
                }
                crouchControl();    //下蹲攻擊控制
            break;

            // ** 腳踏攻擊 **
            case Action.ChaseAttack:
                // Most states leave only when clipTime has reached 1 and _Act is also true. The
                // two conditions are checked together throughout this switch.
                if(clipTime >= 1 && _Act) {
                    // Still holding down when the chase attack ends returns to the crouch;
                    // otherwise the hero goes to Idle.
                    if(v == -1) {
                        setAnim("Crouch",0.8f);
                    }else{
                       setAnim("Idle", true);
                    }
                }
            break;
            
            // ** 空中下踢 **
            case Action.BackKick:
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle", true);
                }
                anyControl();
            break;

            // ** 斜上鉤拳 **
            case Action.UpHook:
                // Checking for an up press during the hook lets the player jump out of it
                // mid-animation.
                checkJumpPress();   //按上噴射
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle", true);
                }
                anyControl();
            break;

            // ** 空中上升龍 **
            case Action.RiseDragon:
            case Action.RiseDragon_2:
            case Action.RiseDragonS:
            case Action.RiseDragonS_2:
                // A dash-started rise dragon (riseDragonLevel above 0) chains into RiseDragonCon
                // once clipTime reaches 0.65. Otherwise the same point reopens full air control
                // through inairControl. The case ends in JumpFall at the clip's end.
                if(riseDragonLevel > 0)
                {
                    if(clipTime >= 0.65f)
                    {
                        setAnim("RiseDragonCon");
                    }
                }
                else if(clipTime >= 0.65)
                {
                    inairControl();
                }
                // This test has no _Act check and runs even when a request was made above on the
                // same frame.
                if(clipTime >= 1) {
                    setAnim("JumpFall");
                }
                anyControl();
            break;
            // ** 空中雙上升龍 **
            case Action.RiseDragonCon:
                // For the first 70% of the double rise dragon, only anyControl's berserk and
                // super-skill checks run. After that, full air control returns.
                if(clipTime >= 0.7 && _Act) {
                    inairControl();
                }
                else
                {
                    anyControl();
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("JumpFall");
                }
            break;
            // ** 空中超上升龍 **
            case Action.RiseDragonSuper:
            case Action.RiseDragonSuper_2:
                // The super rise dragon locks out normal air input until 80% of its clip; before
                // that only anyControl is consulted.
                if(clipTime >= 0.8)
                {
                    inairControl();
                }
                else
                {
                    anyControl();
                }
                if(clipTime >= 1) {
                    setAnim("JumpFall");
                }
            break;
            // ** 奇蹟上鉤拳 **
            case Action.UnquePunch:
            case Action.UnquePunch_2:
                // The uppercut can be cancelled into a roll with dash and defence at any point.
                // Otherwise it returns to Idle once the clip ends.
                if(dash && defence && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                    
                    setAnim("GetUpRoll", true);
                }
                else if(clipTime >= 1)
                {
                    setAnim("Idle");
                }
                anyControl();
            break;
            
            // ** 空中跳起 **
            case Action.JumpUp:
            case Action.JumpFall:
            case Action.JumpRoll:
                // Only JumpRoll turns into JumpFall when its clip ends. JumpUp and JumpFall stay
                // as they are until checkLand in FixedUpdate or an air input changes the state.
                if(clipTime >= 1 && stName("JumpRoll")) {    //跳起後 進入降落狀態
                    setAnim("JumpFall");
                }
                
                inairControl(); //空中控制
            break;

            // ** 受擊狀態 **
            case Action.Hurt0:
                // checkHurt is called only while the animator's current state name is Hurt0.
                if(stName("Hurt0")) { //Hurt0初始化判定
                    checkHurt();    //取消Hit凍結偵測
                }

                // Light attack with defence held breaks out of the hurt state with ReviveBreak.
                // setValue is passed the skill's needHp before the animation starts. The case ends
                // here even when the cost check fails, so anyControl is skipped on that frame.
                if(fire1 && defence ) //角色狀態判定 與按鍵輸入判定
                {
                    if(isMetCondition(mySkList.ReviveBreak)) {
                        setValue("hp", mySkList.ReviveBreak.needHp);
                        setAnim("ReviveBreak", true);    //強反擊
                    }
                    break;
                }
                anyControl();   //跳躍及特技鍵判定
            break;
            
            // ** 受雷弱直狀態 **
            case Action.Stiff:
                // myStiffTime is counted down by frame time inside the condition itself. When it
                // reaches zero it is clamped and the hero returns to Idle. Example: 0.5 seconds at
                // 60 frames per second lasts about 30 frames.
                if((myStiffTime -= UnityEngine.Time.deltaTime)<= 0) {
                    myStiffTime = 0;
                    setAnim("Idle");
                }

                if(fire1 && defence ) //角色狀態判定 與按鍵輸入判定
                {
                    if(isMetCondition(mySkList.ReviveBreak)) {
                        setValue("hp", mySkList.ReviveBreak.needHp);
                        setAnim("ReviveBreak", true);    //強反擊
                    }
                    break;
                }
                anyControl();   //跳躍及特技鍵判定
            break;
            
            // ** 空中受大震仰天飛 **
            case Action.FallFly:
                // FallFly returns to Idle only on the ground, after clipTime passes 2, and with
                // _Act set.
                if(!inAir && clipTime > 2f && _Act)
                {
                    setAnim("Idle");
                }
                // The berserk press is latched for the whole FallFly state because GetUpSuper
                // waits until clipTime reaches 0.1, so a press made before that point still
                // counts. switchState clears the latch on the next state change.
                if(berserk)
                {
                    berserkPressed = true;
                }
                // Death is checked before any recovery input, so a hero with no hp cannot use
                // GetUpSuper.
                if(hp <= 0) //倒地死亡判定
                {
                    onDead();  //宣告死亡
                }
                else if(berserkPressed && clipTime >= 0.1f && HeroState.State.SK18)    //角色狀態判定 與按鍵輸入判定
                {
                    if(isMetCondition(mySkList.GetUpSuper)) {
                        setAnim("GetUpSuper", true);    //強反擊
                    }
                }
                else
                {
                    anyControl();   //跳躍及特技鍵判定
                }
            break;
            
            // ** 空中受小震仰天飛 **
            case Action.FallFly2:
                // Unlike FallFly, this state and HurtAir take the berserk press only on the frame
                // it happens, with no latch and no clipTime delay.
                if(hp <= 0) //倒地死亡判定
                {
                    onDead();  //宣告死亡
                }
                else if(berserk && HeroState.State.SK18)    //角色狀態判定 與按鍵輸入判定
                {
                    if(isMetCondition(mySkList.GetUpSuper)) {
                        setAnim("GetUpSuper", true);    //強反擊
                    }
                }
                else
                {
                    anyControl();   //跳躍及特技鍵判定
                }
            break;

            // Same handling as FallFly2: death first, then a berserk GetUpSuper if SK18 is set and
            // the cost can be paid, otherwise anyControl.
            case Action.HurtAir:
                if(hp <= 0) //倒地死亡判定
                {
                    onDead();  //宣告死亡
                }
                else if(berserk && HeroState.State.SK18)    //角色狀態判定 與按鍵輸入判定
                {
                    if(isMetCondition(mySkList.GetUpSuper)) {
                        setAnim("GetUpSuper", true);    //強反擊
                    }
                }
                else
                {
                    anyControl();   //跳躍及特技鍵判定
                }
            break;
            
            // ** 地面受倒地 **
            case Action.FallDown:
                if(hp <= 0) //倒地死亡判定
                {
                    onDead();  //宣告死亡
                    setAnim("Dead", true);
                }
                else if(UnityEngine.Time.time - nowLieTime >= lieTime)    //角色狀態判定 與按鍵輸入判定
                {
                    // Lying time is measured from nowLieTime, which switchState stamps on FallDown
                    // and Dead. FallDown_noParam does not stamp it, so that entry keeps whatever
                    // time was stored before.
                    setAnim("GetUp", true); //立刻強制轉換
                }
                else
                {
                    anyControl();   //跳躍及特技鍵判定
                }
            break;
            
            // ** 死亡狀態 **
            case Action.Dead:
                // After lieTime has passed since the Dead stamp, deadTask either revives the hero
                // or ends the run. It is called on every later frame spent in Dead.
                if(UnityEngine.Time.time - nowLieTime >= lieTime) //角色狀態判定 與按鍵輸入判定
                {
                    deadTask(); //結束邏輯
                }
            break;

            // ** 倒地後站起 **
            case Action.GetUp:
                checkInAir();   //檢查在空中
                // A sideways press in the first half of the get-up turns it into a roll toward h,
                // which switchState uses only when the roll starts from GetUp. Otherwise the
                // get-up returns to Idle when its clip ends.
                if(h != 0 && clipTime < 0.5f && _Act ) {
                    setAnim("GetUpRoll", true);
                }
                else if(clipTime >= 1 && _Act) {
                    setAnim("Idle", true);
                }

                anyControl();   //跳躍及特技鍵判定
            break;
            
            // ** 倒地後重飛 **
            case Action.GetUpSuper:
                // The super get-up ends in JumpFallSuper, which FixedUpdate handles like a normal
                // fall.
                if(clipTime >= 1 && _Act) {
                    setAnim("JumpFallSuper", true);
                }
                anyControl();   //跳躍及特技鍵判定
            break;
            
            // ** 狀打後翻滾 **
            case Action.GetUpRoll:
                // Update only counts the roll timer down. FixedUpdate supplies the roll speed, and
                // once the timer is used up it stops the horizontal movement and calls checkLand.
                if(nowRollTime > 0)
                {
                    nowRollTime -= UnityEngine.Time.deltaTime;
                }
                anyControl();   //跳躍及特技鍵判定
            break;
            
            // ** 衝刺狀態 **
            case Action.Dash:
                // A weapon switch pressed during a dash is handled first, but the move checks
                // below still run on the same frame.
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }

                // Dash follow-ups in priority order: dash with defence rolls; heavy toward the
                // facing direction starts a rise dragon if SK6 is set and the air limit allows;
                // any other heavy press becomes DashKick with SK12; light on the ground becomes
                // the uppercut with SK7. Anything else falls to anyControl.
                if(dash && defence && isMetCondition(mySkList.GetUpRoll) )    //踏衝防禦跳起
                {
                    
                    setAnim("GetUpRoll", true);
                }
                else if(fire2 &&  h == facing && HeroState.State.SK6 && nowRiseDragon < airRiseDragonMax)    //上升降龍
                {
                    // Level 1 marks a dash-started rise dragon, which is what lets the RiseDragon
                    // case chain into RiseDragonCon. Only Sword and Fist request an animation
                    // here.
                    riseDragonLevel = 1;
                    if(ThisWeapon == WeaponState.Sword)
                    {
                        setAnim("RiseDragonS", true);
                    }
                    else if(ThisWeapon == WeaponState.Fist)
                    {
                        setAnim("RiseDragon", true);
                    }
                }
                else if(fire2 && HeroState.State.SK12){    //下方突襲
                    // DashKick is requested only when its cost can be paid. Otherwise this branch
                    // does nothing, and anyControl is not reached on this frame.
                    if(isMetCondition(mySkList.DashKick)) {
                        setAnim("DashKick", true);
                    }   
                }
                else if(fire1 && !inAir && HeroState.State.SK7){    //奇蹟上鉤拳
                    // !inAir in the condition limits the dash uppercut to dashes on the ground.
                    if(isMetCondition(mySkList.UnquePunch)) {
                        setAnim("UnquePunch", true);
                    }
                }
                else{
                    anyControl();   //跳躍及特技鍵判定
                }
                // ** 時間耗完處理 **
                if(nowDashTime > 0)
                {
                    // Counted here and read in FixedUpdate, which ends the dash once the value is
                    // zero or below.
                    nowDashTime -= UnityEngine.Time.deltaTime;
                }
            break;
            
            // ** 怒氣狀態 **
            case Action.Berserk:
            case Action.Revive:
            case Action.ReviveBreak:
                // Berserk, Revive and ReviveBreak ignore all input and return to Idle when their
                // clip ends.
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
            break;

            // ** 防禦狀態 **
            case Action.DefenceBefore:
                // Releasing defence during the wind-up cancels straight to Idle. Holding it until
                // the clip ends enters Defence.
                if(!defence) {
                    setAnim("Idle");
                }
                else if(clipTime >= 1 && _Act) {
                    setAnim("Defence");    
                }
            break;
            case Action.Defence:
                checkInAir();   //檢查在空中
                // The hero stays in Defence only while the key is held. A dash press rolls, and
                // releasing the key goes to DefenceAfter.
                if(dash && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                    
                    setAnim("GetUpRoll");
                }
                if(!defence) {
                    setAnim("DefenceAfter");
                }
            break;
            case Action.DefenceAfter:
                // Pressing defence again while the guard is lowering goes straight back to
                // Defence, skipping the wind-up.
                if(defence) {
                    setAnim("Defence");
                }
                else if(clipTime >= 1 && _Act) {
                    setAnim("Idle");  
                }
            break;
            case Action.BreakDefence:
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");   
                }
            break;

            // ** 空中防禦狀態 **
            case Action.DefenceInAirBefore:
                // The air guard wind-up becomes DefenceInAir at the end of its clip. FixedUpdate
                // then steers and lands that state.
                if(clipTime >= 1 && _Act) {
                    setAnim("DefenceInAir");   
                }
            break;

            // ** 著地狀態 **
            case Action.Landed:
                // The landing pose can still turn to face the held direction.
                if(h != 0)     //左右有輸入
                {
                    this.transform.localScale = new Vector3(h, 1, 1);	//轉向控制
                }
                if(dash && defence && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                    
                    setAnim("GetUpRoll", true);
                }
                else if(v == -1 && clipTime > 0.02f && _Act) {
                    // Holding down just after touching down, once clipTime passes 0.02, skips
                    // straight to Crouch instead of waiting for the landing clip to end.
                    setAnim("Crouch", true);
                }
                else if(clipTime >= 1 && _Act) {
                    setAnim("Idle", true);
                }
            break;
            
            // ** 武器切換動作 **
            case Action.F2G: case Action.F2S: case Action.G2F:
            // Ground switch animations keep the full standing input list, so the player can attack
            // or jump out of a switch. If nothing interrupts, they return to Idle at the clip's
            // end.
            case Action.G2S: case Action.S2G: case Action.S2F:
                // 站姿
                standControl();
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
            break;

            // ** 武器切換動作_空中 **
            case Action.F2GAir: case Action.F2SAir: case Action.G2FAir:
            // Air switch animations keep full air control and hand over to SwitchInAir when their
            // clip ends. SwitchInAir lasts until checkLand in FixedUpdate.
            case Action.G2SAir: case Action.S2GAir: case Action.S2FAir:
                // 空中姿態
                inairControl();
                if(clipTime >= 1 && _Act) {
                    setAnim("SwitchInAir");
                }
            break;

            // ** 武器切換動作_侯_空中 **
            case Action.SwitchInAir:
                // SwitchInAir has no clip-end exit of its own; it only runs the air input list
                // until landing or a new move.
                inairControl();
            break;

            // ** 隕石落地 **
            case Action.MeteoroliteLand:
                // The meteor landing can be rolled out of. Otherwise it returns to Idle at its
                // clip end.
                if(dash && defence && isMetCondition(mySkList.GetUpRoll) )    //踏衝防禦跳起
                {
                    setAnim("GetUpRoll", true);
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();   //跳躍及特技鍵判定
            break;

            // ** 地面攻擊 **
            case Action.Attack_0:   //輕攻第一動
                // A weapon switch interrupts the first light hit the same way as in every attack
                // state below.
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                // A light press anywhere in the first hit is latched, and it advances to Attack_1
                // once clipTime passes 0.4. With no press the hit returns to Idle at its end.
                if(fire1) {     //輕攻動作接續
                    fire1Pressed = true;
                }
                // The second setAnim argument is the code 1 for light ground hits. Heavy ground
                // hits pass 2, air hits 3 and 4, and crouch hits 5 and 6.
                if(fire1Pressed && clipTime > 0.4f && _Act) {
                    setAnim("Attack_1",1);    
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
            break;
            case Action.Attack_1:   //輕攻第二動
                
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else if(fire1 && facing == -h && HeroState.State.SK9) {     //輕攻 反向後踢
                    // Light pressed with h opposite to facing (facing == -h) gives BackKick when
                    // SK9 is set. Light toward facing gives UpHook when SK13 is set. With no
                    // direction held, h is 0 and neither test matches, so the press only latches
                    // the next light hit.
                    setAnim("BackKick", true);
                }
                else if(fire1 && facing == h && HeroState.State.SK13) { //上勾拳
                    setAnim("UpHook", true);
                }
                else if(fire1) {     //輕攻動作接續
                    fire1Pressed = true;
                }
                else if(fire2) {     //重攻動作接續
                    fire2Pressed = true;
                }

                // When both a light and a heavy press were latched, light wins: Attack_2 continues
                // the light chain, and only a heavy-only latch goes to Attack_k0.
                if(fire1Pressed && clipTime > 0.4f  && _Act)   {
                    setAnim("Attack_2",1);    //輕輕輕
                }else if(fire2Pressed && clipTime > 0.4f && _Act)   {
                    setAnim("Attack_k0",2);    //輕輕重
                }else if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();   //跳躍及特技鍵判定
            break;

            case Action.Attack_2:   //輕攻第三動
                
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else if(fire1 && facing == -h && HeroState.State.SK9) {     //輕攻 反向後踢
                    setAnim("BackKick", true);
                }
                else if(fire1 && facing == h && HeroState.State.SK13) { //上勾拳
                    setAnim("UpHook", true);
                }
                
                // atkEndTime is the clipTime after which a latched press moves on. Read against
                // the setAnim codes along the chain, "1121" is Attack_0 (1), Attack_1 (1),
                // Attack_k0 (2), Attack_2 (1), and that route opens the window at 0.4 instead of
                // 0.7.
                float atkEndTime = 0.7f;
                // getCombo is compared as a whole string, so any other route, including the plain
                // "111", uses 0.7.
                if(getCombo() == "1121")
                {
                    atkEndTime = 0.4f;
                }
                else
                {
                    atkEndTime = 0.7f;
                }

                if(fire1) {     //輕攻動作接續
                    fire1Pressed = true;
                }

                // Attack_3 also needs SK0. The light and heavy checks are independent, so both can
                // request an animation on the same frame when both latches are set.
                if(fire1Pressed && clipTime > atkEndTime && HeroState.State.SK0 && _Act) {
                    setAnim("Attack_3",1);    //輕輕輕輕 連打4
                }

                // A heavy press leads to Attack_k1, which has no skill flag check here.
                if(fire2) {     //重攻動作接續
                    fire2Pressed = true;
                }
                // Uses the same atkEndTime window as the light follow-up above.
                if(fire2Pressed && clipTime > atkEndTime  && _Act) {   
                    setAnim("Attack_k1",2);    //輕輕輕重
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();   //跳躍及特技鍵判定
            break;

            case Action.Attack_3:   //輕攻第四動
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else if(fire1 && facing == -h && HeroState.State.SK9) {     //輕攻 反向後踢
                    setAnim("BackKick", true);
                }
                else if(fire1 && facing == h && HeroState.State.SK13) { //上勾拳
                    setAnim("UpHook", true);
                }
                /*
                 * 輕輕輕輕 接續重操作流程
                 * 1.檢查可接續(getCombo())和有無技能資格(SK0)
                 * 2.啟用動作接續(continueAtk = true;)，避免被普通停留動作畫格覆蓋
                 * 3.進入動作接續
                 */

                // ** 動作接續檢查 **
                if(fire1 && getCombo() == "1111" && HeroState.State.SK0) {
                    // "1111" is four light hits in a row. continueAtk is set together with the
                    // latch, so a hit box that opens later in this state can use the no-FallFly
                    // skill variants.
                    continueAtk = true;
                    fire1Pressed = true;
                }
                // Light from the plain four-hit chain skips Attack_4 and jumps straight to
                // Attack_5.
                if(fire1Pressed && clipTime > 0.5f && getCombo() == "1111" && HeroState.State.SK0) {
                    setAnim("Attack_5",1);
                }

                // The heavy follow-up accepts two routes: "1111", and "112121", which is Attack_0,
                // Attack_1, Attack_k0, Attack_2, Attack_k1 and Attack_3 by their codes 1, 1, 2, 1,
                // 2, 1.
                if(fire2) {
                    if(getCombo() == "112121" || getCombo() == "1111")
                    {
                        if(HeroState.State.SK0 ) {
                            continueAtk = true;
                            fire2Pressed = true;
                        }
                    }
                }
                // The Idle return sits in the else of the heavy test, so a qualifying heavy
                // request on the same frame takes the place of the Idle return.
                if(fire2Pressed && clipTime > 0.5f
                    && (getCombo() == "112121" || getCombo() == "1111") && HeroState.State.SK0 && _Act )
                {
                    setAnim("Attack_4",2);
                }
                else if(clipTime >= 1 && _Act ) {
                        setAnim("Idle");
                }
                anyControl();   //跳躍及特技鍵判定
            break;

            case Action.Attack_4:   //輕攻第五動 
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else if(fire1 && facing == -h && HeroState.State.SK9) {     //輕攻 反向後踢
                    setAnim("BackKick", true);
                }
                else if(fire1 && facing == h && HeroState.State.SK13) { //上勾拳
                    setAnim("UpHook", true);
                }
                // Only the full alternating route "1121212", which is the "112121" route plus
                // Attack_4's code 2, continues into Attack_5, and it also needs SK4.
                if(fire1 && getCombo() == "1121212" && HeroState.State.SK4) {
                    continueAtk = true;
                    fire1Pressed = true;
                }
                // Like the other follow-ups, it waits for clipTime past 0.5 and _Act.
                if(fire1Pressed && clipTime > 0.5f && getCombo() == "1121212" && HeroState.State.SK4 && _Act) {
                    setAnim("Attack_5",1);
                }else if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();   //跳躍及特技鍵判定
            break;
            
            case Action.Attack_5:   //輕攻第六動
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else if(fire1 && facing == -h && HeroState.State.SK9) {     //輕攻 反向後踢
                    setAnim("BackKick", true);
                }
                else if(fire1 && facing == h && HeroState.State.SK13) { //上勾拳
                    setAnim("UpHook", true);
                }
                // "11212121" is the alternating route with Attack_5's code 1 added. A heavy press
                // there commits to the finisher.
                if(fire2 && getCombo() == "11212121") {
                    continueAtk = true;
                    fire2Pressed = true;
                }
                // The finisher depends on the weapon. The sword plays Attack_heavy through the
                // four-argument setAnim, and hitBoxOnEnable then picks AttackS_heavy for it. Other
                // weapons play Attack_6.
                if(fire2Pressed && clipTime > 0.5f && getCombo() == "11212121" && _Act) {
                    if(ThisWeapon == WeaponState.Sword)
                    {
                        setAnim("Attack_heavy", 2, true, 0.2f);
                    }else{
                        setAnim("Attack_6",2);
                    }
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();   //跳躍及特技鍵判定
            break;

            case Action.Attack_6:   //輕攻第七動
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else if(fire1 && facing == -h && HeroState.State.SK9) {     //輕攻 反向後踢
                    setAnim("BackKick", true);
                }
                else if(fire1 && facing == h && HeroState.State.SK13) { //上勾拳
                    setAnim("UpHook", true);
                }
                // The last hit of the chain can be jumped out of by pressing up.
                checkJumpPress();

                 if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();   //跳躍及特技鍵判定
            break;

            // ** 其他狀態  **
            case Action.Attack_heavy:   //重攻第一動
                
                // Weapon switching is only accepted once the heavy clip is past its halfway point.
                if(clipTime > 0.5f && _Act) {
                    if(gunBtn)
                    {
                        switchGun();    //切換射擊武器
                    }
                    else if(swordBtn)
                    {
                        switchSword();    //切換劍武器
                    }
                }
                
                // A light press is latched first. A heavy press is latched only when SK3 is set,
                // _Act is true, and BlastStraightPunch's cost can be paid. It also sets
                // continueAtk, so a hit box opening later in this state gets
                // Attack_heavy_noFallFly.
                if(fire1) {
                    fire1Pressed = true;
                }
                else if(fire2 && HeroState.State.SK3 && _Act && isMetCondition(mySkList.BlastStraightPunch)) {     //重攻動作接續
                    continueAtk = true;
                    fire2Pressed = true;
                }

                // The follow-up punch starts once clipTime passes 0.4 and is forced with the
                // second argument true.
                if(fire2Pressed  && clipTime > 0.4f && HeroState.State.SK3  && _Act) {
                    setAnim("BlastStraightPunch", true);
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                
                anyControl();   //跳躍及特技鍵判定
            break;
            case Action.BlastStraightPunch:
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");   
                }
                anyControl();   //跳躍及特技鍵判定
            break;
            case Action.BlastStraightPunchSuper:
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");   
                }
                anyControl();   //跳躍及特技鍵判定
            break;
            
            // ** 鍵邊攻擊動作 **
            case Action.Attack_k0:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                // The back-kick check here is not part of an else chain, so the same light press
                // also latches fire1Pressed.
                if(fire1 && facing == -h && HeroState.State.SK9) {     //輕攻 反向後踢
                    setAnim("BackKick", true);
                }
                if(fire1) {     //輕攻動作接續
                    fire1Pressed = true;
                }
                if(fire1Pressed && clipTime > 0.5f && _Act)  {
                    setAnim("Attack_2",1);    
                }else if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();   //跳躍及特技鍵判定
            break;
            case Action.Attack_k1:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                if(fire1 && facing == -h && HeroState.State.SK9) {     //輕攻 反向後踢
                    setAnim("BackKick", true);
                }
                // "11212" is Attack_0, Attack_1, Attack_k0, Attack_2 and Attack_k1. Only that
                // route continues to Attack_3, and continueAtk makes a hit box opening later in
                // this state use Attack_k1_noFallFly.
                if(fire1 && getCombo() == "11212" && _Act) {
                    continueAtk = true;
                    fire1Pressed = true;
                }
                // The Idle return is in the else of this test, so a committed follow-up replaces
                // the Idle return.
                if(fire1Pressed && clipTime > 0.5f  && getCombo() == "11212"  && _Act)  {
                    setAnim("Attack_3",1);    
                }else if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();   //跳躍及特技鍵判定
            break;

            // ** 空攻 **
            case Action.AirAttack_0:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                // The air string alternates button latches. AirAttack_0 waits for heavy,
                // AirAttack_1 for light and AirAttack_2 for heavy again. Each step passes
                // Vector2.up * 2 to setAnim.
                if(fire2) {
                    fire2Pressed = true;
                }
                // The next air hit waits until clipTime passes 0.5 and _Act is true.
                if(fire2Pressed && clipTime > 0.5f && _Act)  {
                    setAnim("AirAttack_1",4,Vector2.up * 2);   
                }
                if(dash && defence ){
                    setAnim("GetUpRoll", true);
                }
                anyControl();   //跳躍及特技鍵判定
            break;
            case Action.AirAttack_1:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                if(fire1) {
                    fire1Pressed = true;
                }
                if(fire1Pressed && clipTime > 0.5f && _Act)  {
                    setAnim("AirAttack_2",3,Vector2.up * 2);   
                }
                if(dash && defence ){
                    setAnim("GetUpRoll", true);
                }
                anyControl();   //跳躍及特技鍵判定
            break;
            case Action.AirAttack_2:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                if(fire2) {
                    fire2Pressed = true;
                }
                if(fire2Pressed && clipTime > 0.5f && _Act)  {
                    // By their setAnim codes, AirAttack_0, AirAttack_1 and AirAttack_2 give "343".
                    // With SK8 that loops back to AirAttack_1. One loop later the string is
                    // "34343", which plays the heavy finisher instead. Any other string leaves the
                    // chain to end.
                    if(getCombo() == "343" && HeroState.State.SK8 )
                    {
                        // Looping back adds code 4 and then 3 again, which is how "343" grows into
                        // "34343".
                        setAnim("AirAttack_1",4,Vector2.up * 2);   
                    }else if(getCombo() == "34343")
                    {
                        // The finisher check has no skill flag of its own; reaching "34343"
                        // already needed SK8 for the loop.
                        setAnim("AirAttack_heavy",4,Vector2.up * 2);  
                    }
                }
                if(dash && defence ){
                    setAnim("GetUpRoll", true);
                }
                anyControl();   //跳躍及特技鍵判定
            break;

            case Action.AirAttack_heavy:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                anyControl();   //跳躍及特技鍵判定
            break;
            
            // ** 下蹲攻擊 **
            case Action.CrouchAtk_0:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("Crouch",0.8f, true);
                }
                anyControl();   //跳躍及特技鍵判定
            break;

            case Action.CrouchAtk_heavy:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                // The crouching heavy can be jumped out of with an up press.
                checkJumpPress();   //檢查噴射鍵
                // At the end, still holding down returns to Crouch with 0.8 as the second
                // argument, otherwise with 0.4.
                if(clipTime >= 1 && _Act) {
                    if(v == -1) {
                        setAnim("Crouch",0.8f);
                    }else{
                        setAnim("Crouch",0.4f);
                    }
                }
                anyControl();   //跳躍及特技鍵判定
            break;

            // ** 射擊攻擊 **

            case Action.StandForward:
                // Holding light past 80% of the shot clip repeats the shot. If canShoot has turned
                // false because heat hit its maximum, the empty-gun version plays instead.
                if(fire1P && clipTime > 0.8f && _Act) {
                    if(!HeroState.State.canShoot)
                    {
                        setAnim("StandForward_NON");
                    }
                    else
                    {
                        // The repeat restarts StandForward at 20% of its length through anim.Play
                        // instead of setAnim, which keeps the state looping while the button is
                        // held.
                        anim.Play("StandForward",0,0.2f);
                    }
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();
            break;
            case Action.StandForward_NON:
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();
            break;
            case Action.StandToUp:
                // Held heavy repeats the upward shot the same way, restarting it at 20% of its
                // length.
                if(fire2P && clipTime > 0.8f && _Act) {
                    if(!HeroState.State.canShoot)
                    {
                        setAnim("StandToUp_NON");
                    }
                    else
                    {
                        anim.Play("StandToUp",0,0.2f);
                    }
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();
            break;
            case Action.StandToUp_NON:
                if(clipTime >= 1 && _Act) {
                    setAnim("Idle");
                }
                anyControl();
            break;
            case Action.CrouchForward:
                // Crouching shots repeat the same way, and they return to Crouch rather than Idle
                // when the clip ends.
                if(fire1P && clipTime > 0.8f && _Act) {
                    if(!HeroState.State.canShoot)
                    {
                        setAnim("CrouchForward_NON");
                    }
                    else
                    {
                        anim.Play("CrouchForward",0,0.2f);
                    }
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("Crouch",0.8f, true);
                }
                anyControl();
            break;
            case Action.CrouchForward_NON:
                if(clipTime >= 1 && _Act) {
                    setAnim("Crouch",0.8f, true);
                }
                anyControl();
            break;
            case Action.CrouchToUp:
                if(fire2P && clipTime > 0.8f && _Act) {
                    if(!HeroState.State.canShoot)
                    {
                        setAnim("CrouchToUp_NON");
                    }
                    else
                    {
                        anim.Play("CrouchToUp",0,0.2f);
                    }
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("Crouch",0.8f, true);
                }
                anyControl();
            break;
            case Action.CrouchToUp_NON:
                if(clipTime >= 1 && _Act) {
                    setAnim("Crouch",0.8f, true);
                }
                anyControl();
            break;
            case Action.AirForward:
                // The air shot repeats only while less than 0.8 seconds have passed since
                // nowAirGunTime, which is stamped when the air-shot state is entered.
                if(fire1P && clipTime > 0.8f && Time.time - nowAirGunTime < 0.8f && _Act) {
                    // Each repeat calls airSlow(0.2f) before deciding between the loaded and empty
                    // shot.
                    airSlow(0.2f);    //現實放慢
                    if(!HeroState.State.canShoot)
                    {
                        setAnim("AirForward_NON");
                    }
                    else
                    {
                        anim.Play("AirForward",0,0.2f);
                    }
                }
                if(clipTime >= 1 && _Act) {
                    setAnim("JumpFall");
                }
                anyControl();
            break;
            case Action.AirForward_NON:
                if(clipTime >= 1 && _Act) {
                    setAnim("JumpFall");
                }
                anyControl();
            break;
            case Action.AirToDown:
                // The downward air shot has no clip-end exit in this case. It leaves through
                // checkLand in FixedUpdate or through anyControl.
                if(fire2P && clipTime > 0.8f && _Act) {
                    if(!HeroState.State.canShoot)
                    {
                        setAnim("AirToDown_NON");
                    }
                    else
                    {
                        anim.Play("AirToDown",0,0.2f);
                    }
                }
                anyControl();
            break;
            case Action.AirToDown_NON:
                if(clipTime >= 1 && _Act) {
                    setAnim("JumpFall");
                }
                anyControl();
            break;
            // ** 遊戲測試-先留著成為彩蛋 **
            case Action.SetPose:
                // The pose state skips all input, including anyControl.
                break;
            default:
                // States without their own case still get the berserk and super-skill checks
                // through anyControl.
                anyControl();   //跳躍及特技鍵判定
            break;
        }

        // *** 防禦鍵檢查 ***
        if(defence)
        {
            // Setting the latch after the state logic means this frame's first defence press was
            // already seen with the latch still false.
            defencePressed = true;
        }
        
    }

    /*      FixedUpdateFunc      */
    protected override void FixedUpdate () {
        // Base physics runs before the clamp, so the position limits apply on top of whatever the
        // base changed.
        base.FixedUpdate(); //角色基本FixedUpdate
        // The hero is kept one unit inside the camera's horizontal range. Example: with the camera
        // range from 0 to 20, the limits are 1 and 19.
        float movLimitMax = this.cameraMove.max.x - 1f;
        float movLimitMin = this.cameraMove.min.x + 1f;
        // Each side is clamped only when velocity points toward it (zero counts as rightward), so
        // a hero already past the edge but moving back inward is left alone. Example: at x 19.3
        // with velocity x 2 and a 19 limit, x is set to 19.
        if(rb.velocity.x >= 0 && this.transform.position.x >= movLimitMax)
        {
            this.transform.position = new Vector2(movLimitMax, this.transform.position.y);
        }
        if(rb.velocity.x < 0 && this.transform.position.x <= movLimitMin)
        {
            this.transform.position = new Vector2(movLimitMin, this.transform.position.y);
        }
        switch(ThisAction)
        {
            // Ground movement sets horizontal speed directly from moveSpeed × h and keeps the
            // current vertical speed.
            case Action.Move:      //一般移動
                rb.velocity = new Vector2(moveSpeed * h, rb.velocity.y);
            break;
            case Action.Dash:      //衝刺
                // While the dash timer runs, the hero moves at dashPowerX in the facing direction.
                // When it runs out, the dash ends into JumpFall or Idle.
                if(nowDashTime > 0)
                {
                    // When moveTouchTarget returns a result for the target mask with 0.90, the
                    // dash stops dead instead of pushing on.
                    if(moveTouchTarget( targetMask, 0.90f) != null)
                    {
                        rb.velocity = Vector2.zero;
                    }
                    else
                    {
                        // 預防跳躍直接重置水平速度
                        if(inAir)
                        {
                            // In the air the vertical speed is kept, so a dash started mid-jump
                            // does not cancel the rise or fall.
                            rb.velocity = new Vector2(facing * dashPowerX, rb.velocity.y);
                        }
                        else
                        {
                            // On the ground vertical speed is zeroed, which keeps the dash flat.
                            // Example: facing -1 gives (-30, 0).
                            rb.velocity = new Vector2(facing * dashPowerX, 0);
                        }
                    }
                }
                else if(nowDashTime <= 0)
                {
                    // Update stops counting the dash timer once the state changes, so this branch
                    // runs until one of these requests takes effect.
                    if(inAir)
                    {
                        setAnim("JumpFall");
                    }
                    else
                    {
                        setAnim("Idle", true);
                    }
                }
            break;
            case Action.GetUpRoll:  //翻滾
                // rollSpeed carries the sign chosen in switchState when the roll began.
                rb.velocity = new Vector2(rollSpeed, rb.velocity.y);
                if(inAir)
                {
                    checkLand();    //檢查接地
                }
                    
                // Once the roll timer is used up, horizontal speed is zeroed and checkLand runs.
                if(nowRollTime <= 0)
                {
                    checkLand();    //檢查接地
                    rb.velocity = new Vector2(0, rb.velocity.y);
                }
            break;
            case Action.DashKick:  //下方突襲
                // The forward push of 15 applies only between 10% and 90% of the clip. The
                // straight-up launch of 18 set in switchState carries the hero before that.
                if(clipTime > 0.1f && clipTime < 0.9f)
                {
                    rb.velocity = new Vector2(facing * 15, rb.velocity.y);
                }
                checkLand();    //檢查接地
            break;
            case Action.JumpUp:      //剛起跳動作
                // checkJumpInAir runs before steering and landing so the take-off speed set
                // through groundJump is in place before checkLand runs.
                checkJumpInAir();
                enableHMove();  //空中水平移動
                checkLand();    //檢查接地
            break;
            case Action.JumpFall:      //跳躍下降
            case Action.JumpFallSuper: //超跳躍下降
            case Action.JumpRoll:      //跳躍轉上升
                checkJumpInAir();
                enableHMove();  //空中水平移動
                checkLand();    //檢查接地
            break;
            case Action.SwitchInAir:   //空中切換武器
            case Action.DefenceInAir:  //空中防禦
                enableHMove();  //空中水平移動
                checkLand();    //檢查接地
            break;
            case Action.FallFly:      //空中受大震仰天飛
                // FallFly turns into FallFly2 once the hero starts falling. Landing is checked
                // only in FallFly2, so the hero cannot land while still rising.
                if(rb.velocity.y < 0)
                {
                    setAnim("FallFly2");
                }
            break;
            case Action.FallFly2:      //空中受小震仰天飛
                checkLand();    //檢查接地
            break;
            case Action.HurtAir:      //空中受倒地
                checkLand();    //檢查接地
            break;
            case Action.AirForward: //空中射擊
                // Between 10% and 80% of the clip, while canShoot is true, MoveXF(-0.2f) and
                // MoveYF(0.2f) run each step. Air steering returns only after the clip has
                // finished.
                if(clipTime > 0.1f && clipTime < 0.8f && HeroState.State.canShoot) {  //空中後坐力
                    MoveXF(-0.2f);
                    MoveYF(0.2f);
                }
                // clipTime reaching 1 gives back the normal air steering for the rest of the fall.
                if(this.clipTime >= 1) {
                    enableHMove();  //空中水平移動
                }
                checkLand();    //檢查接地
            break;
            case Action.AirToDown: //空中射擊
                if(clipTime > 0.1f && clipTime < 0.8f && HeroState.State.canShoot) {  //空中後坐力
                    MoveXF(-0.2f);
                    MoveYF(0.5f);
                }
                if(this.clipTime >= 1) {
                    enableHMove();  //空中水平移動
                }
                checkLand();    //檢查接地
            break;
            case Action.AirAttack_0: case Action.AirAttack_1: //空中輕攻、重攻
            case Action.AirAttack_2: case Action.AirAttack_heavy:
                enableHMove();  //空中水平移動
                checkLand();    //檢查接地
            break;
            case Action.AirAttack_3: //空中下敲
                if(inAir)
                {
                    // The dive is fixed at 14 forward and 12 downward while airborne, replacing
                    // any earlier velocity each step.
                    rb.velocity = new Vector2(facing * 14, -12);
                }
                checkLand();    //檢查接地
            break;
            case Action.Doom: //狂亂Doom
                // Doom calls MoveYF(0.5f) between 10% and 70% of its clip and checks landing only
                // after the clip has finished.
                if(clipTime > 0.1f && clipTime < 0.7f) {  
                    MoveYF(0.5f);
                }
                else if(this.clipTime >= 1) {
                    checkLand();    //檢查接地
                }
            break;
            case Action.Meteorolite: //隕石天降
                checkLand();    //檢查接地
            break;
            case Action.BlastStraightPunch:
                // The lunge is skipped while the animator is stopped at speed 0. The fist version
                // pushes at 10 and then at 5; the sword version pushes only at 5 during the first
                // half.
                if(anim.speed != 0)
                {
                    if(ThisWeapon == WeaponState.Sword)
                    {
                        if(clipTime >= 0.1f && clipTime < 0.5f && _Act) {
                            rb.velocity = new Vector2(facing * 5, rb.velocity.y);
                        }
                    }
                    else
                    {
                        if(clipTime >= 0.1f && clipTime < 0.5f && _Act) {
                            rb.velocity = new Vector2(facing * 10, rb.velocity.y);
                        }
                        else if(clipTime >= 0.5f && clipTime < 0.9f && _Act) {
                            rb.velocity = new Vector2(facing * 5, rb.velocity.y);
                        }
                    }
                }
            break;
            case Action.BlastStraightPunchSuper:
                if(anim.speed != 0)
                {
                    // The super punch lunges in four windows with falling speeds of 12, 10, 8 and
                    // 5. In the gaps between windows horizontal speed is zeroed, which gives
                    // stepped forward bursts instead of one slide.
                    if(clipTime >= 0.08f && clipTime < 0.21f && _Act) {
                        rb.velocity = new Vector2(facing * 12, rb.velocity.y);
                    }
                    else if(clipTime >= 0.28f && clipTime < 0.41f && _Act) {
                        rb.velocity = new Vector2(facing * 10, rb.velocity.y);
                    }
                    else if(clipTime >= 0.48f && clipTime < 0.61f && _Act) {
                        rb.velocity = new Vector2(facing * 8, rb.velocity.y);
                    }
                    else if(clipTime >= 0.66f && clipTime < 1f && _Act) {
                        rb.velocity = new Vector2(facing * 5, rb.velocity.y);
                    }
                    else
                    {
                        rb.velocity = new Vector2(0, rb.velocity.y);
                    }
                }
            break;
            // ** 遊戲測試-先留著成為彩蛋 **
            case Action.SetPose:
                break;
        }

        
    }
    
    /*      動畫觸發函式      */
    protected override void switchState(string stateName) {  //再次動畫片段切換時
        // Runs on every animation state change with the new state's name, before ThisAction is
        // updated. Later lines in each case can still see the previous action, which the GetUpRoll
        // case relies on.
        base.switchState(stateName);    //再次動畫片段切換時
        // 檢查鍵狀態重置
        this.fire1Pressed = false;  //輕攻按住檢查
        this.fire2Pressed = false;  //重攻按住檢查
        this.berserkPressed = false;  //怒氣按住檢查 語音播放才判定使用

        this.continueAtk = false;   //動作接續重置
        // Stops the Doom light-ball spawning started by InvokeRepeating in the Doom case. Any
        // state change ends it.
        CancelInvoke("addDoomLight");   //火球生成結束
        // ** 無敵結束 **
        if(!isBerserk)  
        {
            // Body invulnerability from the previous move ends on every state change unless
            // berserk is active. Moves that need it set it again below.
            isSolidBody = false;
        }
        // ** 動畫切換狀態分配 **
        switch(stateName) {  //各項動畫狀態片段判定
            // **狀態重置動作 **
            case "SetPose":        //等待出場動畫
                ThisAction = Action.SetPose;
            break;
            case "Idle":           //等待動畫
                // Idle and Crouch are the only states that call reSetVaule, which clears the
                // rise-dragon count and level. Air moves chained without passing through them
                // share one limit.
                reSetVaule();   //各種數值重置
                ThisAction = Action.Idle;
            break;
            case "Move":           //移動
                ThisAction = Action.Move;
            break;
            case "Crouch":
                reSetVaule();   //各種數值重置
                ThisAction = Action.Crouch;
            break;

            // ** 跳躍系狀態判定 **
            case "ChaseAttack":             //腳踏攻擊
                ThisAction = Action.ChaseAttack;
            break;
            case "BackKick":               //空中下踢
                isAtkStat = true;
                ThisAction = Action.BackKick;
            break;
            case "UpHook":                  //斜上鉤拳
                isAtkStat = true;
                ThisAction = Action.UpHook;
            break;
            case "DashKick":                      //下方突襲
                // The dive is made invulnerable only outside berserk; during berserk isSolidBody
                // is left as it is.
                if(!isBerserk)
                {
                    isSolidBody = true;  //只有怒氣無效
                }
                isAtkStat = true;
                // Moves the hero to the layer stored in outPlaceMask for the dive, the same as the
                // roll does.
                gameObject.layer = outPlaceMask;   //變更不碰村民圖層
                // The skill cost is spent here, on entering the state, so every route into
                // DashKick pays it, whatever input check preceded it.
                runMetCondition(mySkList.DashKick);  //需耗費量
                float shadowTime = 0.5f;
                startShadowMode(shadowTime, 0.05f, "#ff00d2", false, false);
                airSlow(shadowTime);  //輕放慢
                // Launches straight up at 18 with no horizontal speed. FixedUpdate adds the
                // forward push from 10% of the clip.
                rb.velocity = new Vector2(0, 18);
                ThisAction = Action.DashKick;
            break;

            // ** 特技系狀態判定 **
            case "UnquePunch":                      //奇蹟上鉤拳
                if(!isBerserk)
                {
                    isSolidBody = true;  //只有怒氣無效
                }
                isAtkStat = true;
                // The uppercut's cost is paid only on its first part; UnquePunch_2 sets attack
                // state without spending again.
                runMetCondition(mySkList.UnquePunch);  //需耗費量
                startShadowMode(1.8f, 0.05f, "#ff00d2", false, false);
                ThisAction = Action.UnquePunch;
            break;
            case "UnquePunch_2":                      //奇蹟上鉤拳
                isAtkStat = true;
                ThisAction = Action.UnquePunch_2;
            break;
            case "AirAttack_3":                     //下敲
                isAtkStat = true;
                if(!isBerserk)
                {
                    isSolidBody = true;  //只有怒氣無效
                }
                // The down-strike's cost is paid on entry, after isMetCondition was checked in the
                // air control method.
                runMetCondition(mySkList.AirAttack_3);  //需耗費量
                startShadowMode(0.4f, 0.02f, "#ff00d2", false, false);
                ThisAction = Action.AirAttack_3;
            break;
            case "Meteorolite":                     //隕石天降
                if(!isBerserk)
                {
                    isSolidBody = true;  //只有怒氣無效
                }
                isAtkStat = true;
                startShadowMode(0.4f, 0.05f, "#ff00d2", false, false);
                ThisAction = Action.Meteorolite;
            break;
            case "MeteoroliteLand":                     //隕石碎地
                if(!isBerserk)
                {
                    isSolidBody = true;  //只有怒氣無效
                }
                isAtkStat = true;
                // The meteor's cost is paid when the landing state starts. The Meteorolite fall
                // itself spends nothing here.
                runMetCondition(mySkList.MeteoroliteLand);  //需耗費量
                // Shakes the camera with arguments 8, 4 and 0.003 on impact.
                GameManager.Instance.shakeCamera(8f, 4f, 0.003f);   //搖晃鏡頭
                ThisAction = Action.MeteoroliteLand;
            break;
            case "DefenceBefore":
                ThisAction = Action.DefenceBefore;
            break;
            case "Defence":                     //反擊防禦
                ThisAction = Action.Defence;
            break;
            case "DefenceAfter":
                ThisAction = Action.DefenceAfter;
            break;
            case "BreakDefence":                     //落雷防禦
                ThisAction = Action.BreakDefence;
            break;
            // ** 空中防禦 **
            case "DefenceInAirBefore":          //空中防禦準備
                ThisAction = Action.DefenceInAirBefore;
            break;
            case "DefenceInAir":                //空中防禦
                ThisAction = Action.DefenceInAir;
            break;
            
            // ** 徒手系跳躍動作判定 **
            case "Landed":         //著地動作
                ThisAction = Action.Landed;
            break;
            case "JumpUp":         //起跳動作
                    makeDust();    //起塵
                ThisAction = Action.JumpUp;
            break;
            case "JumpRoll":       //起跳轉身
                ThisAction = Action.JumpRoll;
            break;
            case "JumpFall":       //空中下降
                ThisAction = Action.JumpFall;
            break;
            case "JumpFallSuper":  //起跳超反擊下降
                ThisAction = Action.JumpFallSuper;
            break;
            case "FallFly":        //仰天飛大震
                // lvData is touched only when present, so scenes without it still run these
                // states.
                if(lvData){ lvData._hurtTime++;}    //累計受擊次數
                ThisAction = Action.FallFly;
            break;
            case "FallFly2":       //仰天飛小震
                ThisAction = Action.FallFly2;
            break;
            case "FallDown":       //地面受倒地
                // FallDown and Dead stamp the time the hero went down; the Update cases compare it
                // with lieTime.
                nowLieTime = Time.time;    //倒地動畫時間檢查
                ThisAction = Action.FallDown;
            break;
            case "Dead":           //死亡狀態
                nowLieTime = Time.time;    //倒地動畫時間檢查
                ThisAction = Action.Dead;
            break;
            case "FallDown_noParam":       //地面受倒地(同上但無以下地面狀態參數)
                // Enters the same FallDown action as above without stamping nowLieTime.
                ThisAction = Action.FallDown;
            break;
            
            // ** 徒手系其他動作判定 **
            case "Hurt0":          //受傷動作
                if(lvData){ lvData._hurtTime++;}    //累計受擊次數
                ThisAction = Action.Hurt0;
            break;
            case "HurtAir":        //折翅倒地
                if(lvData){ lvData._hurtTime++;}    //累計受擊次數
                ThisAction = Action.HurtAir;
            break;
            case "Stiff":        //受雷直立
                ThisAction = Action.Stiff;
            break;
            case "GetUp":          //地面站起
                ThisAction = Action.GetUp;
            break;
            case "GetUpSuper":     //地面站起超反擊
                // The super get-up spends its cost on entry, whichever hurt state triggered it.
                runMetCondition(mySkList.GetUpSuper);  //需耗費量

                // An older glow coroutine is stopped before a new one starts, so two loops never
                // write to the material and isSolidBody at the same time.
                if(getupCo != null)
                {
                    StopCoroutine(getupCo);
                }
                getupCo = StartCoroutine(getupEffect(2f));
                ThisAction = Action.GetUpSuper;
            break;
            case "GetUpRoll":      //地面滾
                runMetCondition(mySkList.GetUpRoll);    //需耗費量

                // A roll out of GetUp goes toward the held direction h; from any other state it
                // goes the way the hero faces. Mathf.Abs strips the sign left by the previous roll
                // before applying the new one. Example: rollSpeed -10 with facing 1 gives 10.
                if(ThisAction != Action.GetUp)  //直接受反要加速距離
                {
                    rollSpeed = Mathf.Abs(rollSpeed) * facing;   //設定翻滾方向
                }
                else
                {
                    rollSpeed = Mathf.Abs(rollSpeed) * h;   //設定翻滾方向
                }
                // The trail effect lasts as long as the roll itself.
                startShadowMode(rollTime, 0.05f, "#ff00d2", false, false);
                // FixedUpdate moves the roll until this timer reaches zero.
                nowRollTime = rollTime; //設定滾滾結束時間
                gameObject.layer = outPlaceMask;   //變更不碰村民圖層
                AudioManager.Instance.PlaySE("act_roll");
                ThisAction = Action.GetUpRoll;
            break;
            case "Dash":        //奔跑
                // The dash cost is paid on entry, and nowDashTime starts the countdown that
                // FixedUpdate watches.
                runMetCondition(mySkList.Dash);  //需耗費量
                startShadowMode(dashTime, 0.015f, "#ff00d2", false, false);
                AudioManager.Instance.PlaySE("act_dash");
                // The timer is reset on every dash entry, so a new dash always lasts the full
                // dashTime.
                nowDashTime = dashTime;
                ThisAction = Action.Dash;
            break;
            case "Berserk":        //啟動狂亂
                runMetCondition(mySkList.Berserk);  //需耗費量
                AudioManager.Instance.PlaySE("s_powerUp");
                
                EffectManager.Instance.AddEff("AirRing", col.bounds.center, Quaternion.identity)
                .transform.localScale = new Vector2(3f, 3f);

                EffectManager.Instance.AddEff("GatherAir", new Vector2(col.bounds.center.x + 0.5f, col.bounds.center.y), Quaternion.identity)
                .transform.localScale = new Vector2(3f, 3f);
                // Berserk lasts 8% of maxMp, capped at 20. Example: maxMp 100 gives 8, and maxMp
                // 300 gives 24, which is cut to 20. The same value drives both the golden body and
                // the pow bar timer.
                float goldness = maxMp * 0.08f;
                float goldTime = goldness > 20? 20: goldness;
                
                // The golden body and the pow bar countdown are started with the same length, so
                // they run together.
                startGoldenBody(goldTime);  //金身
                myPowBar.startBarMove(goldTime);    //怒氣條計時
                ThisAction = Action.Berserk;
            break;
            case "Doom":        //狂亂Doom
                runMetCondition(mySkList.Doom);  //需耗費量
                
                shakes(15);
                MoveYF(2);
                airSlow(2);  //輕放慢
                GameObject as_eff = EffectManager.Instance.AddEff("AirRing", col.bounds.center, Quaternion.identity);
                as_eff.transform.localScale = new Vector2(3f, 3f);
                as_eff.GetComponent<Animator>().Play("AirRingBack");
                FrameSound("s_Berserk");
                // addDoomLight runs first after 0.2 seconds and then every 0.1 seconds until the
                // next switchState cancels it.
                InvokeRepeating("addDoomLight", 0.2f,  0.1f);
                ThisAction = Action.Doom;
            break;
            case "Revive":        //啟動假死
                shakes(10);
                GameObject as_eff2 = EffectManager.Instance.AddEff("AirRing", col.bounds.center, Quaternion.identity);
                as_eff2.transform.localScale = new Vector2(3f, 3f);
                as_eff2.GetComponent<Animator>().Play("AirRingBack");
                FrameSound("s_revive");
                // A short white full-screen flash marks the revive.
                GameManager.Instance.startFlash("#ffffff", 0.1f, 0, 0.05f, 1f);  //一閃
                ThisAction = Action.Revive;
            break;
            case "ReviveBreak":        //落雷反擊
                shakes(10);
                GameObject as_eff3 = EffectManager.Instance.AddEff("EarthExplodeEff", col.bounds.center, Quaternion.identity);
                as_eff3.transform.SetParent(this.transform);
                // The effect is parented to the hero and placed at local (0, 2.3), so it follows
                // the hero while the counter plays.
                as_eff3.transform.localPosition = new Vector2(0, 2.3f);    //置於腳下
                ThisAction = Action.ReviveBreak;
            break;
            case "RiseDragon":       //上升降龍
                if(!isBerserk)
                {
                    isSolidBody = true;  //只有怒氣無效
                }
                isAtkStat = true;
                runMetCondition(mySkList.RiseDragon);  //需耗費量
                
                    // Every rise-dragon start counts toward airRiseDragonMax, whether it starts on
                    // the ground or in the air.
                    nowRiseDragon ++;
                    // Only a dash-started rise dragon (level above 0) gets the one-second trail.
                    if(riseDragonLevel > 0)
                    {
                        startShadowMode(1f, 0.05f, "#ff00d2", false, false);
                    }
                    // 空中滯留時間
                    if(inAir)
                    {
                        // In the air the hero calls airSlow(0.2f, 0); on the ground dust is kicked
                        // up instead.
                        airSlow(0.2f,0);    //輕放慢
                    }
                    else
                    {
                        makeDust();    //起塵
                    }
                
                ThisAction = Action.RiseDragon;
            break;
            case "RiseDragon_2":      //空中降龍
                if(!isBerserk)
                {
                    isSolidBody = true;  //只有怒氣無效
                }
                isAtkStat = true;
                ThisAction = Action.RiseDragon_2;
            break;
            case "RiseDragonS":       //劍上升降龍
                if(!isBerserk)
                {
                    isSolidBody = true;  //只有怒氣無效
                }
                isAtkStat = true;
                runMetCondition(mySkList.RiseDragonS);  //需耗費量
                    nowRiseDragon ++;
                    if(riseDragonLevel > 0)
                    {
                        startShadowMode(1f, 0.05f, "#ff00d2", false, false);
                    }
                    // 空中滯留時間
                    if(inAir)
                    {
                        airSlow(0.2f,0);    //輕放慢
                    }
                    else
                    {
                        makeDust();    //起塵
                    }
                ThisAction = Action.RiseDragonS;
            break;
            case "RiseDragonS_2":      //空中降龍
                if(!isBerserk)
                {
                    isSolidBody = true;  //只有怒氣無效
                }
                isAtkStat = true;
                ThisAction = Action.RiseDragonS_2;
            break;
            case "RiseDragonCon":    //雙上升降龍
                if(!isBerserk)
                {
                    isSolidBody = true;  //只有怒氣無效
                }
                isAtkStat = true;
                // The chained second rise dragon calls airSlow(0.05f, 0) and gets a one-second
                // trail, with no extra cost or count.
                airSlow(0.05f, 0);
                startShadowMode(1f, 0.05f, "#ff00d2", false, false);    //下降時設置
                ThisAction = Action.RiseDragonCon;
            break;
            case "RiseDragonSuper":  //超降龍拳
                isAtkStat = true;
                runMetCondition(mySkList.RiseDragonSuper);  //需耗費量
                // The super rise dragon also counts toward the air limit.
                nowRiseDragon++;    //降龍計數
                startShadowMode(1f, 0.05f, "#ff00d2", false, false);
                // 空中滯留時間
                if(inAir)
                {
                    airSlow(0.2f,0);    //輕放慢
                }
                else
                {
                    makeDust();    //起塵
                }
                ThisAction = Action.RiseDragonSuper;
            break;
            case "RiseDragonSuperLast":  //超降龍拳
                isAtkStat = true;
                // The last super rise dragon enters the same RiseDragonSuper action and counts
                // toward the limit again, without spending the cost a second time.
                nowRiseDragon++;    //降龍計數
                startShadowMode(1f, 0.05f, "#ff00d2", false, false);
                // 空中滯留時間
                if(inAir)
                {
                    airSlow(0.2f,0);    //輕放慢
                }
                else
                {
                    makeDust();    //起塵
                }
                ThisAction = Action.RiseDragonSuper;
            break;
            case "RiseDragonSuper_2":  //超降龍拳2
                isAtkStat = true;
                ThisAction = Action.RiseDragonSuper_2;
            break;

            // ** 武器切換狀態_普通站姿 **
            case "F2G":        // 徒手到槍
                ThisAction = Action.F2G;
            break;
            case "F2GAir":        // 徒手到槍_空
                ThisAction = Action.F2GAir;
            break;
            case "F2S":        // 徒手到劍
                // Switching to the sword calls activeSwordBar(1); switching away from it calls
                // activeSwordBar(2). Switches between gun and sword do not call it.
                myPowBar.activeSwordBar(1);
                ThisAction = Action.F2S;
            break;
            case "F2SAir":        // 徒手到劍_空
                myPowBar.activeSwordBar(1);
                ThisAction = Action.F2SAir;
            break;
            case "G2F":        // 槍到徒手
                ThisAction = Action.G2F;
            break;
            case "G2FAir":        // 槍到徒手_空
                ThisAction = Action.G2FAir;
            break;
            case "G2S":        // 槍到劍
                ThisAction = Action.G2S;
            break;
            case "G2SAir":        // 槍到劍_空
                ThisAction = Action.G2SAir;
            break;
            case "S2F":        // 劍到徒手
                myPowBar.activeSwordBar(2);
                ThisAction = Action.S2F;
            break;
            case "S2FAir":        // 劍到徒手_空
                myPowBar.activeSwordBar(2);
                ThisAction = Action.S2FAir;
            break;
            case "S2G":        // 劍到槍
                ThisAction = Action.S2G;
            break;
            case "S2GAir":        // 劍到槍_空
                ThisAction = Action.S2GAir;
            break;

            // ** 武器切換狀態_空中 **
            case "SwitchInAir":        //空中切換
                ThisAction = Action.SwitchInAir;
            break;

            // ** 徒手系攻擊動作判定 **
            case "Attack_0":       //輕攻1動
                isAtkStat = true;
                ThisAction = Action.Attack_0;
            break;
            case "Attack_1":       //輕攻2動
                isAtkStat = true;
                ThisAction = Action.Attack_1;
            break;
            case "Attack_2":       //輕攻3動
                isAtkStat = true;
                ThisAction = Action.Attack_2;
            break;
            case "Attack_3":       //輕攻4動
                isAtkStat = true;
                ThisAction = Action.Attack_3;
            break;
            case "Attack_4":       //輕攻5動
                isAtkStat = true;
                ThisAction = Action.Attack_4;
            break;
            case "Attack_5":       //輕攻6動
                isAtkStat = true;
                ThisAction = Action.Attack_5;
            break;
            case "Attack_6":       //輕攻7動
                isAtkStat = true;
                ThisAction = Action.Attack_6;
            break;
            case "Attack_heavy":   //重攻1動
                isAtkStat = true;
                ThisAction = Action.Attack_heavy;
            break;
            case "BlastStraightPunch":   //連續拳擊
                isAtkStat = true;
                runMetCondition(mySkList.BlastStraightPunch);    //需耗費量
                startShadowMode(0.5f, 0.05f, "#ff00d2", false, false);
                ThisAction = Action.BlastStraightPunch;
            break;
            case "BlastStraightPunchSuper":   //連續拳擊
                isAtkStat = true;
                runMetCondition(mySkList.BlastStraightPunchSuper);    //需耗費量
                startShadowMode(1.5f, 0.05f, "#ff00d2", false, false);  //啟動影片
                ThisAction = Action.BlastStraightPunchSuper;
            break;
            case "Attack_k0":      //鍵邊攻擊1
                isAtkStat = true;
                ThisAction = Action.Attack_k0;
            break;
            case "Attack_k1":      //鍵邊攻擊2
                isAtkStat = true;
                ThisAction = Action.Attack_k1;
            break;
            case "CrouchAtk_0":    //下蹲輕攻
                isAtkStat = true;
                ThisAction = Action.CrouchAtk_0;
            break;
            case "CrouchAtk_heavy":    //下蹲重攻
                isAtkStat = true;
                ThisAction = Action.CrouchAtk_heavy;
            break;
            case "AirAttack_0":    //空中輕攻
                isAtkStat = true;
                // Starting an air attack clears the remaining boosts, so a boost cannot be used
                // after an air attack until the next ground take-off refills it.
                nowJumpCount = 0;  //重置噴射次數
                ThisAction = Action.AirAttack_0;
            break;
            case "AirAttack_1":    //空中輕攻2
                isAtkStat = true;
                ThisAction = Action.AirAttack_1;
            break;
            case "AirAttack_2":    //空中輕攻3
                isAtkStat = true;
                ThisAction = Action.AirAttack_2;
            break;
            case "AirAttack_heavy":    //空中重攻
                isAtkStat = true;
                nowJumpCount = 0;  //重置噴射次數
                ThisAction = Action.AirAttack_heavy;
            break;
            
            // ** 射擊動作判定 **
            case "StandForward":    //向前方射
                ThisAction = Action.StandForward;
            break;
            case "StandForward_NON":    //向前方射無子彈
                ThisAction = Action.StandForward_NON;
            break;
            case "StandToUp":    //上方射
                ThisAction = Action.StandToUp;
            break;
            case "StandToUp_NON":    //上方射無子彈
                ThisAction = Action.StandToUp_NON;
            break;
            case "CrouchForward":    //下蹲向前方射
                ThisAction = Action.CrouchForward;
            break;
            case "CrouchForward_NON":    //下蹲向前方射無子彈
                ThisAction = Action.CrouchForward_NON;
            break;
            case "CrouchToUp":    //下蹲上方射
                ThisAction = Action.CrouchToUp;
            break;
            case "CrouchToUp_NON":    //下蹲上方射無子彈
                ThisAction = Action.CrouchToUp_NON;
            break;
            case "AirForward":    //空中向前方射
                nowJumpCount = 0;  //重置噴射次數
                // The air-shot states stamp nowAirGunTime on entry; the Update case allows repeats
                // only within 0.8 seconds of it.
                nowAirGunTime = Time.time;//取得射擊時間
                ThisAction = Action.AirForward;
            break;
            case "AirForward_NON":    //空中向前方射無子彈
                nowJumpCount = 0;  //重置噴射次數
                nowAirGunTime = Time.time;//取得射擊時間
                ThisAction = Action.AirForward_NON;
            break;
            case "AirToDown":    //空中下方射
                nowJumpCount = 0;  //重置噴射次數
                nowAirGunTime = Time.time;//取得射擊時間
                ThisAction = Action.AirToDown;
            break;
            case "AirToDown_NON":    //空中下方射無子彈
                nowJumpCount = 0;  //重置噴射次數
                nowAirGunTime = Time.time;//取得射擊時間
                ThisAction = Action.AirToDown_NON;
            break;
        }

    }

    // 動畫event處理
    /*      HitBox及技能告示計算      */
    public override void hitBoxOnEnable(Action _thisAction) {
        // Runs when an attack's hit box opens and sets mySK to the skill entry that hit should
        // use, after reSetSkillInfo clears the previous one. Actions not listed keep whatever
        // reSetSkillInfo left.
        reSetSkillInfo();   //各項技能訊息重置
        switch (_thisAction)
        {
            /* ** 輕派系列 ** */
            case Action.AttackS_0:  //劍輕攻
                mySK = mySkList.AttackS_0;
            break;
            case Action.ChaseAttack:  //腳踏攻擊
                mySK = mySkList.ChaseAttack;
            break;
            case Action.BackKick:  //下踢攻擊
                mySK = mySkList.BackKick;
            break;
            case Action.DashKick:  //下方突襲
                mySK = mySkList.DashKick;
            break;
            case Action.UnquePunch:  //奇蹟上鉤拳
                // The uppercut's two parts pick the sword entries when the sword is equipped, so
                // one set of actions serves both weapons.
                if(ThisWeapon == WeaponState.Sword)
                {
                    mySK = mySkList.UnquePunchS;
                }
                else
                {
                    mySK = mySkList.UnquePunch;
                }
            break;
            case Action.UnquePunch_2:  //奇蹟上鉤拳
                if(ThisWeapon == WeaponState.Sword)
                {
                    mySK = mySkList.UnquePunchS_2;
                }
                else
                {
                    mySK = mySkList.UnquePunch_2;
                }
            break;
            case Action.UpHook:  //斜上鉤拳
                mySK = mySkList.UpHook;
            break;
            case Action.RiseDragon:  //上升降龍
                mySK = mySkList.RiseDragon;
            break;
            case Action.RiseDragon_2:  //上升降龍手數2
                mySK = mySkList.RiseDragon_2;
            break;
            case Action.RiseDragonS:  //上升降龍
                mySK = mySkList.RiseDragonS;
            break;
            case Action.RiseDragonS_2:  //上升降龍手數2
                mySK = mySkList.RiseDragonS_2;
            break;
            case Action.RiseDragonCon:  //超上升降龍
                mySK = mySkList.RiseDragonCon;
            break;
            case Action.RiseDragonSuper:  //超上升降龍
                mySK = mySkList.RiseDragonSuper;
            break;
            case Action.RiseDragonSuper_2:  //超上升降龍手數2
                mySK = mySkList.RiseDragonSuper_2;
            break;

            /* ** 特技派系列 ** */
            case Action.Meteorolite:  //隕石降落
                mySK = mySkList.Meteorolite;
            break;
            case Action.MeteoroliteLand:  //隕石碎地
                mySK = mySkList.MeteoroliteLand;
            break;
            case Action.Berserk:  //啟動狂亂
                mySK = mySkList.Berserk;
            break;
            case Action.Revive:  //拒絕死亡
                mySK = mySkList.Revive;
            break;
            case Action.ReviveBreak:  //假死反擊
                mySK = mySkList.ReviveBreak;
            break;

            /* ** 徒手派系列 ** */
            case Action.Attack_0:  //徒手輕攻1動
                // The first two light hits and several other actions use the same action for fist
                // and sword but pick an S entry for the sword. Attack_2 through Attack_6 always
                // use the fist entries.
                if(ThisWeapon == WeaponState.Sword)
                {
                    mySK = mySkList.AttackS_0;
                }
                else
                {
                    mySK = mySkList.Attack_0;
                }
            break;
            case Action.Attack_1:  //徒手輕攻2動
                if(ThisWeapon == WeaponState.Sword)
                {
                    mySK = mySkList.AttackS_1;
                }
                else
                {
                    mySK = mySkList.Attack_1;
                }
            break;
            case Action.Attack_2:  //徒手輕攻3動
                mySK = mySkList.Attack_2;
            break;
            case Action.Attack_3:  //徒手輕攻4動
                mySK = mySkList.Attack_3;
            break;
            case Action.Attack_4:  //徒手輕攻5動
                mySK = mySkList.Attack_4;
            break;
            case Action.Attack_5:  //徒手輕攻6動
                mySK = mySkList.Attack_5;
            break;
            case Action.Attack_6:  //徒手輕攻7動
                mySK = mySkList.Attack_6;
            break;
            case Action.Attack_heavy:  //徒手重攻1動
                // Sword heavy takes priority over continueAtk, so a sword finisher always uses
                // AttackS_heavy.
                if(ThisWeapon == WeaponState.Sword)
                {
                    mySK = mySkList.AttackS_heavy;
                }
                else if(continueAtk == true)
                {
                    // continueAtk is set when a follow-up was committed during this heavy, and the
                    // hit uses the no-FallFly entry.
                    mySK = mySkList.Attack_heavy_noFallFly;
                }
                else
                {
                    mySK = mySkList.Attack_heavy;
                }
            break;
            case Action.BlastStraightPunch:  //徒手連續拳
                if(ThisWeapon == WeaponState.Sword)
                {
                    mySK = mySkList.BlastStraightPunchS;
                }
                else
                {
                    mySK = mySkList.BlastStraightPunch;
                }
            break;
            case Action.BlastStraightPunchSuper:  //徒手連續拳
                mySK = mySkList.BlastStraightPunchSuper;
            break;
            case Action.Attack_k0:  //徒手鍵邊輕攻1
                mySK = mySkList.Attack_k0;
            break;
            case Action.Attack_k1:  //徒手鍵邊輕攻2
                // Same rule for the second k-hit: a committed follow-up uses the no-FallFly entry.
                if(continueAtk == true)
                {
                    mySK = mySkList.Attack_k1_noFallFly;
                }
                else
                {
                    mySK = mySkList.Attack_k1;
                }
            break;
            case Action.CrouchAtk_0:  //徒手下蹲輕攻
                if(ThisWeapon == WeaponState.Sword)
                {
                    mySK = mySkList.CrouchAtkS_0;
                }
                else
                {
                    mySK = mySkList.CrouchAtk_0;
                }
            break;
            case Action.CrouchAtk_heavy:  //徒手下蹲重攻
                if(ThisWeapon == WeaponState.Sword)
                {
                    mySK = mySkList.CrouchAtkS_heavy;
                }
                else
                {
                    mySK = mySkList.CrouchAtk_heavy;
                }
            break;
            case Action.AirAttack_0:  //徒手空中輕攻
                mySK = mySkList.AirAttack_0;
            break;
            case Action.AirAttack_1:  //徒手空中輕攻2
                mySK = mySkList.AirAttack_1;
            break;
            case Action.AirAttack_2:  //徒手空中輕攻3
                mySK = mySkList.AirAttack_2;
            break;
            case Action.AirAttack_3:  //徒手空中下敲
                mySK = mySkList.AirAttack_3;
            break;
            case Action.AirAttack_heavy:  //徒手空中重攻
                if(ThisWeapon == WeaponState.Sword)
                {
                    mySK = mySkList.AirAttackS_heavy;
                }
                else
                {
                    mySK = mySkList.AirAttack_heavy;
                }
            break;

        }
    }

    /*      loadSkill      */
    public override void loadSkill()
    {
        // Creates a fresh skill table on each call, replacing the one mySkList held before.
        mySkList = new Skill_Hero();    //技能集初始
    }

    /*      HitTarget打中目標      */
    override public void isHitTarget(Collider2D[] hitTargets, AttackInfo atkInfo) {
        // Called when an attack connects. The combo counter goes up by exactly one per call,
        // however many targets the hits array holds.
        base.isHitTarget(hitTargets, atkInfo);  //費用回復
        // The combo count lives on HeroState.State, not on this object.
        HeroState.State.hitCombo++;     //連擊數
        // lvData keeps the best combo for the level and HeroState keeps the overall best; each is
        // raised only when the current count passes it.
        if(lvData && HeroState.State.hitCombo > lvData._totalCombo) {
            lvData._totalCombo = HeroState.State.hitCombo;
        }
        if(HeroState.State.hitCombo > HeroState.State.maxCombo) {
            HeroState.State.maxCombo = HeroState.State.hitCombo;
        }
        // ** 連擊顯示判定 **
        if(HeroState.State.hitCombo >= 3)
        {
            // The display is created on the first hit that reaches 3 and gets "Show"; later hits
            // send "Change" to the same object.
            if (myHitCombo == null) {
                myHitCombo = Instantiate(EffectManager.Instance.HitCombo, heroUI.transform).transform.Find("HitCombo").GetComponent<HitCombo>();
                myHitCombo.shwoNumber(HeroState.State.hitCombo, "Show");
            }
            else
            {
                myHitCombo.shwoNumber(HeroState.State.hitCombo, "Change");
            }
                 
        }
        // ** 連擊標記檢查 **
        switch(HeroState.State.hitCombo)
        {
            // Exact matches, so each combo tag is created only on the hit that reaches that count.
            // lvData.comboLv is only ever raised, never lowered, by these cases.
            case 50:    //Combo ++
                GameObject obj01 = Instantiate(EffectManager.Instance.ComboTag, heroUI.transform);
                obj01.name = "comboTag_1";
                if(lvData && lvData.comboLv < 1)
                {lvData.comboLv = 1;}
            break;
            case 100:    //Combo ++
                GameObject obj02 = Instantiate(EffectManager.Instance.ComboTag, heroUI.transform);
                obj02.name = "comboTag_2";
                if(lvData && lvData.comboLv < 2)
                {lvData.comboLv = 2;}
            break;
            case 200:    
                GameObject obj03 = Instantiate(EffectManager.Instance.ComboTag, heroUI.transform);
                obj03.name = "comboTag_3";
                if(lvData && lvData.comboLv < 3)
                {lvData.comboLv = 3;}
            break;
            case 300:    
                GameObject obj04 = Instantiate(EffectManager.Instance.ComboTag, heroUI.transform);
                obj04.name = "comboTag_4";
                if(lvData && lvData.comboLv < 4)
                {lvData.comboLv = 4;}
            break;
            case 60:    //Combo 備忘錄解鎖
                // Achievement index 28 is unlocked once. The game is saved only when a save slot
                // is set, meaning dataSlot is not empty.
                int _Aid1 = 28;
                if(HeroState.State.achiveMent[_Aid1] == false) {
                    HeroState.State.unlockAchive(_Aid1);
                    // With an empty dataSlot, the unlock stays in memory and saveGameData is not
                    // called.
                    if(HeroState.State.dataSlot != "") {
                        GameManager.Instance.saveGameData();
                    }
                }
            break;
            case 150:    //Combo 備忘錄解鎖
                int _Aid2 = 29;
                if(HeroState.State.achiveMent[_Aid2] == false) {
                    HeroState.State.unlockAchive(_Aid2);
                    if(HeroState.State.dataSlot != "") {
                        GameManager.Instance.saveGameData();
                    }
                }
            break;
            case 350:    //Combo 備忘錄解鎖
                int _Aid3 = 30;
                if(HeroState.State.achiveMent[_Aid3] == false) {
                    HeroState.State.unlockAchive(_Aid3);
                    if(HeroState.State.dataSlot != "") {
                        GameManager.Instance.saveGameData();
                    }
                }
            break;
        }
        
        // Each sword hit passes HeroState.swordStepDown to setValue, which subtracts it from
        // durability.
        if(atkInfo.weaponType == "Sword")
        {
            setValue("swordDurable", HeroState.swordStepDown);   //劍武器耐久消費
            // When durability reaches zero the sword is dropped. switchSword must run before
            // swordLevel is set to 0, because it returns without switching once the level is 0 or
            // less. The zero level then blocks switching back to the sword.
            if(swordDurableNow <= 0)
            {
                // From the sword, switchSword changes the weapon to Fist and plays the switch
                // animation.
                switchSword();  //強制切換
                HeroState.State.swordLevel = 0; //劍等級歸零
                //武器面板
                myWeapon.refreshIconDisplay();
            }
        }
    }

    /*      完美防禦回復魔力生命      */
    protected override void OnPrefectDefence() {
        // 多國語言判定
        langChange();   //語言判定

        // PDefence文字提示
        Image pdefObj = Instantiate(EffectManager.Instance.PDefence, heroUI.transform).GetComponent<Image>();
        // lang is refreshed by langChange just before, so the prompt sprite matches the current
        // language.
        pdefObj.sprite = lang.stage_justDefense;
        pdefObj.SetNativeSize();

        // 生命與能量回復
        for(int i = 0; i < 2 ; i++)
        {
            // Two hp pickups worth 2.5% of maxHp each and two mp pickups worth 5% of maxMp each,
            // scattered up to 3 units to each side and 0 to 3 units above. The int cast truncates:
            // maxHp 200 gives 5 per pickup, while maxHp 30 gives 0.
            GameManager.Instance.makeCapture(
                new Vector2 (transform.position.x +  Random.Range(-3f, 3f), 
                    transform.position.y + Random.Range(0f, 3f)), 
                "hp", (int)(maxHp * (2.5f/100)));
        }
        for(int i = 0; i < 2 ; i++)
        {
            // Same scatter for mp. Example: maxMp 100 gives 5 per pickup.
            GameManager.Instance.makeCapture(
                new Vector2 (transform.position.x +  Random.Range(-3f, 3f), 
                    transform.position.y + Random.Range(0f, 3f)), 
                "mp", (int)(maxMp * (5f/100)));
        }

        // 加分
        HeroState.State.addScore(mySkList.PrefectDefence.addScore);   //得分計算
        
        // The perfect-defence counter is kept only when lvData exists. checkPDefenceAchive is then
        // called on every perfect defence.
        if(lvData) {lvData._PDefenceTime++;}   //存檔計數器_獲得完美防禦方式計算
        checkPDefenceAchive();  //檢查無傷成就
    }

    /*      onDead      */
    override protected void onDead() {
        // onDead is reached from several per-frame state checks. This guard makes sure the death
        // sequence runs only once per death.
        if(isDead)
        return;

        // isDead is set before base.onDead, so anything the base triggers that calls back into
        // onDead returns at the guard.
        isDead = true;

        // Base death handling runs before the player-specific effects below.
        base.onDead();
        // 心跳聲
        AudioManager.Instance.PlaySE2(AudioManager.Instance.s_heart);
        // lvData is used only when it exists, like the other lvData uses in this file.
        if(lvData) {
            // The death count and setTimeScale(0f, 1f) are used only when lvData exists.
            lvData._dieTime ++; //死亡次數_計數存檔
            // 緩修改一次
            lvData.setTimeScale(0f, 1f);
        }
        // 修改鏡頭畫面
        GameManager.Instance.shotScreenFade("#FF0000", 0.02f, 1.006f, true);
        // Both the hurt box and the body move to the OutPlace layer. deadTask moves them back to
        // HurtBox and Player only when a revive happens.
        hurtBox.gameObject.layer = LayerMask.NameToLayer("OutPlace");
        gameObject.layer = LayerMask.NameToLayer("OutPlace");
        // 主角控制中斷
        render.sharedMaterial.SetFloat("_Value", 0.5f);
        // Darkens and desaturates the hero through the per-instance material set up in Start.
        render.sharedMaterial.SetFloat("_Saturation", 0f);  //角色調色變暗
        // Removed from the player list so other code that walks PlayerBox no longer finds the
        // hero; a revive adds it back.
        GameManager.PlayerBox.Remove(gameObject);    //Player從角色表脫離
        // Speed, berserk and invulnerability are reset so none of them carries into a revive.
        defaultAnimSpeed = 1f;	//角色對應回復原本速度
        moveSpeed = defaultMoveSpeed;   //角色移速設定恢復預設值
        isBerserk = false; //防止角色持續無敵
        isSolidBody = false;    //無使體
        myPowBar.stopBarMove(); //怒氣計時停止
        playDieSound(1f);     //播放獨一死音效
    }
    
    /*      deadTask      */
    override protected void deadTask() {

        // Revive檢查
        if(HeroState.State.isActiveNecklace && HeroState.State.isRevived == false)
        {
            // 復活動畫播放
            setAnim("Revive", true);  //復活動畫播放
            // A revive is allowed once per HeroState: it needs the necklace to be active and
            // isRevived still false. It undoes onDead's layer, material and list changes and
            // passes 80% of maxHp to setValue; for example, maxHp 150 gives 120.
            float reviveTime = 6;   //復活動畫持續時間
            /* ** 復活玩家身體控制開啟 ** */
            hurtBox.gameObject.layer = LayerMask.NameToLayer("HurtBox");   //取消OutPlace使村民碰撞
            // Restores the normal layers that onDead replaced with OutPlace.
            gameObject.layer = LayerMask.NameToLayer("Player");   //取消OutPlace使村民碰撞
            reSetMaterialValue();   //角色色調復原
            // The int cast truncates, so maxHp 151 also gives 120.
            setValue("hp", (int)(maxHp * 0.8f));    //生命值回復至80%
            // Any earlier revive glow is stopped before the six-second one starts.
            if(reviveCo != null) {
                StopCoroutine(reviveCo);
            }
            reviveCo = StartCoroutine(reviveEffect(reviveTime));    //呼吸燈
            GameManager.PlayerBox.Add(gameObject);    //Player加進角色表
            // 死亡狀態解除
            HeroState.State.isRevived = true;
            isDead = false;
            HeroState.State.refreshHeroValue("neckLace");
            // 復活提示標語
            GameObject revTag = Instantiate(EffectManager.Instance.ComboTag, heroUI.transform);
            revTag.name = "reviveTag";
        }
        else
        {
            // 主角控制中斷
            if(isDead)
            {
                // With no revive available, the controller disables itself and turns off the body
                // collider, so no further Update or physics runs from this script.
                this.enabled = false;
                // GetComponent on the Body object must find a Collider2D for this line to work.
                bodyBox.gameObject.GetComponent<Collider2D>().enabled = false;
                // 碰撞體關閉 <=>
                hurtBox.gameObject.layer = LayerMask.NameToLayer("OutPlace");
                // GameOver
                if(!lvData || lvData._stageNumber != -1)    //非訓練場景
                {
                    // With no lvData, or a stage number other than -1, the game-over panel is
                    // shown.
                    GameManager.Instance.gameOverPanel.gameObject.SetActive(true);
                }else    //訓練場景
                {
                    // On the training stage (stage number -1) the survival report is shown instead
                    // of game over.
                    lvData.SurviveReport();
                }
            }
        }
    }

    /*      reviveEffect      */
    IEnumerator reviveEffect (float _time) {
        // Runs for _time seconds, counting down by frame time. Each frame it tints the hero green
        // and pulses the shader value.
        float phase = 0f, pulseValue = 0f;
        while((_time -= Time.deltaTime) > 0)
        {
		    phase += 0.2f;
            // PingPong(phase, 3) + 1 keeps the shader value between 1 and 4. phase grows 0.2 per frame,
            // so at 60 fps one full swing (1→4→1) takes 30 frames, about half a second.
            pulseValue = Mathf.PingPong(phase, 3f)+1;
            render.color = Color.green;	//生命警報上色
            render.sharedMaterial.SetFloat("_Value", pulseValue);
            // isSolidBody and isLockHP are set again on every frame, so anything that clears them
            // mid-effect is overridden until the time runs out.
            isSolidBody = true;	//角色碰撞體取消
            isLockHP = true;    //生命鎖住
            yield return null;
        }
        // After the loop, invulnerability ends only if berserk is not active, while the hp lock is
        // always released.
        if(!isBerserk)
        {
            isSolidBody = false;	//角色碰撞體復原
        }
        isLockHP = false;   //生命解鎖
        reSetMaterialValue();   //角色色調復原
    }
    
    /*      getupEffect      */
    IEnumerator getupEffect (float _time) {
        // Same pulse as reviveEffect but tinted white and without the hp lock. GetUpSuper starts
        // it for two seconds.
        float phase = 0f, pulseValue = 0f;
        while((_time -= Time.deltaTime) > 0)
        {
		    phase += 0.2f;
            pulseValue = Mathf.PingPong(phase, 3f)+1;
            render.color = Color.white;
            render.sharedMaterial.SetFloat("_Value", pulseValue);
            // Set on every frame of the effect, like the revive glow.
            isSolidBody = true;	//角色碰撞體取消
            yield return null;
        }
        if(!isBerserk)
        {
            isSolidBody = false;	//角色碰撞體復原
        }
        reSetMaterialValue();   //角色色調復原
    }

    /*      checkJumpPress      */
    bool checkJumpPress () {
        // Returns true only on the frame a fresh up press starts a jump. During hit freeze nothing
        // is read and pressJump is left unchanged.
        bool isPressJump = false;
        // 攻擊硬直中不接受輸入
        if(isHitFreeze) {
            return isPressJump;
        }

        // 噴射判定
        if(v > 0 && !pressJump) {    //上鍵輸入且尚未經過按壓確認
            // Only the animation and the groundJump flag are set here. The actual take-off speed
            // is applied by checkJumpInAir on the next physics step in JumpUp.
            setAnim("JumpUp");
            groundJump = true;    //利用LandTask跳躍
            isPressJump = true;
        }
        // Tracking the held state means holding up does not restart the jump every frame; the key
        // must be released and pressed again.
        if(v > 0) {
            pressJump = true;    //按住還蠻發動
        }else {
            pressJump = false;    //恢復
        }
        return isPressJump;
    }

    /*      checkJumpInAir      */
    void checkJumpInAir (){
        // 可多段噴射條件加入
        if(groundJump) {  //地板起跳
            // Take-off happens on the first physics step after checkJumpPress set groundJump.
            // Vertical speed becomes jumpPow (11), and the boost counter and hold timer are
            // refilled. Setting pressJump stops the still-held key from also counting as an air
            // boost.
            groundJump = false;
            pressJump = true;    //按住還蠻發動
            nowJumpCount = maxJumpCount;    //重置噴射次數
            nowKeepJumpTime = keepJumpTime; //設置噴射時間
            rb.velocity = new Vector2(rb.velocity.x, jumpPow); //地面起跳
        }

        // 輸入且空中可噴射且噴射次數&&沒有持續按住
        if (v > 0 && !groundJump && nowJumpCount > 0 && !pressJump) {
            // A fresh up press in the air (pressJump false) spends one boost. Gravity returns to
            // default, vertical speed becomes proJumpPow (11), and JumpRoll plays. The hold timer
            // is not refilled, so boosts get no extra held force.
            nowJumpCount --;
            rb.gravityScale = defaultGravity;    //重力恢復
            rb.velocity = new Vector2(rb.velocity.x, proJumpPow);  //空中噴射
            setAnim("JumpRoll");    //方向回復Roll
        }

        // 檢查一次按鍵
        if(v > 0) {
            // pressJump follows the key, which is what lets the next release and press count as a
            // new boost.
            pressJump = true;    //按住還蠻發動
        }else {
            pressJump = false;    //恢復
        }
        // 持續噴射時間
        if(v > 0 && nowKeepJumpTime > 0) {  //持續按住噴射
            // While up stays held and the timer remains, the upward force is added each physics
            // step. Releasing up zeroes the timer, so the extra lift cannot resume in the same
            // jump.
            nowKeepJumpTime -= Time.fixedDeltaTime; //累計時間
            rb.AddForce(Vector2.up * keepJumpForce); //管制UP噴射力
        }else {
            nowKeepJumpTime = 0;    //噴射時間管制
        }
    }

    /*      enableHMove      */
    void enableHMove (float limit = 6, float force = 20) {
        // 水平速度添加 低速作用控制空中水平速度
        rb.AddForce (new Vector2 (h * force, 0));
        
        // 左右移動速度限制
        if (Mathf.Abs(rb.velocity.x) > limit) {
			// Adds h × force each step and then caps horizontal speed at limit in either
			// direction. With the defaults, force 20 and limit 6, holding a direction accelerates
			// until the cap. A faster speed left over from a dash is cut to ±6 on the next call.
			if(rb.velocity.x > 0) {
				rb.velocity = new Vector2(limit, rb.velocity.y);
			}
			else {
				rb.velocity = new Vector2(-limit, rb.velocity.y);
			}
			
        }
    }

    /*      setValue      */
    public override void setValue(string val, int n) {
        // 設定項目
        base.setValue(val, n);  //親項目榮設定
        // The base applies the general value change first; the player rules below run afterwards
        // and then copy the results into HeroState.State. OnEnable also subscribes this method to
        // HeroState.setUI.
        switch(val) {
            case "mp":   //能量值
                // Full mp converts into a pow point. At or above maxMp with pow below maxPow, pow
                // goes up by one and mp restarts at 0. With pow already full, mp is left at its
                // value.
                if(mp >= maxMp && pow < maxPow)   //滿能量且怒氣值沒滿時
                {
                    pow ++; //補+1
                    mp = 0; //歸零
                    AudioManager.Instance.PlaySE("s_getPow");    //能量+1聲
                    myMpBar.setBar(mp); //能量條補充
                    myPowBar.initPowBar(pow, maxPow);   //初始化怒氣條

                }
                break;
            case "hp":   //生命值
                // A positive change that leaves hp at or above maxHp awards 100 score. A negative
                // value passed while hp is already full awards nothing.
                if(hp >= maxHp)   //補滿加分
                {
                    if(n > 0)
                    {
                        HeroState.State.addScore(100);    //得分計算
                    }
                }
            break;
            case "gunCool":     //武器冷卻
                // n is added to gun heat. Reaching gunCoolMax clamps the heat and turns canShoot
                // off.
                gunCoolNow += n;
                if(gunCoolNow >= gunCoolMax)
                {
                    gunCoolNow = gunCoolMax;
                    HeroState.State.canShoot = false;    //重置射擊冷卻判定
                }
                // Heat cannot go below zero, so the once-a-second decrease in Update stops having
                // effect at 0.
                if(gunCoolNow <= 0)
                {
                    gunCoolNow = 0;
                }
                if(myGunBar != null)
                {
                    myGunBar.setBar(gunCoolNow);
                }

                if(gunBarAnim != null)
                {
                    // Above gunCoolMax × gunCritialVal the bar flashes. canShoot, once turned off
                    // at the maximum, comes back only when heat drops below that same threshold,
                    // not just below the maximum. Example: with a maximum of 100 and 0.8, shooting
                    // locks at 100 and unlocks below 80.
                    if(gunCoolNow > HeroState.State.gunCoolMax*HeroState.gunCritialVal)
                    {
                        gunBarAnim.Play("coolDown_Flash");
                    }else
                    {
                        gunBarAnim.Play("coolDown_Idle");
                    }
                }
                // 射擊條判定 !最大冷卻80%才能射!
                if(HeroState.State.canShoot == false)
                {
                    // This runs after the lock above, so a change that both reaches the maximum
                    // and is checked here keeps canShoot off.
                    if(gunCoolNow < HeroState.State.gunCoolMax*HeroState.gunCritialVal)
                    {
                        HeroState.State.canShoot = true;
                    }
                }
            break;
            case "swordDurable":     //劍使用耐久
                // n is subtracted from durability, which is then clamped between 0 and
                // swordDurableMax. A negative n therefore repairs the sword, up to the maximum.
                swordDurableNow -= n;   //耐久消耗
                if(swordDurableNow >= swordDurableMax)
                {
                    swordDurableNow = swordDurableMax;
                }
                if(swordDurableNow < 0)
                {
                    swordDurableNow = 0;
                }
                if(mySwordBar != null)
                {
                    mySwordBar.setBar(swordDurableNow);
                }
            break;
        }

        // 狀態儲存
        if(this == null)
        return;
        // Unity reports a destroyed object as equal to null, so the check above skips the copy
        // when a setUI broadcast reaches this handler after the object is gone. Otherwise the five
        // live values are copied into HeroState.State after every call.
        HeroState.State.hp = hp;    //狀態回復
        HeroState.State.mp = mp;    //狀態回復
        HeroState.State.pow = pow;    //狀態回復
        HeroState.State.gunCoolNow = gunCoolNow;    //狀態回復
        HeroState.State.swordDurableNow = swordDurableNow;    //狀態回復
    }

    /*      switchGun      */
    public string switchGun() {
        // 取得動作訊息
        string animStr = "";
        // The gun toggles with the current melee weapon. From Fist or Sword it becomes Gun; from
        // Gun it goes back to whichever melee weapon ThisMeleeWeapon holds. The controller is
        // swapped before the switch animation is requested, so the name is played on the new
        // controller.
        switch(ThisWeapon) {
            case WeaponState.Gun:
                // ThisMeleeWeapon is not changed by switchGun, so the melee weapon is remembered
                // while the gun is out.
                if(ThisMeleeWeapon == WeaponState.Fist)
                {
                    ThisWeapon = WeaponState.Fist;
                    anim.runtimeAnimatorController = FistAC; //動畫集設為武器系
                    if(inAir) {
                        animStr = "G2FAir";    //空中切換 
                    }else {
                        animStr = "G2F";    //皆可接地切換
                    }
                }
                else
                {
                    ThisWeapon = WeaponState.Sword;
                    anim.runtimeAnimatorController = SwordAC; //動畫集設為武器系
                    if(inAir) {
                        animStr = "G2SAir";    //空中切換 
                    }else {
                        animStr = "G2S";    //皆可接地切換
                    }
                }
                
            break;
            case WeaponState.Fist:
                ThisWeapon = WeaponState.Gun;
                anim.runtimeAnimatorController = GunAC; //動畫集設為武器系
                if(inAir) {
                    animStr = "F2GAir";    //空中切換 
                }else {
                    animStr = "F2G";    //皆可接地切換
                }
            break;
            case WeaponState.Sword:
                ThisWeapon = WeaponState.Gun;
                anim.runtimeAnimatorController = GunAC; //動畫集設為武器系
                if(inAir) {
                    animStr = "S2GAir";    //空中切換 
                }else {
                    animStr = "S2G";    //皆可接地切換
                }
            break;
        }
        // The panel is updated with the new weapon before the animation request.
        myWeapon.switchState(ThisWeapon, true);    //武器面板浮空徒手圖
        
        // 切換動作啟動
        if(inAir) {
            // In the air the switch animation is requested without the second argument; on the
            // ground it is passed true.
            setAnim(animStr);    //皆可空中切換
        }else {
            setAnim(animStr, true);    //只能地面切換
        }
        
        return animStr;
    }
    
    /*      switchSword      */
    string switchSword() {
        // 取得動作訊息
        string animStr = "";
        // Without a sword level nothing changes and the empty string is returned.
        if(HeroState.State.swordLevel <= 0)
        {
            return animStr;
        }
        // Only Fist and Sword are handled. From Gun no case matches, animStr stays empty, and the
        // check below skips the panel and the animation.
        switch(ThisWeapon) {
            case WeaponState.Fist:
                ThisMeleeWeapon = WeaponState.Sword;
                ThisWeapon = WeaponState.Sword;
                anim.runtimeAnimatorController = SwordAC; //動畫集設為武器系
                if(inAir) {
                    animStr = "F2SAir";    //空中切換 
                }else {
                    animStr = "F2S";    //皆可接地切換
                }
            break;
            case WeaponState.Sword:
                ThisMeleeWeapon = WeaponState.Fist;
                ThisWeapon = WeaponState.Fist;
                anim.runtimeAnimatorController = FistAC; //動畫集設為武器系
                if(inAir) {
                    animStr = "S2FAir";    //空中切換 
                }else {
                    animStr = "S2F";    //皆可接地切換
                }
            break;
        }
        // 已經切換武器
        if(animStr != "")
        {
            // Both ThisMeleeWeapon and ThisWeapon have changed by this point, so switchGun will
            // later return to the new melee weapon.
            myWeapon.switchState(ThisWeapon, true);    //武器面板浮空徒手圖
            // 切換動作啟動
            if(inAir) {
                setAnim(animStr);    //皆可空中切換
            }else {
                setAnim(animStr, true);    //只能地面切換
            }
        }

        return animStr;
    }

    /*      IdleRan      */
    void IdleRan (string idleName) {
        // 檢查animtor元件
        if(!anim) {
            return;
        }
        // Only the fist set uses the random idle. With no animator, or any other weapon, nothing
        // changes.
        if(ThisWeapon != WeaponState.Fist)
        {
            return;
        }

        // 隨機 
        switch(idleName) {
            case "FistIdle":    //徒手系等待狀態
            // On FistIdle, a 10% roll sets IdleAct to 1, otherwise 0. FistIdle2 always sets it
            // back to 0.
            if(Random.value <= 0.1f) {    // 低機率
                anim.SetFloat("IdleAct", 1);
            }else {
                anim.SetFloat("IdleAct", 0);
            }
            break;
            case "FistIdle2":    //徒手系等待狀態2
            anim.SetFloat("IdleAct", 0);
            break;
        }
    }

    /*      ShowGunFire      */
    void ShowGunFire (float rot) {
        // The flash is parented to the hero with local placement, then moved to the gun point's
        // world position. Its local z rotation is set to rot.
        GameObject gunFire = EffectManager.Instance.AddEff("GunFire");
        gunFire.transform.SetParent(transform, false);   //繼承角色影子
        // Setting the world position after parenting puts the flash on the gun point, wherever the
        // hero is.
        gunFire.transform.position = gunPoint.position;  //統一影子位置
			// 水平旋轉
		gunFire.transform.localRotation = Quaternion.Euler(0f,0f,rot);
    }

    /*      goShootRay      */
    void goShootRay (float rot) {
        // 冷卻中止
        if(!HeroState.State.canShoot) {
            // An overheated gun returns here, before any heat is added or any ray is cast.
            // Otherwise the aim is rot degrees about z, mirrored by facing, applied to the facing
            // axis. With no body rotation, facing 1 and rot 0 give (1, 0, 0), and facing -1 with
            // rot 45 gives about (-0.71, 0.71, 0), up and to the left. The ray starts one unit
            // behind the gun point and takes the first Ground or HurtBox hit within 20 units.
            return;
        }
        // 射線距離
        float distance = 20;
        // 面向角度火光槍針偏移
        Vector3 dircGun = Quaternion.Euler(0,0,rot * facing) * this.transform.rotation * new Vector3(facing,0,0);
        // 射線起始位置
        Vector2 gunStart = gunPoint.position - dircGun * 1;
        // 發射射線
        RaycastHit2D gHitData = Physics2D.Raycast(gunStart, dircGun, distance, LayerMask.GetMask("Ground")|LayerMask.GetMask("HurtBox"));

        // 顯示測試用射線
        Debug.DrawRay(gunStart, dircGun * distance, Color.red);
        // Heat is added for every shot fired, whether or not the ray hits anything.
        setValue("gunCool", HeroState.gunStep); //槍冷卻

        // A ground hit spawns dust only when the collider is tagged Floor.
        if(gHitData.collider != null) {
            Debug.Log(gHitData.collider.name + ":" + LayerMask.LayerToName(gHitData.collider.gameObject.layer));
            var cLayerName = LayerMask.LayerToName(gHitData.collider.gameObject.layer); //取得射線層名稱
            switch(cLayerName) {
                case "Ground":  //取得地面
                    if(gHitData.collider.tag == "Floor") {
                        EffectManager.Instance.AddEff("GunDust", gHitData.point, Quaternion.identity);
                    }
                break;
                case "HurtBox":  //物件種類判定
                        // A HurtBox collider must sit under a parent carrying ICharacter.
                        // Player-camp targets are ignored. Others are hit through
                        // hitBox.goCheckEnemyHit after the skill info is reset.
                        ICharacter hitMark = gHitData.collider.transform.parent.gameObject.GetComponent<ICharacter>();  //碰到的東西
                        if(hitMark.MyCamp == Camp.Player) {    //角色,生物 受傷判定
							return;
						}else {
							
                            reSetSkillInfo();   //擊傷屬性重置
                            // The upward shooting states use GunHitUp; every other state uses
                            // GunHit.
                            if(ThisAction == Action.StandToUp || ThisAction == Action.CrouchToUp) {
                                mySK = mySkList.GunHitUp; //取得技能條件
                            }else {
                                mySK = mySkList.GunHit;
                            }
							
							hitBox.goCheckEnemyHit(hitMark.MyCollider, 0);
						}
                break;
        
            }
        }
    }
    
    // *** 手刃發光控制 ***
    /*      addSwordLight      */
    void addSwordLight (string effName) {
        // Each sword-light key picks an effect prefab and an offset from the hero's local
        // position, with the x offset mirrored by facing. The effect is then scaled by facing and
        // parented to the hero.
        Vector2 movePos = Vector2.zero;
        string effectName = "";
        switch(effName) {
            case "SL00":
                movePos = new Vector2(transform.localPosition.x + 0.8f * facing, transform.localPosition.y + 0.9f);
                effectName = "SwordLight_00";
                break;
            case "SL00_2":
                movePos = new Vector2(transform.localPosition.x + 0.35f * facing, transform.localPosition.y + 0.45f);
                effectName = "SwordLight_00";
                break;
            case "SL01":
                movePos =
                    new Vector2(transform.localPosition.x + 0.5f * facing, transform.localPosition.y + 1.5f);
                    effectName = "SwordLight_01";
                break;
            case "SL01_2":
                movePos =
                    new Vector2(transform.localPosition.x + 0.6f * facing, transform.localPosition.y + 1.5f);
                    effectName = "SwordLight_01";
                break;
            case "SL02":
                movePos =
                    new Vector2(transform.localPosition.x + 0.2f * facing, transform.localPosition.y + 1.4f);
                    effectName = "SwordLight_02";
                break;
            case "SL02_2":
                movePos =
                    new Vector2(transform.localPosition.x + 0.1f * facing, transform.localPosition.y + 1f);
                    effectName = "SwordLight_02";
                break;
            case "SL03":
                movePos =
                    new Vector2(transform.localPosition.x + 0.1f * facing, transform.localPosition.y+1.1f);
                    effectName = "SwordLight_03";
                break;
        }
        
		// The effect is created at movePos before being parented, so the parenting keeps it where
		// it was created.
		GameObject swordLightObj  =EffectManager.Instance.AddEff(effectName, movePos);

		// The x scale follows facing so the slash points the way the hero faces.
		swordLightObj.transform.localScale = new Vector3(facing,1,1);   //左右判定
		swordLightObj.transform.SetParent(this.transform);

    }

    /*      addDoomLight      */
    void addDoomLight () {
        GameObject doomTarget;
        // Each tick targets a random enemy from EnemyBox, or passes null when there are none. The
        // light ball is spawned either way with the Doom skill data.
        if(GameManager.EnemyBox.Count > 0)
        {
            doomTarget = GameManager.EnemyBox[Random.Range(0, GameManager.EnemyBox.Count)].gameObject;
        }
        else
        {
            doomTarget = null;
        }
        // 生成光球
        PoolManager.Instance.ShowDoomball("LightBall", gameObject, doomTarget, mySkList.Doom);
    }

    /*      addAidAttack      */
    void addAidAttack (int type = 0) {
        // Types 0 and 1 each allow one instance of their aid on screen: if a clone with that name
        // is already in AidBox, the call does nothing.
        switch(type) {
            case 0:
                foreach (GameObject Aid in GameManager.AidBox) {    //場景上有阿朗技能
                    if(Aid.name == "Aid_Alean(Clone)") {
                        return;
                    }
                }
            break;
            case 1:
                foreach (GameObject Aid in GameManager.AidBox) {    //場景上有支援技能
                    if(Aid.name == "Aid_Shell(Clone)") {
                        return;
                    }
                }
            break;
        }
        // The cost is checked and then spent here, after the duplicate check, so a blocked call
        // spends nothing.
        if(!isMetCondition(mySkList.AirAttack_Aid)) {  //已達標
            return;
        }
        // 技能觸發
        runMetCondition(mySkList.AirAttack_Aid);
        AddEffect("SkillBack");    //特技自身應用
        AddBodyEffect("AirRing2");  //特技身體應用
        FrameSound("act_superSkill");    //特技聲源
        Vector2 pos;
        switch(type) {
            case 0:
                // The aid appears behind the hero: 5 units back and 2 up for type 0, 6 back and
                // 1.5 up for type 1. Its hostTransform is set to the hero.
                pos = new Vector2(transform.position.x - facing * 5, transform.position.y + 2);
                EffectManager.Instance.AddEff("Aid_Alean", pos).GetComponent<Aid_Arcuz>().hostTransform = transform;
            break;
            case 1:
                pos = new Vector2(transform.position.x - facing * 6, transform.position.y + 1.5f);
                EffectManager.Instance.AddEff("Aid_Shell", pos).GetComponent<Aid_Shell>().hostTransform = transform;
            break;
        }

    }

    /*      reSetVaule      */
    public override void reSetVaule() {
        // Base reset first, then the two rise-dragon counters. Idle and Crouch are where
        // switchState calls this.
        base.reSetVaule();  //親項目榮設定
        nowRiseDragon = 0;    //降龍累計重置
        riseDragonLevel = 0;  //超降龍判斷重置
    }

    /*      standControl      */
    void standControl () {
        // Standing input, one list per weapon, with a weapon switch always handled first. A super
        // skill that starts ends the call. After that, the first matching move wins, which matters
        // when several buttons are down on one frame: light with defence gives ReviveBreak, never
        // a plain Attack_0.
        switch(ThisWeapon) {
            default:
            return;
            case WeaponState.Fist:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else {
                    // isSuperSkill is checked before every normal move, so a button chord that
                    // qualifies for a super is never read as a single attack.
                    if(isSuperSkill()) {
                        return;
                    }
                    // ReviveBreak passes needHp to setValue before the animation starts, the same
                    // as in the hurt states.
                    if(fire1 && defence && isMetCondition(mySkList.ReviveBreak) ) {
                        setValue("hp", mySkList.ReviveBreak.needHp);
                        setAnim("ReviveBreak", true);   //落雷反擊
                    }else if(fire2 && h == facing && HeroState.State.SK2 && isMetCondition(mySkList.RiseDragon)) {    //上升降龍
                        setAnim("RiseDragon", true);
                    }else if(dash && defence && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                    
                        setAnim("GetUpRoll", true);
                    }
                    else if(fire1) {    //輕攻
                            setAnim("Attack_0",1, true);   
                    }
                    else if(fire2) {    //重攻
                        setAnim("Attack_heavy",2, true);
                    }
                    else if(aid && v < 0 && HeroState.State.SK15) {    //空中支援技
                        addAidAttack(1);
                    }
                    else if(aid && HeroState.State.SK14) {    //支援技
                        addAidAttack(0);
                    }
                    else if(berserk && !isBerserk && isMetCondition(mySkList.Berserk)) {   //啟動狂亂
                        setAnim("Berserk", true);
                    }
                    else if(dash && isMetCondition(mySkList.Dash)) {     //奔跑
                        setAnim("Dash", true);
                    }
                    else if(defence && defencePressed == false) {    //開啟防禦
                        setAnim("DefenceBefore", true);
                    }
                    else {
                        // Jumping has the lowest priority and is reached only when no other button
                        // acted on this frame.
                        checkJumpPress();   //檢查噴射鍵
                    }
                }
            break;
            case WeaponState.Sword:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else {
                    if(isSuperSkill()) {
                        return;
                    }
                    // The sword list matches the fist list apart from the rise-dragon branch.
                    if(fire1 && defence && isMetCondition(mySkList.ReviveBreak) ) {
                        setValue("hp", mySkList.ReviveBreak.needHp);
                        setAnim("ReviveBreak", true);   //落雷反擊
                    }
                    else if(fire2 && h == facing && HeroState.State.SK2) {    //上升降龍
                        // For the sword, the cost check sits inside the branch, so forward heavy
                        // that cannot be paid does nothing on that frame instead of falling
                        // through to Attack_heavy.
                        if(isMetCondition(mySkList.RiseDragonS)) {
                            setAnim("RiseDragonS", true);
                        }
                    }
                    else if(dash && defence && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                    
                        setAnim("GetUpRoll", true);
                    }
                    else if(fire1) {    //輕攻
                            setAnim("Attack_0",1, true);   
                    }
                    else if(fire2) {    //重攻
                        setAnim("Attack_heavy",2, true);
                    }
                    else if(aid && v < 0 && HeroState.State.SK15) {    //空中支援技
                        addAidAttack(1);
                    }
                    else if(aid && HeroState.State.SK14) {    //支援技
                        addAidAttack(0);
                    }
                    else if(berserk && !isBerserk && isMetCondition(mySkList.Berserk)) {   //啟動狂亂
                        setAnim("Berserk", true);
                    }
                    else if(dash && isMetCondition(mySkList.Dash)) {     //奔跑
                        setAnim("Dash", true);
                    }
                    else if(defence && defencePressed == false) {    //開啟防禦
                        setAnim("DefenceBefore", true);
                    }
                    else {
                        checkJumpPress();   //檢查噴射鍵
                    }
                }
            break;
            // The gun list has no rise dragon, no dash and no defence. Light and heavy start the
            // forward and upward shots, or their empty versions when canShoot is false. Berserk is
            // checked before the plain aid.
            case WeaponState.Gun:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else {
                    if(isSuperSkill()) {
                        return;
                    }
                    if(fire1 && defence && isMetCondition(mySkList.ReviveBreak) ) {
                        setValue("hp", mySkList.ReviveBreak.needHp);
                        setAnim("ReviveBreak", true);   //落雷反擊
                    }else if(dash && defence && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                        setAnim("GetUpRoll", true);
                    }
                    else if(fire1) {    //輕攻
                        // canShoot is read at press time; the Update shooting cases also read it
                        // on each repeat.
                        if(!HeroState.State.canShoot)
                        {
                            setAnim("StandForward_NON",true);
                        }
                        else
                        {
                            setAnim("StandForward",true);    //射擊動畫
                        }
                    }
                    else if(fire2) {    //重攻
                        if(!HeroState.State.canShoot)
                        {
                            setAnim("StandToUp_NON",true);
                        }
                        else
                        {
                            setAnim("StandToUp",true);    //射擊動畫
                        }
                    }
                    else if(aid && v < 0 && HeroState.State.SK15) {    //空中支援技
                        addAidAttack(1);
                    }
                    else if(berserk && !isBerserk && isMetCondition(mySkList.Berserk)) {   //啟動狂亂
                        setAnim("Berserk", true);
                    }
                    else if(aid && HeroState.State.SK14) {    //支援技
                        addAidAttack(0);
                    }
                    else {
                        checkJumpPress();   //檢查噴射鍵
                    }
                }
            break;
        }
    }

    /*      inairControl      */
    void inairControl () {
        // Airborne input, one list per weapon. Rise dragons are limited by nowRiseDragon <
        // airRiseDragonMax until Idle or Crouch resets the count. The down-strike and meteor need
        // down held and floorDis of at least 120. There is no jump here; boosts come from
        // checkJumpInAir in FixedUpdate.
        switch(ThisWeapon) {
            default:
            return;   
            case WeaponState.Fist:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else {
                    if(isSuperSkill()) {
                        return;
                    }
                    // Heavy toward facing starts the air rise dragon only if its cost can be paid;
                    // otherwise nothing happens on that frame.
                    if(fire2 && h == facing && HeroState.State.SK2 && nowRiseDragon < airRiseDragonMax) {    //上升降龍
                        if(isMetCondition(mySkList.RiseDragon)) {
                            setAnim("RiseDragon", true);   //空中上升降龍動畫
                        } 
                    }
                    else if(fire1 && v == -1 && floorDis >= 120 && HeroState.State.SK1) {  //空中下敲
                        // The down-strike is requested only when its cost can be paid. Its cost is
                        // spent later in switchState.
                        if(isMetCondition(mySkList.AirAttack_3)) {
                            setAnim("AirAttack_3", true);   //空中下敲動畫
                        }
                    }
                    else if(fire2 && v == -1 && floorDis >= 120 && HeroState.State.SK16) {  //隕石降落
                        if(isMetCondition(mySkList.MeteoroliteLand)) {
                            setAnim("Meteorolite", true);   //隕石降落動畫
                        }
                    }
                    else if(dash && defence && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                    
                        setAnim("GetUpRoll", true);
                    }
                    else if(fire1) {    //輕攻
                        setAnim("AirAttack_0",3);    //空中輕攻動畫
                    }
                    else if(fire2) {    //重攻
                        setAnim("AirAttack_heavy",4);    //空中重攻動畫
                    }
                    else if(dash && isMetCondition(mySkList.Dash)) {     //奔跑
                        setAnim("Dash", true);
                    }
                    else if(defence && defencePressed == false) {    //開啟防禦
                        // The air guard wind-up is requested without the second argument.
                        setAnim("DefenceInAirBefore");
                    }
                }
            break;
            case WeaponState.Sword:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else {
                    if(isSuperSkill()) {
                        return;
                    }
                    if(fire2 && h == facing && HeroState.State.SK2 && nowRiseDragon < airRiseDragonMax) {    //上升降龍
                        if(isMetCondition(mySkList.RiseDragonS)) {
                            setAnim("RiseDragonS", true);   //空中上升降龍動畫
                        } 
                    }
                    else if(fire1 && v == -1 && floorDis >= 120 && HeroState.State.SK1) {  //空中下敲
                        if(isMetCondition(mySkList.AirAttack_3)) {
                            setAnim("AirAttack_3", true);   //空中下敲動畫
                        }
                    }
                    else if(fire2 && v == -1 && floorDis >= 120 && HeroState.State.SK16) {  //隕石降落
                        if(isMetCondition(mySkList.MeteoroliteLand)) {
                            setAnim("Meteorolite", true);   //隕石降落動畫
                        }
                    }
                    else if(dash && defence && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                    
                        setAnim("GetUpRoll", true);
                    }
                    else if(fire1) {    //輕攻
                        setAnim("AirAttack_0",3);    //空中輕攻動畫
                    }
                    else if(fire2) {    //重攻
                        setAnim("AirAttack_heavy",4);    //空中重攻動畫
                    }
                    else if(dash && isMetCondition(mySkList.Dash)) {     //奔跑
                        setAnim("Dash", true);
                    }
                    else if(defence && defencePressed == false) {    //開啟防禦
                        setAnim("DefenceInAirBefore");
                    }
                }
            break;
            // The gun's air list has no rise dragon, dash or defence. Light and heavy become the
            // forward and downward air shots.
            case WeaponState.Gun:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else {
                    if(isSuperSkill()) {
                        return;
                    }
                    // The gun still allows the down-strike and the meteor, since neither depends
                    // on the current weapon here.
                    if(fire1 && v == -1 && floorDis >= 120 && HeroState.State.SK1) {  //空中下敲
                        if(isMetCondition(mySkList.AirAttack_3)) {
                            setAnim("AirAttack_3", true);   //空中下敲動畫
                        }
                    }
                    else if(fire2 && v == -1 && floorDis >= 120 && HeroState.State.SK16) {  //隕石降落
                        if(isMetCondition(mySkList.MeteoroliteLand)) {
                            setAnim("Meteorolite", true);   //隕石降落動畫
                        }
                    }
                    else if(dash && defence && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                    
                        setAnim("GetUpRoll", true);
                    }
                    else if(fire1) {    //輕攻
                        if(!HeroState.State.canShoot)
                        {
                            setAnim("AirForward_NON");
                        }
                        else
                        {
                            setAnim("AirForward");    //空中射擊動畫
                        }
                    }
                    else if(fire2) {    //重攻
                        if(!HeroState.State.canShoot)
                        {
                            setAnim("AirToDown_NON");
                        }
                        else
                        {
                            setAnim("AirToDown");    //空中射擊動畫
                        }
                    }
                }
            break;
        }
    }

    /*      crouchControl      */
    void crouchControl () {
        // Crouching input, one list per weapon. Light with down held becomes ChaseAttack when
        // bodyBox.canChase allows it. There is no jump and no plain dash from a crouch.
        switch(ThisWeapon) {
            default:
            return;
            case WeaponState.Fist:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else {
                    if(isSuperSkill()) {
                        return;
                    }
                    if(fire1 && defence && isMetCondition(mySkList.ReviveBreak) ) {
                        setValue("hp", mySkList.ReviveBreak.needHp);
                        setAnim("ReviveBreak", true);   //落雷反擊
                    }
                    else if(v == -1 && fire1 && bodyBox.canChase && HeroState.State.SK5) {  //腳踏攻擊
                        // The fist's chase attack also needs SK5.
                        setAnim("ChaseAttack", true);      //地面二段跳
                    }
                    else if(dash && defence && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                    
                        setAnim("GetUpRoll", true);
                    }
                    else if(fire1) {    //輕攻
                        setAnim("CrouchAtk_0",5, true);    //下蹲輕攻動畫
                    }
                    else if(fire2) {    //重攻
                        setAnim("CrouchAtk_heavy",6, true);    //下蹲重攻動畫
                    }
                    else if(aid && v < 0 && HeroState.State.SK15) {    //空中支援技
                        addAidAttack(1);
                    }
                    else if(aid && HeroState.State.SK14) {    //支援技
                        addAidAttack(0);
                    }
                    else if(berserk && !isBerserk && isMetCondition(mySkList.Berserk)) {   //啟動狂亂
                        setAnim("Berserk", true);
                    }
                    else if(defence && defencePressed == false) {    //開啟防禦
                        setAnim("DefenceBefore", true);
                    }
                }
            break;
            case WeaponState.Sword:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else {
                    if(isSuperSkill()) {
                        return;
                    }
                    if(fire1 && defence && isMetCondition(mySkList.ReviveBreak) ) {
                        setValue("hp", mySkList.ReviveBreak.needHp);
                        setAnim("ReviveBreak", true);   //落雷反擊
                    }else if(v == -1 && fire1 && bodyBox.canChase) {  //腳踏攻擊
                        // The sword's chase attack has no skill flag in its condition.
                        setAnim("ChaseAttack", true);      //地面二段跳
                    }
                    else if(dash && defence && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                    
                        setAnim("GetUpRoll", true);
                    }
                    else if(fire1) {    //輕攻
                        setAnim("CrouchAtk_0",5, true);    //下蹲輕攻動畫
                    }
                    else if(fire2) {    //重攻
                        setAnim("CrouchAtk_heavy",6, true);    //下蹲重攻動畫
                    }
                    else if(aid && v < 0 && HeroState.State.SK15) {    //空中支援技
                        addAidAttack(1);
                    }
                    else if(aid && HeroState.State.SK14) {    //支援技
                        addAidAttack(0);
                    }
                    else if(berserk && !isBerserk && isMetCondition(mySkList.Berserk)) {   //啟動狂亂
                        setAnim("Berserk", true);
                    }
                    else if(defence && defencePressed == false) {    //開啟防禦
                        setAnim("DefenceBefore", true);
                    }
                }
            break;
            // Crouching gun shots work like the standing ones, with crouch versions and the same
            // empty-gun fallback.
            case WeaponState.Gun:
                if(gunBtn)
                {
                    switchGun();    //切換射擊武器
                }
                else if(swordBtn)
                {
                    switchSword();    //切換劍武器
                }
                else {
                    if(isSuperSkill()) {
                        return;
                    }
                    if(fire1 && defence && isMetCondition(mySkList.ReviveBreak) ) {
                        setValue("hp", mySkList.ReviveBreak.needHp);
                        setAnim("ReviveBreak", true);   //落雷反擊
                    }else if(dash && defence && isMetCondition(mySkList.GetUpRoll) ){   //踏衝防禦跳起
                    
                        setAnim("GetUpRoll", true);
                    }
                    else if(fire1) {    //輕攻
                        if(!HeroState.State.canShoot)
                        {
                            setAnim("CrouchForward_NON",true);
                        }
                        else
                        {
                            setAnim("CrouchForward",true);    //射擊動畫
                        }
                    }
                    else if(fire2) {    //重攻
                        if(!HeroState.State.canShoot)
                        {
                            setAnim("CrouchToUp_NON",true);
                        }
                        else
                        {
                            setAnim("CrouchToUp",true);    //射擊動畫
                        }   
                    }
                    else if(aid && v < 0 && HeroState.State.SK15) {    //空中支援技
                        addAidAttack(1);
                    }
                    else if(berserk && !isBerserk && isMetCondition(mySkList.Berserk)) {   //啟動狂亂
                        setAnim("Berserk", true);
                    }
                    else if(aid && HeroState.State.SK14) {    //支援技
                        addAidAttack(0);
                    }
                }
            break;
        }
    }

    /*      anyControl      */
    void anyControl () {
        // 啟動怒氣判定 在地面且無班技派動作觸發
        if(berserk && !isBerserk && isMetCondition(mySkList.Berserk) && !inAir && !isDead) {
            // Berserk from anyControl needs the ground and a living hero, and it ends the call so
            // no super skill starts on the same frame.
            setAnim("Berserk", true);    //啟動狂亂
            return;
        }
        // All three weapon cases call isSuperSkill and ignore its result; any other weapon value
        // returns without checking.
        switch(ThisWeapon) {
            default:
            return;
            case WeaponState.Fist:
                isSuperSkill();    //特技技檢查
            return;
            case WeaponState.Sword:
                isSuperSkill();    //特技技檢查
            return;
            case WeaponState.Gun:
                isSuperSkill();    //特技技檢查
            return;
        }
    }

    /* ** 特技派檢查區 ** */
    bool isSuperSkill() {
        // 超降龍
        if(fire2 && fire1 && HeroState.State.SK10 && riseDragonLevel < 2 && v > 0 
                && !stName("BlastStraightPunchSuper")  && !stName("RiseDragonSuper") && !stName("Doom")) {
            // The up-chord (light + heavy + up, SK10, level below 2) starts RiseDragonSuper. If
            // its cost cannot be paid, false is returned without trying the other chords. The
            // stName guards stop a super from starting while one of the three supers is already
            // playing.
            if(!isMetCondition(mySkList.RiseDragonSuper)) {
                return false;
            }
            // Level 2 blocks a second super rise dragon until Idle or Crouch resets the level.
            // Because it is above 0, the ordinary RiseDragon case would also chain into
            // RiseDragonCon.
            riseDragonLevel = 2;
            setAnim("RiseDragonSuper", true);    //空中上升降龍動畫
            return true;
        }
        // 超飛行拳
        else if(fire2 && fire1 && !inAir && HeroState.State.SK11 && v < 0 
                && !stName("BlastStraightPunchSuper") && !stName("RiseDragonSuper") && !stName("Doom")) {
            // The down-chord (light + heavy + down, on the ground, SK11) starts
            // BlastStraightPunchSuper, with the same early return when the cost is too high.
            if(!isMetCondition(mySkList.BlastStraightPunchSuper)) {
                return false;
            }
            setAnim("BlastStraightPunchSuper", true);    //超連續拳動畫
            return true;
        }
        // Doom
        else if(berserk && isBerserk && HeroState.State.SK17 && pow >= 1
                && !stName("BlastStraightPunchSuper")  && !stName("RiseDragonSuper") && !stName("Doom")) {    //啟動狂亂Doom
            // Doom needs the berserk key while berserk is already active, SK17, and at least one
            // pow.
            if(!isMetCondition(mySkList.Doom)) {
                return false;
            }
            setAnim("Doom", true);
            return true;
        }

        // false means no super started, and callers go on to their normal input lists.
        return false;
    }
    
}
