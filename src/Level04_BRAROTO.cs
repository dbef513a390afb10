/*
 * Drives one stage from start to results. Start sets the play areas and starts the createWave
 * coroutine at wave 0. Each run of createWave spawns that wave's enemies for the chosen
 * difficulty, waits for the enemy list to empty and for the player to pass a trigger x, then
 * starts the next wave. Wave 3 spawns nothing and hands over to a cutscene chain (showStory,
 * storyLine, addDialoge), which ends in skipStory whether it is played through or skipped by
 * holding the skip button. skipStory restores play, creates the boss bar and starts the boss wave,
 * whose run of createWave builds the stage-clear report and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Waves 0 to 4 each index the area array set in Start. enemyWave is shared between createWave,
/// which advances it, and skipStory, which forces it to 4.
/// </summary>
public class Level04_BRAROTO : LevelBase {

    //当前关卡结局场景序号
    private int nextLV=5;

    /// <summary>
    /// Handle of the running storyLine coroutine, kept so showStory can stop one step before
    /// starting the next.
    /// </summary>
    Coroutine storyRoutine;
    //剧情阶段
    int storyStep = 0;

    //剧情元件
    [Header("剧情相关元件")]
    public Transform camFllow;
    //剧情ui（血条）
    public CanvasGroup heroUI;
    //剧情遮罩
    public GameObject storyCover;
    //跳过按钮
    public ButtonBase skip;
    /// <summary>
    /// Cached in Awake so that OnEnable and OnDisable add and remove the listener on the same
    /// Button.
    /// </summary>
    private Button skipBtn;

    /// <summary>
    /// Turned off while the cutscene runs and turned back on in skipStory.
    /// </summary>
    public GameObject stuff;

    /// <summary>
    /// Overwritten in storyLine step 1 with the Enemy_07 spawned for the cutscene; skipStory
    /// destroys that instance before the boss wave spawns its own.
    /// </summary>
    public E_FatBob fatBob;

    //BOss血条
    GameObject BossHpbar;

    /// <summary>
    /// Unity runs Awake before OnEnable, so skipBtn is already set when the listener is added.
    /// </summary>
    private void Awake()
    {
        //剧情相关按钮初始化
        skipBtn = skip.GetComponent<Button>();
    }
    /// <summary>
    /// Adding here and removing in OnDisable keeps at most one skipStory listener on the button
    /// however often the object is toggled.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        //剧情相关按钮绑定事件
        skipBtn.onClick.AddListener(skipStory);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        //剧情相关按钮解绑事件
        skipBtn.onClick.RemoveListener(skipStory);
    }
    /// <summary>
    /// 跳过剧情
    /// </summary>
    void skipStory()
    {
        // The guard makes skipStory run once. Both the held skip button in OnGUI and the last
        // story step call it, and a second run would start a second boss wave and a second boss
        // bar.
        if (isSkiped) return;
        isSkiped = true;
        // Stops every coroutine on this object, including storyRoutine and the wave-3 run of
        // createWave that waits at trigger x 1000, so neither resumes after the skip.
        StopAllCoroutines();
        //遮蔽遮罩，跳转剧情
        GameManager.Instance.StartMask(
            () =>//黑幕刚开始时
            {
                // Clears h and v and unlocks control, so the fight starts from a still player with
                // input back.
                player.h = player.v = 0;
                GameManager.Instance.isControlLock = false;
                GameManager.Instance.closeAllPanel();
                pauseMenu.SetActive(true);

                // Undoes the set-up from storyLine step 0: the hero UI is visible again, stuff is
                // on, the cover is off and the camera follows the player.
                heroUI.alpha = 1;
                stuff.SetActive(true);
                storyCover.SetActive(false);
                cameraMove.follow = player.transform;
                player.setAnim("Idle");
                // x 18 lies inside the boss-wave area (5 to 28) set as the last entry of area.
                player.transform.position = new Vector2(18, -3);

                // Removes the scripted cutscene Enemy_07 and any open dialogue bubble, whether the
                // story was skipped midway or finished.
                if (fatBob != null)　Destroy(fatBob.gameObject);
                if (dialoge != null)　Destroy(dialoge.gameObject);

                AudioManager.Instance.StopBGM();
                AudioManager.Instance.PlayBGM("bgm_normalBoss", true);
                // The bar is created and named BossHpbar before createWave(4) starts, because that
                // wave looks it up by this name with GameObject.Find to link it to the boss.
                BossHpbar = Instantiate(EffectManager.Instance.BossHpbar, GameObject.FindWithTag("AnyCanvas").transform);
                BossHpbar.name = "BossHpbar";

                // Jumps the wave counter straight to the boss wave, since the wave-3 run that
                // would have advanced it was stopped above.
                enemyWave = 4;

                StartCoroutine(createWave(enemyWave));
            }, null, 0.5f);
    }

    protected override void Start()
    {
        base.Start();
        //设置默认活动范围
        defaultArea = new Vector2(-8.9f, 42f);
        //设置关卡区域。分别是－战斗开始前游戏物体位置－，敌人出现前安全区位置－，－敌人出现前字符界限位置－－BOSS－
        area = new Vector2[] {
            new Vector2(-8.9f, 28f),
            new Vector2(-8.9f, 28f),
            new Vector2(-8.9f, 28f),
            new Vector2(5f, 28f),
            new Vector2(5f, 28f) };

        //设置初始属性
        enemyWave = 0;
        // area has five entries, so enemyMaxWave is 5 and waves 0 to 4 run. area[0] is applied at
        // start, and area[n] is applied once wave n-1 is cleared.
        enemyMaxWave = area.Length;
        isWatchClear = true;
        // Music and the StopEA channel are both stopped before the stage theme starts.
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_01");

        GameManager.Instance.closeAllPanel();
        pauseMenu.SetActive(true);
        //设置角色活动范围
        setMoveArea(enemyWave);
        //出现敌人
        StartCoroutine(createWave(enemyWave));

        // The stage timer is taken right after this call, so the clear time counts from here and
        // includes the cutscene. The item box count taken next becomes the divisor for the destroy
        // rate in the results.
        showStageTxt();

        //计时关卡开始计时
        _stageTimer = Time.time;
        //获取箱子出现数量
        _totalItems = GameManager.ItemBox.Count;
    }
    /// <summary>
    /// Unity can call OnGUI several times a frame, once per GUI event, so the fill speed follows
    /// the number of calls rather than time. At 0.005 per call, a held key needs 200 calls to reach
    /// 1.
    /// </summary>
    protected virtual void OnGUI()
    {
        // Without a fill image there is nothing to track.
        if (skip.keepBtn == null) return;
    
        if (isSkiped) return;
    
        //按钮读秒完成后退出
        if (skip.keepBtn.fillAmount >= 1) return;
        //重置读秒
        if (skip.keyPress)
        {
            skip.keepBtn.fillAmount += 0.005f;
        }
        else
        {
            // Releasing the key resets the fill to zero, so the hold must be unbroken.
            skip.keepBtn.fillAmount = 0;
        }
    
        //完成读秒后，重置并完成关卡
        if (skip.keepBtn.fillAmount >= 1)
        {
            // Clamped to exactly 1, so the early return above keeps the bar full on later calls.
            skip.keepBtn.fillAmount = 1;
            skipStory();
        }
    }

    /// <summary>
    /// Each run spawns its wave and then waits twice: first until the enemy list is empty, then
    /// until the player x is at or past triggerPoint. After that it either chains the next wave as
    /// a new coroutine and ends, or, once past the last wave, goes on to build the results.
    /// Example: wave 1 on Easy spawns four enemies; once they are dead, area[2] is set, and wave 2
    /// starts when the player reaches x 14.
    /// </summary>
    IEnumerator createWave(int _wave)
    {
        // The player x at which the next wave starts. The 0 here is only kept when _wave falls
        // outside 0 to 4.
        float triggerPoint=0;

        switch (_wave)
        {
            // Wave 0 spawns nothing. If the enemy list is empty, the first wait passes at once,
            // and wave 1 starts when the player reaches x -3.
            case 0:
                triggerPoint = -3;
                break;
            case 1:

                ///////////////////////////创建敌人
                triggerPoint = 14;

                // Easy and Normal spawn the same four enemies. Hard and Expert swap in Enemy_06
                // and Enemy_04, and Expert adds a fifth.
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        {
                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(-10, -2), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(10.6f, 2), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_01, new Vector2(5.7f+5, 0.7f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(9.7f+8, -2), Quaternion.identity);
                        }
                        break;
                    case gameMode.Normal:
                        {
                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(-10, -2), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(10.6f, 2), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_01, new Vector2(5.7f + 5, 0.7f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(9.7f + 8, -2), Quaternion.identity);
                        }
                        break;
                    case gameMode.Hard:
                        {
                            Instantiate(EffectManager.Instance.Enemy_06, new Vector2(-10, -2), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(-10, -2), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(10.6f, 2), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_01, new Vector2(5.7f + 5, 0.7f), Quaternion.identity);
                        }
                        break;
                    case gameMode.Expert:
                        {
                            Instantiate(EffectManager.Instance.Enemy_06, new Vector2(-10, -2), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-11, -2), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(10.6f, 2), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(5 + 6.7f, 0.7f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_01, new Vector2(5.7f + 5, 0.7f), Quaternion.identity);
                        }
                        break;

                }

                ///////////////////////////

                break;


            case 2:

                ///////////////////////////创建敌人
                triggerPoint = 16;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        {
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-2, -0.8f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_01, new Vector2(-1, -0.8f), Quaternion.identity);

                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(21, -0.8f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(22, -0.8f), Quaternion.identity);
                        }
                        break;
                    case gameMode.Normal:
                        {
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-2, -0.8f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_01, new Vector2(-1, -0.8f), Quaternion.identity);

                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(21, -0.8f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(22, -0.8f), Quaternion.identity);
                        }
                        break;
                    case gameMode.Hard:
                        {
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-2, -0.8f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-1, -0.8f), Quaternion.identity);

                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(21, -0.8f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(22, -0.8f), Quaternion.identity);
                        }
                        break;
                    case gameMode.Expert:
                        {
                            Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-2.5f, -0.8f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-2, -0.8f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-1, -0.8f), Quaternion.identity);

                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(21, -0.8f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(22, -0.8f), Quaternion.identity);
                        }
                        break;

                }
                ///////////////////////////
                break;
            // Wave 3 starts the cutscene instead of spawning enemies. Its trigger of 1000 is past
            // the right bound of every area set in Start (at most 42), so this run sits in the
            // trigger loop until skipStory stops it.
            case 3:
                triggerPoint = 1000;
                showStory(storyStep);
                break;
            // Boss wave. A trigger of 0 is already behind a player placed at x 18 by skipStory, so
            // once the wave is cleared the run goes straight on to the results.
            case 4:

                ///////////////////////////创建敌人
                triggerPoint = 0;
                // Stays null for a mode outside the four cases, which then skips both the bar link
                // and the reinforcement timer.
                GameObject boss = null;



                ///////////////////////////创建敌人 
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        {
                            boss = Instantiate(EffectManager.Instance.Enemy_07, new Vector2(25, -3), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(28, 0), Quaternion.identity);

                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(5, -3), Quaternion.identity);
                        }
                        break;
                    case gameMode.Normal:
                        {
                            boss = Instantiate(EffectManager.Instance.Enemy_07, new Vector2(25, -3), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(28, 0), Quaternion.identity);

                            Instantiate(EffectManager.Instance.Enemy_01, new Vector2(6, -3), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(5, -3), Quaternion.identity);
                        }
                        break;
                    case gameMode.Hard:
                        {
                            boss = Instantiate(EffectManager.Instance.Enemy_07, new Vector2(25, -3), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(28, 0), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(28, 0), Quaternion.identity);

                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(6, -3), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_01, new Vector2(6, -3), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(5, -3), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(4, -3), Quaternion.identity);
                        }
                        break;
                    case gameMode.Expert:
                        {
                            boss = Instantiate(EffectManager.Instance.Enemy_07, new Vector2(25, -3), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_05, new Vector2(28, 0), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(27.5f, 0), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_03, new Vector2(27, 0), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(27, 0), Quaternion.identity);

                            Instantiate(EffectManager.Instance.Enemy_01, new Vector2(6, -3), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_02, new Vector2(6, -3), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_06, new Vector2(5, -3), Quaternion.identity);
                        }
                        break;

                }
                ///////////////////////////

                ///////////////////////////召唤召唤
                if (boss != null)
                {
                    // Links the boss to the bar created by skipStory; GameObject.Find only returns
                    // an active object with that exact name.
                    boss.GetComponent<CharacterBase>().hpbarObj = GameObject.Find("BossHpbar");
                    // Calls SpawnEnemy by name at once and then every 15 seconds; SpawnEnemy
                    // cancels the repeat once no enemies are left.
                    InvokeRepeating("SpawnEnemy", 0, 15);
                }
                ///////////////////////////

                break;
            default:
                break;
        }

        // Waits until every enemy is gone, including reinforcements added by SpawnEnemy.
        while (GameManager.EnemyBox.Count > 0)
        {
            yield return null;
        }
        // Advanced before the trigger wait, so the new area is already in force while the player
        // walks to the trigger.
        enemyWave++;
        //最后阶段，没有区域要设置了
        if (enemyWave < enemyMaxWave)
        {
            //设置角色活动范围
            setMoveArea(enemyWave);
        }

        

        // After the boss wave, enemyWave is 5, equal to enemyMaxWave, so no area is set above and
        // the check below falls through to the results.
        while (player.transform.position.x < triggerPoint)
        {
            yield return null;
        }

        //最后阶段，没有下一波怪出现了
        if (enemyWave < enemyMaxWave)
        {
            // The next wave gets its own new coroutine and this run ends, rather than looping.
            StartCoroutine(createWave(enemyWave));
            yield break;
        }

        // The results wait for the capture list to empty, then one second, then for the player to
        // be out of the air and out of FallDown, so SetPose plays on a grounded player.
        while (GameManager.CaptureBox.Count > 0)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1);

        while (player.inAir)
        {
            yield return null;
        }
        while (player.ThisAction == Action.FallDown)
        {
            yield return null;
        }

        //!!!!!!!!!!!!退出游戏场景！
        if (BossHpbar != null)
        {

            // The boss bar is taken down through its BarSet before the results panel opens.
            BarSet hpbar = BossHpbar.GetComponent<BarSet>();
            if (BossHpbar != null)
            {
                //血量部分
                hpbar.removeThis();
            }
            else
            {
                //如果出什么意外，直接删除
                Destroy(BossHpbar);
            }
        }

        pauseMenu.SetActive(false);
        AudioManager.Instance.PlayBGM("bgm_stageClear",false);
        player.setAnim("SetPose");
        GameObject gsc = Instantiate(EffectManager.Instance.StageClear, topCanvas);
        // Moves the panel to the sibling slot of the Upgrade child of the TopCanvas-tagged object.
        // Under a shared parent, this puts it just before Upgrade, so Upgrade draws over it.
        gsc.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
        StageClear sc = gsc.GetComponent<StageClear>();

        sc.nowStageNum = _stageNumber;
        // nextLV (5) tells the results panel which stage follows.
        sc.nextStageNum = nextLV;

        //剩余生命
        _leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
        // Health left as a fraction, formatted with P0: 45 of 60 hp is 0.75 and shows as a whole
        // percent such as 75 %.
        sc._leftLife = $"{_leftHP:P0}";
        //完成时间
        _clearTime = Time.time - _stageTimer;
        // Seconds since Start, turned into display text by timeExchange.
        sc._clearTime = GameManager.Instance.timeExchange(_clearTime);
        //完成时得分
        _score = HeroState.State.score - HeroState.State.lastScore;
        // Shows only this stage's gain: with score 5200 and lastScore 4000, the panel shows 1200.
        // lastScore is raised to score further down, so the next stage counts from there.
        sc._score = _score.ToString();
        //使用道具时间
        sc._useItem = _useItemTime.ToString();
        //箱子摧毁率
        _destroyItemPer = (float)_destroyItems / (float)_totalItems;
        // Float division, so a zero box count throws no exception. 6 destroyed out of 8 shows as
        // 6(75 %).
        sc._destroyItem = $"{_destroyItems}({_destroyItemPer:P0})";
        //受伤时间
        sc._hurtTime = _hurtTime.ToString();
        //死亡时间
        sc._dieTime = _dieTime;
        //连击数
        sc._maxCombo=_totalCombo.ToString();
        sc._comboLv = comboLv;
        //防反成功
        sc._PDefence = _PDefenceTime.ToString();

        //难度系数 ？！！！
        string evaluate = "";
        // Each difficulty passes its own number to reportScore (120 for Easy and Normal, 150 for
        // Hard, 160 for Expert). The grade is shown on the panel and written into that
        // difficulty's report for this stage.
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                evaluate = reportScore(120, sc);
                sc._evaluate = evaluate;
                //难度提升才修改登记
                GameManager.Instance.writeEvlauate(evaluate, HeroState.State.easyReport,_stageNumber);
                break;
            case gameMode.Normal:
                evaluate = reportScore(120, sc);
                sc._evaluate = evaluate;
                GameManager.Instance.writeEvlauate(evaluate, HeroState.State.normalReport, _stageNumber);
                break;
            case gameMode.Hard:
                evaluate = reportScore(150, sc);
                sc._evaluate = evaluate;
                GameManager.Instance.writeEvlauate(evaluate, HeroState.State.hardReport, _stageNumber);
                break;
            case gameMode.Expert:
                evaluate = reportScore(160, sc);
                sc._evaluate = evaluate;
                GameManager.Instance.writeEvlauate(evaluate, HeroState.State.expertReport, _stageNumber);
                break;
            default:
                // Any other mode gets a fixed C, and nothing is written to a report.
                sc._evaluate = "C";
                Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                break;
        }

        //额外计算分数
        HeroState.State.lastScore = HeroState.State.score;

        //解锁CG
        int cgNum = 3;
        // CG 3 unlocks only when it is not yet unlocked and this stage's combo total is at least
        // 20.
        if (!HeroState.State.illustrate[cgNum])
        {
            if (_totalCombo >= 20) HeroState.State.unlockCG(cgNum, false);
        }

        //解锁成就
        checkPassLevelAchive();


        // Saves only when dataSlot is not the empty string.
        if (HeroState.State.dataSlot != "")
        {
            GameManager.Instance.saveGameData();
        }

    }

    //整场战斗进行过程中都会进行的步骤
    void SpawnEnemy()
    {
        // Reinforcements come only when the boss is the sole enemy left. Each call adds one to
        // three enemies by difficulty, so at most one batch arrives every 15 seconds.
        if (GameManager.EnemyBox.Count == 1 && GameManager.EnemyBox[0].ThisEnemyType == enemyType.BOSS)
        {
            Debug.Log("<color=blue>就剩下了BOSS!</color>");

            switch (GameManager.Instance.selectGameMode)
            {
                case gameMode.Easy:
                    {
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(5, -3), Quaternion.identity);
                    }
                    break;
                case gameMode.Normal:
                    {
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(6, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(5, -3), Quaternion.identity);
                    }
                    break;
                case gameMode.Hard:
                    {
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(6, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(5, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(4, -3), Quaternion.identity);
                    }
                    break;
                case gameMode.Expert:
                    {
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(6, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(6, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(5, -3), Quaternion.identity);
                    }
                    break;
            }

            
            
        }
        else if (GameManager.EnemyBox.Count <= 0)
        {
            // CancelInvoke with no argument cancels every pending Invoke on this object, which
            // here is the SpawnEnemy repeat.
            CancelInvoke();
        }
    }

    /// <summary>
    /// 故事线：开始关卡对话
    /// </summary>
    /// <param name="n"></param>
    void showStory(int n)
    {
        // Only one story step runs at a time; starting a new step stops the one before.
        // After a skip none runs, though the opening mask's end callback still calls here.
        if (isSkiped) return;
        if (storyRoutine != null)
        {
            StopCoroutine(storyRoutine);
        }
        storyRoutine = StartCoroutine(storyLine(n));
    }
    /// <summary>
    /// 剧情对话
    /// </summary>
    /// <returns></returns>
    IEnumerator storyLine(int step)
    {
        // Each step arms the next one. Step 0 does so through the mask's end callback, and steps 1
        // to 4 through the click action of the bubble they open. Step 5 calls skipStory, so
        // playing through and skipping end the same way.
        switch (step)
        {
            case 0:
                // At the start of the blackout, control is locked, play UI and stuff are hidden,
                // the cover is shown, the camera moves to camFllow and the player is put at (6,
                // -3). At its end, the start music plays and step 1 begins.
                GameManager.Instance.StartMask(

                    () =>//黑幕刚开始时
                    {
                        player.h = player.v = 0;

                        //锁定角色动作
                        GameManager.Instance.isControlLock = true;

                        GameManager.Instance.closeAllPanel();
                        pauseMenu.SetActive(false);

                        heroUI.alpha = 0;
                        stuff.SetActive(false);
                        storyCover.SetActive(true);
                        cameraMove.follow = camFllow;
                        player.setAnim("Idle");
                        player.transform.position = new Vector2(6, -3);


                    },
                    () =>　　//黑幕结束时
                    {
                        AudioManager.Instance.StopBGM();
                        AudioManager.Instance.PlayBGM("bgm_start");

                        storyStep = 1;
                        showStory(storyStep);
                    }, 0.5f);
                break;
            case 1:
                //P1
                player.h = 1;
                // The walk stops one unit short of the camera target: with camFllow at x 12, the
                // player halts and is snapped to x 11.
                float targetX = camFllow.position.x-1;
                while (player.transform.position.x < targetX)
                {
                    // The x velocity is set to 5 every frame, and the current vertical velocity is
                    // kept.
                    player.MyRB.velocity = new Vector2(5, player.MyRB.velocity.y);
                    yield return null;
                }
                player.h = player.v = 0;
                player.setAnim("Idle");
                player.transform.position = new Vector2(targetX, player.transform.position.y);
                // The cutscene Enemy_07 spawns at (28, 1) with noAI set. rollSpeed, rollTime and,
                // after 0.2 seconds, the GetUpRoll animation start its roll toward the player.
                fatBob = Instantiate(EffectManager.Instance.Enemy_07, new Vector2(28, 1), Quaternion.identity).GetComponent<E_FatBob>();
                fatBob.noAI = true;
                fatBob.rollSpeed = 25;
                fatBob.rollTime = Vector2.one;
                yield return new WaitForSeconds(0.2f);
                fatBob.setAnim("GetUpRoll");

                // The impact happens once the two are within 1 unit in x. The bob is sent up and
                // right, the camera shakes, hit sounds and an effect play, and the player is
                // knocked back at x velocity -10.
                while (Mathf.Abs(fatBob.transform.position.x - player.transform.position.x)>1)
                {
                    yield return null;
                }
                fatBob.MyRB.velocity = new Vector2(5, 5);
                GameManager.Instance.shakeCamera(10, 3, 0.005f);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.hit_5);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.hero_damage1);
                Instantiate(EffectManager.Instance.HitEff_1, player.transform.position, Quaternion.identity);
                player.setAnim("BreakDefence");
                player.MyRB.velocity = new Vector2(-10, 0);

                // Waits for the bob to reach its Hurt1 state before posing it and opening the
                // first bubble.
                while (!fatBob.stName("Hurt1"))
                {
                    yield return null;
                }
                fatBob.setAnim("SetPose");

                // Passes the bob's x and 110 as vx and vy, so addDialoge uses them as the end
                // position instead of its default.
                Dialoge d1 = addDialoge(lang.DL4_01, "fatBob", fatBob.transform.position.x, 110);
                d1.clickAct = () => { showStory(2); };
                break;
            case 2:
                Dialoge d2 = addDialoge(lang.DL4_02, "fatBob", fatBob.transform.position.x, 110);
                d2.clickAct = () => { showStory(3); };
                break;
            case 3:
                Dialoge d3 = addDialoge(lang.DL4_03, "fatBob", fatBob.transform.position.x, 110);
                d3.clickAct = () => { showStory(4); };
                break;
            case 4:
                Dialoge go4 = addDialoge(lang.DL4_04, "will");
                go4.clickAct = () => { showStory(5); };
                break;
            case 5:
                // Closes the last bubble before skipStory runs the shared ending.
                if (dialoge != null) Destroy(dialoge.gameObject);
                skipStory();
                break;
        }
        
    }
    /// <summary>
    /// 角色讲话
    /// </summary>
    /// <param name="msg"></param>
    Dialoge addDialoge(string msg, string who = "", float vx = 10000, float vy = 10000)
    {
        // Only one bubble exists at a time. The dialoge field is replaced on each call and
        // returned, so the caller can set clickAct on it.
        if (dialoge != null) Destroy(dialoge.gameObject);
        switch (who)
        {
            case "fatBob":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                Vector2 tarPos = GameManager.w2sPos(fatBob.transform.position);
                dialoge.startPos = tarPos;
                // 10000 marks a position that was not given, and both values must differ from it
                // to be used. Otherwise the end moves 120 left of the prefab's end x at height
                // 100: a prefab end x of 300 gives (180, 100).
                if (vx != 10000 && vy != 10000)
                    dialoge.endPos = new Vector2(vx, vy);
                else
                    dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 100);
                dialoge.showText(msg, lang.DL_name_bob, who, "right");
                break;
            // Ignores vx and vy. The bubble starts at the player's screen position and always ends
            // 120 left of the prefab's end x at height 80, shown on the left side.
            case "will":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                Vector2 tarPos2 = GameManager.w2sPos(player.transform.position);
                dialoge.startPos = tarPos2;
                dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 80);
                dialoge.showText(msg, lang.DL_name_will, who, "left");
                break;
            default:
                // With no speaker, only the text is set, and the start and end positions stay as
                // the prefab has them.
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.showText(msg);
                break;
        }


        return dialoge;
    }

}
