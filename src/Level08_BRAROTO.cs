/*
 * Runs stage 8 as a chain of enemy waves, a scripted cutscene and a boss fight, then builds the
 * stage-clear report. Start sets one movement area per wave and launches createWave(0); each
 * createWave call spawns that wave for the selected difficulty, waits for the enemies to die and
 * the player to pass a trigger x, then starts the next wave. Wave 7 starts the cutscene through
 * showStory/storyLine, and either finishing the dialogue or holding the skip button ends in
 * skipStory. skipStory stops every coroutine, restores control, creates the boss health bar and
 * jumps straight to wave 8. When the last wave is cleared, the same coroutine fills in and saves
 * the StageClear results.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Builds on LevelBase, which provides the fields used here without being declared (player,
/// pauseMenu, cameraMove, dialoge, isSkiped, enemyWave, the stat counters).
/// </summary>
public class Level08_BRAROTO : LevelBase {
    /// <summary>
    /// Handle of the running storyLine coroutine, kept so showStory can stop a previous step before
    /// it starts the next.
    /// </summary>
    Coroutine storyRoutine = null;
    /// <summary>
    /// Cutscene step that wave 7 opens with; it stays 0 until step 0's mask callback sets it to 1.
    /// </summary>
    int storyStep = 0;

    /// <summary>
    /// Boss health bar created in skipStory and removed when the stage is cleared.
    /// </summary>
    GameObject BossHpbar;

    //剧情相关元件
    [Header("剧情相关元件")]
    public Transform camFllow;
    /// <summary>
    /// Alpha set to 0 during the cutscene and back to 1 in skipStory.
    /// </summary>
    public CanvasGroup heroUI;
    public GameObject storyCover;
    /// <summary>
    /// Hold-to-skip control; OnGUI reads its keyPress and keepBtn fill to trigger skipStory.
    /// </summary>
    public ButtonBase skip;
    Button skipBtn;
    public GameObject stuff;
    /// <summary>
    /// Set in story step 1 to the cutscene copy of the boss; skipStory destroys it so wave 8 spawns
    /// its own boss.
    /// </summary>
    public E_Cyborg cyborg;

    //重置后续关卡
    int nextLV = 9;


    /// <summary>
    /// Caches the Button here because Unity runs Awake before OnEnable, so skipBtn is set by the
    /// time the listener is added.
    /// </summary>
    void Awake()
    {
        //剧情界面保护
        skipBtn = skip.GetComponent<Button>();
    }

    /// <summary>
    /// Adding the listener here and removing it in OnDisable keeps exactly one skipStory handler,
    /// even when the object is disabled and enabled again.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        //剧情界面保护
        skipBtn.onClick.AddListener(skipStory);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        //剧情界面保护
        skipBtn.onClick.RemoveListener(skipStory);
    }

    /// <summary>
    /// Shared end of the cutscene, reached from the skip button, the hold gauge in OnGUI and story
    /// step 4. The isSkiped flag makes every call after the first do nothing.
    /// </summary>
    void skipStory()
    {
        if (isSkiped)
        {
            return;
        }
        isSkiped = true;

        // Stops the wave-7 createWave coroutine, which is held at its trigger of x 1000, and any
        // story step, so only the wave-8 coroutine started below keeps running.
        StopAllCoroutines();

        GameManager.Instance.StartMask
            (
                () => {
                    // Undoes everything story step 0 changed: it unlocks input, shows the pause
                    // menu, HUD and items, hides the cover and gives the camera back to the
                    // player.
                    player.h = player.v = 0;
                    GameManager.Instance.isControlLock = false;
                    GameManager.Instance.closeAllPanel();
                    pauseMenu.SetActive(true);
                    heroUI.alpha = 1;
                    stuff.SetActive(true);
                    storyCover.SetActive(false);
                    cameraMove.follow = player.transform;
                    player.setAnim("Idle", true);
                    // Puts the player at the same spot story step 0 uses, so skipping and watching
                    // the cutscene leave the fight in the same state.
                    player.transform.position = new Vector2(62, -4);

                    if (cyborg != null)
                    {
                        Destroy(cyborg.gameObject);
                    }
                    if (dialoge != null)
                        Destroy(dialoge.gameObject);

                    AudioManager.Instance.StopBGM();
                    AudioManager.Instance.PlayBGM("bgm_normalBoss", true);
                    // The bar must exist and be named "BossHpbar" before createWave(8) runs,
                    // because wave 8 finds it by that name to attach it to the boss.
                    BossHpbar = Instantiate(EffectManager.Instance.BossHpbar, GameObject.FindWithTag("AnyCanvas").transform);
                    BossHpbar.name = "BossHpbar";
                    

                    // Sets the wave counter itself, because wave 7's coroutine, which would
                    // normally advance it, was just stopped.
                    enemyWave = 8;
                    StartCoroutine(createWave(enemyWave));
                }, null, 0.5f, "#000000"
            );
    }

    /// <summary>
    /// Hold-to-skip gauge. While the key is held, each OnGUI call adds 0.005, so it takes 200 calls
    /// to fill. Unity can call OnGUI several times per frame, so the rate follows GUI events rather
    /// than seconds. Releasing the key empties the gauge.
    /// </summary>
    protected virtual void OnGUI()
    {
        if (skip.keepBtn == null)
        {
            return;
        }

        if (isSkiped)
        {
            return;
        }
        // A full gauge stops any further updates, so skipStory is not requested again on later
        // calls.
        if (skip.keepBtn.fillAmount >= 1)
        {
            return;
        }
        if (skip.keyPress)
        {
            skip.keepBtn.fillAmount += 0.005f;
        }
        else
        {
            skip.keepBtn.fillAmount = 0;
        }

        if (skip.keepBtn.fillAmount >= 1)
        {
            // Clamps the gauge to exactly 1; for example, 0.995 plus 0.005 can land slightly above
            // 1.
            skip.keepBtn.fillAmount = 1;
            skipStory();
        }
    }

    /// <summary>
    /// Sets up the stage and starts the wave chain; the area array has one entry per wave index.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        defaultArea = new Vector2(-8.9f, 82.3f);
        // The entry at index n is applied by setMoveArea(n) once wave n-1 is cleared; the last
        // five entries are the same, so waves 4 to 8 share one area.
        area = new Vector2[] {
            new Vector2(-8.9f, 27.5f),
            new Vector2(-8.9f, 27.5f),
            new Vector2(15.5f, 30.5f),
            new Vector2(34.5f, 25.0f),
            new Vector2(43.7f, 29.6f),
            new Vector2(43.7f, 29.6f),
            new Vector2(43.7f, 29.6f),
            new Vector2(43.7f, 29.6f),
            new Vector2(43.7f, 29.6f),
        };
        enemyWave = 0;
        // There are 9 entries, so waves 0 to 8 run, and reaching 9 leads to the clear sequence.
        enemyMaxWave = area.Length;
        isWatchClear = true;

        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_02", true);

        GameManager.Instance.closeAllPanel();

        //剧情界面保护
        pauseMenu.SetActive(true);

        //移动区域
        setMoveArea(enemyWave);

        //初始化完毕后实例化敌人
        StartCoroutine(createWave(enemyWave));

        //显示出关卡数
        showStageTxt();

        //获取关卡内PT道具数量,
        _stageTimer = Time.time;
        _totalItems = GameManager.ItemBox.Count;
    }
    
    /// <summary>
    /// Spawns one wave and then drives the hand-off to the next. It waits until EnemyBox is empty,
    /// increments enemyWave and widens the movement area, then waits until the player's x reaches
    /// triggerPoint. After that it either starts a new coroutine for the next wave or, after the
    /// last wave, runs the clear sequence.
    /// </summary>
    IEnumerator createWave(int _wave) {
        float triggerPoint = 0;
        switch (_wave)
        {
            case 0:
                // Wave 0 spawns nothing, so its first loop passes at once whenever EnemyBox is
                // empty, and the player only has to reach x -4.
                triggerPoint = -4;
                break;
            case 1:
                #region Wave_1
                triggerPoint = 25;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(-10, -4), Quaternion.identity);//右到左
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(10, -4), Quaternion.identity);//左到右
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(11, -4), Quaternion.identity);//远程
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-10, -4), Quaternion.identity);//右到左刺客
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(10, -4), Quaternion.identity);//闪避发射体
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(10, -4), Quaternion.identity);//弹墙
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(11, -4), Quaternion.identity);//远程
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-10, -4), Quaternion.identity);//右到左
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(10, -4), Quaternion.identity);//闪避
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(10, -4), Quaternion.identity);//弹墙
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(11, -4), Quaternion.identity);//远程
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(11, -4), Quaternion.identity);//决斗
                        break;
                }
                break;
            #endregion
            case 2:
                #region Wave_2 打人机
                triggerPoint = 48;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        CreateEnemy10(new Vector2(14, -1));
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(36, -3), Quaternion.identity); //右到左
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(37, -3), Quaternion.identity); //闪避
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(37, -3), Quaternion.identity); //远程
                        break;
                    case gameMode.Hard:
                        CreateEnemy10(new Vector2(14, -1));
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(36, -3), Quaternion.identity); //弹
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(37, -3), Quaternion.identity); //蓄力
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(37, -3), Quaternion.identity); //远程
                        break;
                    case gameMode.Expert:
                        CreateEnemy10(new Vector2(14, -1));
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(14, -1), Quaternion.identity);//决斗
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(36, -3), Quaternion.identity); //弹墙
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(37, -3), Quaternion.identity); //加速
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(37, -3), Quaternion.identity); //远程
                        break;
                }
                break;
            #endregion
            case 3:
                #region Wave_3 加速
                triggerPoint = 54;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        CreateEnemy10(new Vector2(36, -3));
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(36, -3), Quaternion.identity);     //弹墙
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(36, 3), Quaternion.identity);      //加速
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(36, 3), Quaternion.identity);      //飞
                        break;
                    case gameMode.Hard:
                        CreateEnemy10(new Vector2(36, -3));
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(36, -3), Quaternion.identity);     //弹墙
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(36, 3), Quaternion.identity);      //刺客
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(36, 3), Quaternion.identity);      //飞
                        break;
                    case gameMode.Expert:
                        CreateEnemy10(new Vector2(36, -3));
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(36, -3), Quaternion.identity);     //决斗
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(36, -3), Quaternion.identity);     //弹墙
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(36, 3), Quaternion.identity);      //刺客
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(36, 3), Quaternion.identity);      //飞
                        break;
                }
                break;
            #endregion
            case 4:
                #region Wave_4 蓄力
                triggerPoint = 66;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(64.5f, -2), Quaternion.identity);  //弹墙
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(64.5f, -2), Quaternion.identity);  //右到左
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(64.5f, -2), Quaternion.identity);  //飞
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(64.5f, -2), Quaternion.identity);  //弹墙
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(64.5f, -2), Quaternion.identity);  //右到左
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(64.5f, -2), Quaternion.identity);  //飞
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(67, -2), Quaternion.identity);     //远程
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(64.5f, -2), Quaternion.identity);  //展示
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(64.5f, -2), Quaternion.identity);  //弹墙
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(64.5f, -2), Quaternion.identity);  //飞
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(67, -2), Quaternion.identity);     //远程
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(64.5f, -2), Quaternion.identity);  //决斗
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(64.5f, -2), Quaternion.identity);  //展示
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(64.5f, -2), Quaternion.identity);  //弹墙
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(64.5f, -2), Quaternion.identity);  //飞
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(67, -2), Quaternion.identity);     //远程
                        break;
                }
                break;
            #endregion
            case 5:
                #region Wave_5
                // Waves 4, 5 and 6 share trigger x 66, so once the player has passed it, waves 5
                // and 6 start as soon as the previous one is cleared.
                triggerPoint = 66;
                switch (GameManager.Instance.selectGameMode)
                {
                    // Easy spawns nothing in wave 5, and Easy and Normal spawn nothing in wave 6,
                    // so those waves skip straight through.
                    case gameMode.Easy:
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(77, -4), Quaternion.identity);     //躲避射击
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(77, -4), Quaternion.identity);     //弹墙
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(77, -4), Quaternion.identity);     //飞
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(77, -4), Quaternion.identity);     //远程
                        break;
                    case gameMode.Hard:
                        CreateEnemy10(new Vector2(77, -4));
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(77, -4), Quaternion.identity);     //展示
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(77, -4), Quaternion.identity);     //飞
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(77, -4), Quaternion.identity);     //飞
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(77, -4), Quaternion.identity);     //展示
                        CreateEnemy10(new Vector2(77, -4));
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(77, -4), Quaternion.identity);     //决斗
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(77, -4), Quaternion.identity);     //飞
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(77, -4), Quaternion.identity);     //飞
                        break;
                }
                break;
            #endregion
            case 6:
                #region Wave_6
                triggerPoint = 66;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        break;
                    case gameMode.Normal:
                        break;
                    case gameMode.Hard:
                        CreateEnemy10(new Vector2(77, -4));
                        CreateEnemy10(new Vector2(77, -4));
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(77, -4), Quaternion.identity);     //飞
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(77, -4), Quaternion.identity);     //远程
                        break;
                    case gameMode.Expert:
                        CreateEnemy10(new Vector2(77, -4));
                        CreateEnemy10(new Vector2(77, -4));
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(77, -4), Quaternion.identity);     //决斗
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(77, -4), Quaternion.identity);     //飞
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(77, -4), Quaternion.identity);     //远程
                        break;
                }
                break;
            #endregion
            case 7:
                #region Wave_7 剧情
                // Set far beyond the stage so this coroutine stays parked at the trigger wait
                // after the cutscene; skipStory stops it and starts wave 8 itself.
                triggerPoint = 1000;

                showStory(storyStep);
                break;
            #endregion
            case 8:
                #region Wave_8
                // With trigger 0, the player normally passes it at once, and the clear sequence
                // follows as soon as the boss wave is cleared.
                triggerPoint = 0;
                GameObject boss = null;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        boss = Instantiate(EffectManager.Instance.Enemy_15, new Vector2(76, -4), Quaternion.identity);  //BOSS 机人内核
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(50, -4), Quaternion.identity);         //不躲击
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(77, -4), Quaternion.identity);         //弹墙
                        break;
                    case gameMode.Normal:
                        boss = Instantiate(EffectManager.Instance.Enemy_15, new Vector2(76, -4), Quaternion.identity);  //BOSS 机人内核
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(50, -4), Quaternion.identity);         //右到左
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(50, -4), Quaternion.identity);         //弹墙
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(77, -4), Quaternion.identity);         //弹墙
                        break;
                    case gameMode.Hard:
                        boss = Instantiate(EffectManager.Instance.Enemy_15, new Vector2(76, -4), Quaternion.identity);  //BOSS 机人内核
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(50, -4), Quaternion.identity);         //远程
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(50, -4), Quaternion.identity);         //左到右
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(77, -4), Quaternion.identity);         //刺客
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(77, -4), Quaternion.identity);         //闪避
                        CreateEnemy10(new Vector2(77, -4));                                                             //防5防13
                        break;
                    case gameMode.Expert:
                        boss = Instantiate(EffectManager.Instance.Enemy_15, new Vector2(76, -4), Quaternion.identity);  //BOSS 机人内核
                        CreateEnemy10(new Vector2(50, -4));                                                             //防5防13
                        CreateEnemy10(new Vector2(77, -4));                                                             //防5防13
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(50, -4), Quaternion.identity);        //刺客
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(50, -4), Quaternion.identity);       //决斗
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(77, -4), Quaternion.identity);        //闪避
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(77, -4), Quaternion.identity);        //加速
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(77, -4), Quaternion.identity);        //远程
                        break;
                }

                if (boss != null)
                {
                    // Links the boss to the bar that skipStory created under this name just before
                    // starting this wave.
                    boss.GetComponent<CharacterBase>().hpbarObj = GameObject.Find("BossHpbar");
                    // Checks for reinforcements right away and then every 15 seconds, for as long
                    // as SpawnEnemy keeps the repeat running.
                    InvokeRepeating("SpawnEnemy", 0, 15);
                }
                break;
            #endregion
            default:
                break;
        }

        //敌人没有全死光时,阻塞等待
        while (GameManager.EnemyBox.Count > 0)
        {
            yield return null;
        }

        //当前波数加1,判断waveCount是否小于area数量.小于则移动安全区
        enemyWave++;
        // After wave 8, enemyWave becomes 9, which equals enemyMaxWave, so no area is set and the
        // else branch below runs.
        if (enemyWave < enemyMaxWave)
        {
            setMoveArea(enemyWave);
        }

        //触发点等待,默么个到达触发点,阻塞
        while (player.transform.position.x < triggerPoint)
        {
            yield return null;
        }

        //如果触发点到达后,还有波数则继续下一波
        if (enemyWave < enemyMaxWave)
        {
            // Each wave gets a new coroutine, and this one ends when the call returns.
            StartCoroutine(createWave(enemyWave));
        }
        else
        {
            //最后一波,等待捕捉动画做完
            while (GameManager.CaptureBox.Count > 0)
            {
                // Holds the results until every capture animation in CaptureBox has finished.
                yield return null;
            }

            //捕捉完毕后走向出口
            yield return new WaitForSeconds(1f);
            // Waits until the player is on the ground and out of FallDown, so the SetPose
            // animation below is not played in mid-air.
            while (player.inAir)
            {
                yield return null;
            }
            while (player.ThisAction == Action.FallDown)
            {
                yield return null;
            }


            //销毁Boss血条
            if (BossHpbar != null)
            {
                // Prefers the bar's own removeThis and falls back to a plain Destroy when there is
                // no BarSet component.
                BarSet bossBar = BossHpbar.GetComponent<BarSet>();
                if (bossBar != null)
                    bossBar.removeThis();
                else
                    Destroy(BossHpbar);
            }

            //出口开门顺便动画和下一波次
            pauseMenu.SetActive(false);
            AudioManager.Instance.PlayBGM("bgm_stageClear",false);
            player.setAnim("SetPose");
            GameObject go = Instantiate(EffectManager.Instance.StageClear,topCanvas);
            // Moves the panel into the sibling position held by the Upgrade child of the
            // TopCanvas-tagged object.
            go.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
            StageClear sc = go.GetComponent<StageClear>();

            //传入当前关卡编号(用于保存)
            sc.nowStageNum = _stageNumber;

            //传入下一关编号（用于关卡切换）
            sc.nextStageNum = nextLV;

            //  总HP量（无回复）显示模式
            _leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
            sc._leftLife = string.Format("{0:P0}", _leftHP);
            //  时间/过关时间
            _clearTime = Time.time - _stageTimer;
            // The clear time is measured from the Time.time recorded in Start.
            sc._clearTime = GameManager.Instance.timeExchange(_clearTime);
            //  得分（本关卡得分）
            _score = HeroState.State.score - HeroState.State.lastScore;
            sc._score = _score.ToString();
            // 子弹时间次数
            sc._useItem = _useItemTime.ToString();
            //  PT破坏个数/关卡总记录
            _destroyItemPer = (float)_destroyItems / (float)_totalItems;
            sc._destroyItem = string.Format("{0}({1:P0})", _destroyItems, _destroyItemPer);
            //  被砸次数
            sc._hurtTime = _hurtTime.ToString();
            //  死后次数
            sc._dieTime = _dieTime;
            
            //最大连击数
            sc._maxCombo = _totalCombo.ToString();
            //连击等级
            sc._comboLv = comboLv;
            // 弹刀反击次数
            sc._PDefence = _PDefenceTime.ToString();

            //评价系统
            string eva = "";
            // Each difficulty passes its own number to reportScore and stores the grade in that
            // difficulty's report for this stage. An unset mode only shows "C" and writes nothing.
            switch (GameManager.Instance.selectGameMode)
            {
                case gameMode.Easy:
                    eva = reportScore(220, sc);
                    sc._evaluate = eva;
                    GameManager.Instance.writeEvlauate(eva, HeroState.State.easyReport, _stageNumber);
                    break;
                case gameMode.Normal:
                    eva = reportScore(230, sc);
                    sc._evaluate = eva;
                    GameManager.Instance.writeEvlauate(eva, HeroState.State.normalReport, _stageNumber);
                    break;
                case gameMode.Hard:
                    eva = reportScore(260, sc);
                    sc._evaluate = eva;
                    GameManager.Instance.writeEvlauate(eva, HeroState.State.hardReport, _stageNumber);
                    break;
                case gameMode.Expert:
                    eva = reportScore(300, sc);
                    sc._evaluate = eva;
                    GameManager.Instance.writeEvlauate(eva, HeroState.State.expertReport, _stageNumber);
                    break;
                default:
                    sc._evaluate = "C";
                    Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                    break;
            }

            //记录玩家此次挑战分数,作为下一次额外得分的依据
            HeroState.State.lastScore = HeroState.State.score;

            //解锁CG
            int cgIndex = 7;
            // CG 7 unlocks only when it is still locked and this stage's _totalCombo is 50 or
            // more.
            if (!HeroState.State.illustrate[cgIndex] && _totalCombo >= 50)
                HeroState.State.unlockCG(cgIndex);

            //解锁成就
            checkPassLevelAchive();

            // Skips the save when dataSlot is empty.
            if (HeroState.State.dataSlot != "")
            {
                GameManager.Instance.saveGameData();
            }
        }
    }

    /// <summary>
    /// Repeated by InvokeRepeating during wave 8. It spawns reinforcements at x 41 only when the
    /// boss is the sole entry in EnemyBox, and it stops the repeat once EnemyBox is empty.
    /// </summary>
    private void SpawnEnemy()
    {
        if (GameManager.EnemyBox.Count == 1 && GameManager.EnemyBox[0].ThisEnemyType == enemyType.BOSS)
        {
            Debug.Log("<color=blue>就剩下了BOSS!</color>");
            switch (GameManager.Instance.selectGameMode)
            {
                case gameMode.Easy:
                    Instantiate(EffectManager.Instance.Enemy_02, new Vector2(41, -2), Quaternion.identity);         //不躲击
                    break;
                case gameMode.Normal:
                    Instantiate(EffectManager.Instance.Enemy_02, new Vector2(41, -2), Quaternion.identity);         //不躲击
                    Instantiate(EffectManager.Instance.Enemy_09, new Vector2(41, -2), Quaternion.identity);         //弹墙
                    break;
                case gameMode.Hard:
                    Instantiate(EffectManager.Instance.Enemy_01, new Vector2(41, -2), Quaternion.identity);         //左到右
                    Instantiate(EffectManager.Instance.Enemy_08, new Vector2(41, -2), Quaternion.identity);         //闪避
                    Instantiate(EffectManager.Instance.Enemy_13, new Vector2(41, -2), Quaternion.identity);         //远程
                    break;
                case gameMode.Expert:
                    Instantiate(EffectManager.Instance.Enemy_08, new Vector2(41, -2), Quaternion.identity);         //闪避
                    Instantiate(EffectManager.Instance.Enemy_10, new Vector2(41, -2), Quaternion.identity);         //防9
                    Instantiate(EffectManager.Instance.Enemy_04, new Vector2(41, -2), Quaternion.identity);         //加速
                    Instantiate(EffectManager.Instance.Enemy_13, new Vector2(41, -2), Quaternion.identity);         //远程
                    break;
            }
        }
        else
        {
            if (GameManager.EnemyBox.Count <= 0)
            {
                // CancelInvoke with no name cancels every pending Invoke on this component, which
                // here is the SpawnEnemy repeat.
                CancelInvoke();
            }
        }
    }

    #region 剧情
    /// <summary>
    /// Every cutscene step goes through here, so a skip already done blocks all later steps, and a
    /// running step coroutine is stopped before the next one starts.
    /// </summary>
    void showStory(int n)
    {
        if (isSkiped)
        {
            return;
        }
        if (storyRoutine != null)
        {
            StopCoroutine(storyRoutine);
        }

        storyRoutine = StartCoroutine(storyLine(n));
    }

    /// <summary>
    /// Plays one cutscene step. Steps 1 to 3 each show a dialogue whose clickAct calls showStory
    /// with the next step; step 4 hands over to skipStory.
    /// </summary>
    IEnumerator storyLine(int step)
    {
        string s;
        switch (step)
        {
            case 0:
                #region 播放进门动画
                // StartMask gets a setup callback that freezes the player and stages the scene,
                // and a second callback that changes the music and moves to step 1.
                GameManager.Instance.StartMask
                    (
                        () =>
                        {
                            player.h = player.v = 0;
                            GameManager.Instance.isControlLock = true;//不让玩家控制
                            GameManager.Instance.closeAllPanel();
                            pauseMenu.SetActive(false);//屏蔽暂停

                            heroUI.alpha = 0;                           //清除面板
                            stuff.SetActive(false);                     //清除所有物品
                            // GameObject.Find returns only active objects, and skipStory does not
                            // switch this object back on.
                            GameObject.Find("Front").SetActive(false);  //角色影子物清除,取消前置物物件显示
                            storyCover.SetActive(true);                 //剧情界面保护显示
                            cameraMove.follow = camFllow;               //移动镜头
                            player.h = player.v = 0;                    //角色不可动
                            player.setAnim("Idle",true);                //摆好姿势
                            player.transform.position = new Vector2(62, -4);//角色移动到该去的地方
                            player.lookAtTarget(camFllow.gameObject);   //角色看向镜头
                        },
                        () =>
                        {
                            AudioManager.Instance.StopBGM();
                            AudioManager.Instance.PlayBGM("bgm_start", true);

                            storyStep = 1;
                            showStory(storyStep);
                        },0.5f, "#000000"
                    );
                #endregion
                break;
            case 1:
                #region 机械哥出场
                // Stop position for the walk-in. The boss is snapped to it afterwards, because a
                // frame's movement can carry it past 70.
                float targetX = 70f;//防卡的坐标
                // Spawned at the same point as the wave-8 boss, with noAI set so the script alone
                // moves it.
                GameObject go = Instantiate(EffectManager.Instance.Enemy_15, new Vector2(76, -4), Quaternion.identity);
                cyborg = go.GetComponent<E_Cyborg>();
                cyborg.noAI = true;
                yield return new WaitForSeconds(0.2f);
                cyborg.setAnim("Move");//摆好姿势

                //移动
                while (cyborg.transform.position.x > targetX)
                {
                    // Moves it left at 10 units per second and keeps its vertical velocity; from
                    // 76 to 70 takes about 0.6 seconds.
                    cyborg.MyRB.velocity = new Vector2(-10, cyborg.MyRB.velocity.y);
                    yield return null;
                }

                //移动完停止
                cyborg.setAnim("Idle");//摆好姿势

                //防卡
                cyborg.transform.position = new Vector2(targetX, cyborg.transform.position.y);
                yield return new WaitForSeconds(0.2f);

                //对话
                s = lang.DL8_01;
                // The cyborg's world x (70 after the snap) and 110 are passed as the bubble's end
                // position, since neither equals 10000.
                addDialoge(s, "cyborg", cyborg.transform.position.x, 110).clickAct = () =>
                {
                    showStory(2);
                };
                #endregion
                break;
            case 2:
                s = lang.DL8_02;
                addDialoge(s, "cyborg", cyborg.transform.position.x, 110).clickAct = () =>
                {
                    showStory(3);
                };
                break;
            case 3:
                #region 结束
                s = lang.DL8_03;
                // The 10000 values do not matter here, because the "will" branch of addDialoge
                // ignores vx and vy.
                addDialoge(s, "will", 10000f, 10000f).clickAct = () =>
                {
                    showStory(4);
                };
                #endregion
                break;
            case 4:
                #region 剧情进入战斗结束过场
                if (dialoge != null)
                    Destroy(dialoge.gameObject);
                // A cutscene played to the end takes the same path as a skip, so the fight always
                // starts from skipStory's setup.
                skipStory();
                #endregion
                break;
        }
    }

    /// <summary>
    /// Keeps at most one bubble by destroying the previous one, then builds a new bubble on
    /// anyCanvas whose start position follows the speaker. A vx or vy equal to 10000 means no end
    /// position was given.
    /// </summary>
    Dialoge addDialoge(string msg, string who = "", float vx = 10000, float vy = 10000)
    {
        if (dialoge != null)
            Destroy(dialoge.gameObject);

        switch (who)
        {
            case "cyborg":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                // The start point is GameManager.w2sPos of the cyborg position, so this branch
                // needs the cyborg field set by story step 1.
                Vector2 cyPos = GameManager.w2sPos(cyborg.transform.position);
                dialoge.startPos = cyPos;
                // Both values must differ from 10000 to be used; otherwise the end point is 120
                // left of the prefab's default x, at height 100.
                if (vx != 10000 && vy != 10000)
                {
                    dialoge.endPos = new Vector2(vx, vy);
                }
                else
                {
                    dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 100);
                }
                dialoge.showText(msg, lang.DL_name_cyborg, who, "right");
                break;
            case "will":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                Vector2 willPos = GameManager.w2sPos(player.transform.position);
                dialoge.startPos = willPos;
                // Ignores vx and vy and always places the end point 120 left of the default x, at
                // height 80.
                dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 80);
                dialoge.showText(msg, lang.DL_name_will, who);
                return dialoge;
            default:
                // Sets no start or end point, so the prefab's defaults are used.
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.showText(msg);
                break;
        }
        return dialoge;
    }
    #endregion
}
