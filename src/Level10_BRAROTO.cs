/*
 * Runs one stage as a chain of enemy waves, a scripted cutscene and a boss fight, then shows the
 * stage-clear report. Start sets one move area per wave and launches the createWave coroutine.
 * That coroutine spawns a wave by difficulty, waits until the enemy list is empty and the player
 * passes the wave's x trigger, then starts itself again for the next wave. Wave 3 starts the
 * cutscene through showStory and storyLine, whose steps chain one another through dialogue clicks.
 * The cutscene's last step, the skip button and a held skip key all end in skipStory, which stops
 * every coroutine, sets up the fight and starts wave 4 directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level10_BRAROTO : LevelBase {
    /// <summary>
    /// Handle of the running storyLine coroutine, kept so showStory can stop the current step
    /// before starting the next one.
    /// </summary>
    private Coroutine storyRoutine = null;
    /// <summary>
    /// Story step passed to showStory when wave 3 starts; it is 0 at that point, and step 0 raises
    /// it to 1 before chaining on.
    /// </summary>
    private int storyStep = 0;
    /// <summary>
    /// Boss health bar created in skipStory; the clear sequence removes it, and the wave-4 boss
    /// finds it by its object name.
    /// </summary>
    GameObject BossHpbar;
    /// <summary>
    /// Handed to the stage-clear panel as nextStageNum.
    /// </summary>
    private int nextLV = 11; // 下一关的
    [Header("剧情相关元件")]
    public Transform camFllow;
    /// <summary>
    /// Hidden by setting alpha to 0 when the cutscene starts, and shown again with alpha 1 in
    /// skipStory.
    /// </summary>
    public CanvasGroup heroUI;
    public GameObject storyCover;
    /// <summary>
    /// Two routes lead to skipStory: a click on its Button, or holding its key until OnGUI fills
    /// keepBtn.
    /// </summary>
    public ButtonBase skip;
    private Button skipBtn;

    /// <summary>
    /// Deactivated for the cutscene and reactivated in skipStory.
    /// </summary>
    public GameObject stuff;
    public Animator drCrazy;
    /// <summary>
    /// Boss instance used only as a cutscene actor (created in story step 9 with noAI set);
    /// skipStory destroys it, and wave 4 spawns a separate boss for the fight.
    /// </summary>
    public BOSS_SteelFortress BOSS;

    /// <summary>
    /// Awake runs before OnEnable, so the Button is cached before OnEnable subscribes to its click.
    /// </summary>
    void Awake() {
        skipBtn = skip.GetComponent<Button>();
    }

    protected override void OnEnable() {
        base.OnEnable();
        // Paired with the removal in OnDisable, so disabling and re-enabling the level never
        // leaves skipStory subscribed twice.
        skipBtn.onClick.AddListener(skipStory);
    }
    protected override void OnDisable() {
        base.OnDisable();
        skipBtn.onClick.RemoveListener(skipStory);
    }

    // 跳过剧情 ---------------------------------------------------------------------------
    private void skipStory() {
        // isSkiped makes this run at most once, although it can be reached from the button, the
        // held key and story step 14.
        if (isSkiped) { return; }
        isSkiped = true;
        // Stops both the waiting createWave coroutine (wave 3 waits for x >= 1000, which the
        // player does not reach) and any storyLine step, so only the wave started at the end of
        // this method keeps running.
        StopAllCoroutines();

        GameManager.Instance.StartMask(() => { // 用黑幕遮住
            // Clears movement input left over from the cutscene, which drives the player by
            // setting h directly.
            player.h = player.v = 0f;
            GameManager.Instance.isControlLock = false;
            GameManager.Instance.closeAllPanel();
            pauseMenu.SetActive(true);

            heroUI.alpha = 1f;
            stuff.SetActive(true);
            storyCover.SetActive(false);
            cameraMove.follow = player.transform; // 讲摄像机跟随主角
            player.setAnim("Idle", true);
            // Restores the layer that story step 11 switched to OutPlace, so the player can be hit
            // again.
            player.hurtBox.gameObject.layer = LayerMask.NameToLayer("HurtBox");
            // Puts the player at x = 30, already past wave 4's trigger point of 0.
            player.transform.position = new Vector2(30f, -4f);

            // Destroyed objects compare equal to null in Unity, so these checks also cover actors
            // the cutscene has already removed, such as drCrazy after step 13.
            if (BOSS != null) { Destroy(BOSS.gameObject); }
            if (drCrazy != null) { Destroy(drCrazy.gameObject); }
            if (dialoge != null) { Destroy(dialoge.gameObject); }

            // BGM切换
            AudioManager.Instance.StopBGM();
            AudioManager.Instance.PlayBGM("bgm_normalBoss", true);
            // The name is set because wave 4 looks the bar up with GameObject.Find("BossHpbar");
            // it is created here, in the same callback, just before createWave(4) runs.
            BossHpbar = Instantiate(EffectManager.Instance.BossHpbar, GameObject.FindWithTag("AnyCanvas").transform);
            BossHpbar.name = "BossHpbar";

            // Jumps from wave 3 to wave 4. Because StopAllCoroutines ended the old wave loop, this
            // new coroutine is the only one counting waves.
            enemyWave = 4; // 直接开始战斗
            StartCoroutine(createWave(enemyWave));
        },  null, 0.5f);
    }

    protected override void Start() {
        base.Start();

        /**
         * 0 载入剧情，4载入BOSS ；
         * wave0，战斗波次
         * wave1，生成链带的敌人
         * wave2，生成最后敌人
         * wave3，载入剧情
         */
        defaultArea = new Vector2(-8.9f, 54.5f);     // 给一个默认值
        // One entry per wave, indexed by enemyWave through setMoveArea; the length (5) also sets
        // enemyMaxWave, so adding a wave needs a new entry here.
        area = new Vector2[] {
            new Vector2(-8.9f, 27f),        // wave0
            new Vector2(-8.9f, 27f),        // wave1
            new Vector2(-8.9f, 27f),        // wave2
            new Vector2(4.5f, 41f),         // wave3
            new Vector2(4.5f, 41f),         // 载入BOSS
        };
        // Wave 0 is a fight wave; its spawning happens through createWave below.
        enemyWave = 0;
        enemyMaxWave = area.Length;
        isWatchClear = true;

        // BGM切换
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_03", true);

        GameManager.Instance.closeAllPanel();
        pauseMenu.SetActive(true);
        // The move area for wave 0 is applied before the first wave starts; later areas are set by
        // createWave as each wave is cleared.
        setMoveArea(enemyWave);
        /* -------- 生成敌人 ------- */
        StartCoroutine(createWave(enemyWave));

        showStageTxt();
        // Start time for the clear-time stat; the clear sequence subtracts it from Time.time.
        _stageTimer = Time.time;       // 记录通关时间（开始的时候）
        // Total box count taken at stage start; it is the denominator of the destroyed-items
        // percentage in the report.
        _totalItems = GameManager.ItemBox.Count;// 记录箱子总数
    }

    protected virtual void OnGUI() {
        // The held-key fill runs only while no skip has happened and the bar is not yet full.
        if (skip.keepBtn == null) { return; }
        if (isSkiped) { return; }
        if (skip.keepBtn.fillAmount >= 1f) { return; }

        if (skip.keyPress) {
            // Adds 0.005 per OnGUI call, so 200 calls fill the bar. OnGUI can run more than once
            // per frame, so the hold time in seconds depends on how many GUI events arrive.
            skip.keepBtn.fillAmount += 0.005f;
        } else {
            // Releasing the key resets the bar, so the hold must be continuous.
            skip.keepBtn.fillAmount = 0f;
        }

        if (skip.keepBtn.fillAmount >= 1f) {
            // Clamped to exactly 1 so the early return above stops further filling once the skip
            // fires.
            skip.keepBtn.fillAmount = 1.0f;
            skipStory();
        }
    }
    /***************************（以下是通关相关）*****************************************/
    /***************************（用于生成敌人）******************************************/
    IEnumerator createWave(int _wave) {
        // Player x the wave waits for after its enemies are cleared; the default of 0 covers
        // unknown wave numbers.
        float triggerPoint = 0f;

        switch (_wave) {
            // Wave 0 spawns nothing here; it only waits for the enemies already in the scene, then
            // for the player to reach x = -5.
            case 0: // 设置触发条件
                triggerPoint = -5f;
                break;
            case 1:
                // 生成敌人
                triggerPoint = 11f;
                // Each difficulty spawns its own roster; an unlisted mode spawns nothing, so the
                // wave clears at once.
                switch (GameManager.Instance.selectGameMode) {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(13f, -4f), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(13f, -4f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(13f, -4f), Quaternion.identity);
                        // Expert spawns Enemy_12 twice, giving six enemies against five on the
                        // other modes.
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(13f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(13f, -4f), Quaternion.identity);
                        break;
                    default:
                        break;
                }
                break;
            case 2:
                // 生成敌人
                triggerPoint = 25f;
                switch (GameManager.Instance.selectGameMode) {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_10, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(22f, -4f), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_10, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(22f, -4f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_10, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(22f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(22f, -4f), Quaternion.identity);
                        break;
                    default:
                        break;
                }
                break;
            case 3:
                // The trigger is far beyond reach, so this coroutine stops at the position wait
                // below; the fight continues only through skipStory, which stops it and starts
                // wave 4.
                triggerPoint = 1000f;
                // The wave spawns no enemies, so the enemy wait passes at once if the list is
                // empty, and the cutscene then runs alongside the parked coroutine.
                showStory(storyStep); // 载入剧情
                break;
            case 4:
                // 生成boss
                triggerPoint = 0f;
                // 召唤兵
                GameObject Boss = null;
                switch (GameManager.Instance.selectGameMode) {
                    case gameMode.Easy:
                        // In every listed mode the boss appears at x = 40 and the escorts mostly
                        // at x = 5; Hard and Expert add some at x = 40.
                        Boss = Instantiate(EffectManager.Instance.Enemy_17, new Vector2(40f, -3f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(5f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(5f, -4f), Quaternion.identity);
                        break;
                    case gameMode.Normal:
                        Boss = Instantiate(EffectManager.Instance.Enemy_17, new Vector2(40f, -3f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(5f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(5f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(5f, -4f), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Boss = Instantiate(EffectManager.Instance.Enemy_17, new Vector2(40f, -3f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(5f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(5f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(5f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(40f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(40f, 1f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Boss = Instantiate(EffectManager.Instance.Enemy_17, new Vector2(40f, -3f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(5f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(5f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(5f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(5f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(40f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(40f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(40f, 1f), Quaternion.identity);
                        break;
                    default:
                        break;
                }
                if (Boss != null) {
                    // Gives the boss the bar that skipStory created and named BossHpbar.
                    Boss.GetComponent<CharacterBase>().hpbarObj = GameObject.Find("BossHpbar");
                    // Calls SpawnEnemy right away and then every 22 s. The call is by name, so
                    // renaming that method breaks it silently. No reinforcements are set up when
                    // no boss was spawned.
                    InvokeRepeating("SpawnEnemy", 0, 22f);
                }
                break;
            default:
                break;
        }

        /* -------- 等待敌人清空 ------- */
        while (GameManager.EnemyBox.Count > 0) {
            yield return null;
        }

        enemyWave++;
        // With 5 areas the last valid wave is 4, so after wave 4 enemyWave becomes 5 and no area
        // is set.
        if (enemyWave < enemyMaxWave) {
            setMoveArea(enemyWave);
        }

        /* ---- 监听什么时候关闭通道 ----- */
        while (player.transform.position.x < triggerPoint) {
            yield return null;
        }

        if (enemyWave < enemyMaxWave) {// 生成下个敌人
            // Each wave starts a fresh coroutine for the next one, and this one then ends.
            StartCoroutine(createWave(enemyWave));
        } else {// 如果是最后一波了，则检测是否都摧毁了胶囊，如果是退出对应的循环
            // The clear sequence also waits for the CaptureBox list to empty.
            while (GameManager.CaptureBox.Count > 0) {
                yield return null;
            }

            yield return new WaitForSeconds(1f);

            // 如果主角不在地上，等待主角落地
            while (player.inAir) { yield return null; }
            // The player must be on the ground and out of FallDown before SetPose is played, so
            // the pose is not cut off by the fall.
            while (player.ThisAction == Action.FallDown) { yield return null; }

            if (BossHpbar != null) {
                BarSet bar = BossHpbar.GetComponent<BarSet>();
                if (BossHpbar != null) { bar.removeThis(); } else { Destroy(BossHpbar); }
            }

            pauseMenu.SetActive(false);
            AudioManager.Instance.PlayBGM("bgm_stageClear", false);
            player.setAnim("SetPose", true);
            GameObject stageClear = Instantiate(EffectManager.Instance.StageClear, topCanvas);
            // Takes the sibling index of the Upgrade child of the object tagged TopCanvas. Under a
            // shared parent that puts the panel just before Upgrade, and Upgrade draws over it.
            stageClear.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
            StageClear s = stageClear.GetComponent<StageClear>();

            // 设置显示的数据
            s.nowStageNum = _stageNumber;
            s.nextStageNum = nextLV;
            // Remaining health as a fraction, for example 45 / 60 = 0.75, which the P0 format
            // shows as a whole percentage such as 75%.
            _leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
            s._leftLife = string.Format("{0:P0}", _leftHP);
            _clearTime = Time.time - _stageTimer;
            s._clearTime = GameManager.Instance.timeExchange(_clearTime);
            // Score earned in this stage only: the running score minus lastScore. lastScore is
            // moved up after grading, so the next stage starts counting from here.
            _score = HeroState.State.score - HeroState.State.lastScore;
            s._score = _score.ToString();
            s._useItem = _useItemTime.ToString();
            // Fraction of boxes destroyed. For example, 3 destroyed out of 4 gives 0.75, shown as
            // 3(75%).
            _destroyItemPer = (float)_destroyItems / (float)_totalItems;
            s._destroyItem = string.Format("{0}({1:P0})", _destroyItems, _destroyItemPer);
            s._hurtTime = _hurtTime.ToString();
            s._dieTime = _dieTime;
            s._maxCombo = _totalCombo.ToString();
            s._comboLv = comboLv;
            s._PDefence = _PDefenceTime.ToString();

            // 以下是计算评价----------------
            string Grade = "";
            // Each mode passes its own value to reportScore and records the grade in that mode's
            // report. An unknown mode shows C and records nothing, leaving Grade empty.
            switch (GameManager.Instance.selectGameMode) {
                case gameMode.Easy:
                    Grade = reportScore(130f, s);
                    s._evaluate = Grade;
                    GameManager.Instance.writeEvlauate(Grade, HeroState.State.easyReport, _stageNumber);
                    break;
                case gameMode.Normal:
                    Grade = reportScore(140f, s);
                    s._evaluate = Grade;
                    GameManager.Instance.writeEvlauate(Grade, HeroState.State.normalReport, _stageNumber);
                    break;
                case gameMode.Hard:
                    Grade = reportScore(150f, s);
                    s._evaluate = Grade;
                    GameManager.Instance.writeEvlauate(Grade, HeroState.State.hardReport, _stageNumber);
                    break;
                case gameMode.Expert:
                    Grade = reportScore(180f, s);
                    s._evaluate = Grade;
                    GameManager.Instance.writeEvlauate(Grade, HeroState.State.expertReport, _stageNumber);
                    break;
                default:
                    s._evaluate = "C";
                    Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                    break;
            }
            HeroState.State.lastScore = HeroState.State.score;

            int cgIndex = 9;
            // Illustration slot 9 is unlocked once, only for grades A, S, SS or SSS; an empty
            // Grade from an unknown mode never unlocks it.
            if (!HeroState.State.illustrate[cgIndex]) {
                if (Grade == "A" || Grade == "S" || Grade == "SS" || Grade == "SSS") {
                    HeroState.State.unlockCG(cgIndex, false);
                }
            }
            // 检测稳定通关成就
            checkPassLevelAchive();

            if (HeroState.State.dataSlot != "") {
                GameManager.Instance.saveGameData();
            }
        }
    }

    /// <summary>
    /// 只剩下BOSS时定时召唤小兵，敌人全部消灭后停止
    /// </summary>
    private void SpawnEnemy() {
        // Reinforcements come only when the single remaining enemy is the boss. When minions are
        // still alive, as on the first call at time 0, nothing spawns.
        if (GameManager.EnemyBox.Count == 1 && GameManager.EnemyBox[0].ThisEnemyType == enemyType.BOSS) {
            Debug.Log("<color=blue>就剩下了BOSS!</color>");

            switch (GameManager.Instance.selectGameMode) {
                case gameMode.Easy:
                    Instantiate(EffectManager.Instance.Enemy_02, new Vector2(0f, -4f), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_01, new Vector2(0f, -4f), Quaternion.identity);
                    break;
                case gameMode.Normal:
                    Instantiate(EffectManager.Instance.Enemy_02, new Vector2(0f, -4f), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_01, new Vector2(0f, -4f), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_09, new Vector2(0f, -4f), Quaternion.identity);
                    break;
                case gameMode.Hard:
                    Instantiate(EffectManager.Instance.Enemy_08, new Vector2(0f, -4f), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_09, new Vector2(0f, -4f), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_04, new Vector2(0f, -4f), Quaternion.identity);
                    break;
                case gameMode.Expert:
                    Instantiate(EffectManager.Instance.Enemy_01, new Vector2(0f, -4f), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_02, new Vector2(0f, -4f), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_08, new Vector2(0f, -4f), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_12, new Vector2(0f, -4f), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_13, new Vector2(0f, -4f), Quaternion.identity);
                    break;
            }
        } else if (GameManager.EnemyBox.Count == 0) {
            // Once the list is empty, CancelInvoke with no arguments cancels every Invoke on this
            // behaviour, ending the 22 s repeat.
            CancelInvoke();
        }
    }

    /******************************通用函数*********************************/
    /// <summary>
    /// 开始剧情
    /// </summary>
    private void showStory(int n) {
        // Only one story step runs at a time. Each step starts the next through showStory, which
        // stops the step before it. After a skip none runs.
        if (isSkiped) { return; }
        // Stopping the previous step first keeps an earlier step's loops from still moving actors
        // while the next step runs.
        if (storyRoutine != null) { StopCoroutine(storyRoutine); }
        storyRoutine = StartCoroutine(storyLine(n));
    }
    IEnumerator storyLine(int step) {
        string temp;
        switch (step) {
            case 0:
                // Step 0 sets up the scene through the first StartMask callback and continues the
                // story from the second callback.
                GameManager.Instance.StartMask(() => { // 用黑幕遮住
                    player.h = player.v = 0f;
                    GameManager.Instance.isControlLock = true;
                    GameManager.Instance.closeAllPanel();
                    pauseMenu.SetActive(false);
                    heroUI.alpha = 0f;
                    stuff.SetActive(false);
                    storyCover.SetActive(true);

                    // The camera is moved to x = 25 at once, as well as being retargeted, so it
                    // does not pan over from the player's old position.
                    camFllow.transform.position = new Vector2(25f, camFllow.position.y);
                    cameraMove.follow = camFllow; // 讲摄像机跟随改为camFllow
                    Camera.main.transform.position = new Vector3(25f, 0f, Camera.main.transform.position.z);
                    player.setAnim("Idle", true);
                    // The player starts at x = 15 and walks to the camera target in step 1.
                    player.transform.position = new Vector2(15f, -4f);
                    drCrazy.gameObject.SetActive(true);
                }, () => {
                    // 切换BGM
                    AudioManager.Instance.StopBGM();
                    AudioManager.Instance.PlayBGM("bgm_start", true);

                    // storyStep is updated here as well as being passed, so the field holds the
                    // step the cutscene moved to.
                    storyStep = 1;
                    showStory(storyStep);
                }, 0.5f);
                break;
            case 1:
                player.h = 1f;
                // First walk: the player is driven at 5 units per second, with h = 1 set for the
                // walk, until reaching x = 25.
                float targetX = camFllow.position.x;
                while (player.transform.position.x < targetX) {
                    player.MyRB.velocity = new Vector2(5, player.MyRB.velocity.y);
                    yield return null;
                }
                cameraMove.follow = player.transform;
                // Second walk: camFllow jumps to 34.5 and the player walks on to 34.5 - 1.5 = 33
                // while the camera follows the player.
                camFllow.position = new Vector2(34.5f, camFllow.position.y);
                targetX = camFllow.position.x - 1.5f;
                while (player.transform.position.x < targetX) {
                    player.MyRB.velocity = new Vector2(5, player.MyRB.velocity.y);
                    yield return null;
                }
                player.h = player.v = 0f;
                player.setAnim("Idle", true);
                // The camera goes back to the fixed target for the dialogue.
                cameraMove.follow = camFllow;
                yield return new WaitForSeconds(1f);
                temp = lang.DL10_01;
                // Steps 1 to 8 and 10 all chain the same way: each shows one line, and a click on
                // the dialogue starts the next step through showStory.
                addDialoge(temp, "will").clickAct = () => {
                    showStory(2);
                };
                break;
            case 2:
                temp = lang.DL10_02;
                addDialoge(temp, "drCrazy").clickAct = () => {
                    showStory(3);
                };
                break;
            case 3:
                temp = lang.DL10_03;
                addDialoge(temp, "drCrazy").clickAct = () => {
                    showStory(4);
                };
                break;
            case 4:
                temp = lang.DL10_04;
                addDialoge(temp, "will").clickAct = () => {
                    showStory(5);
                };
                break;
            case 5:
                temp = lang.DL10_05;
                addDialoge(temp, "drCrazy").clickAct = () => {
                    showStory(6);
                };
                break;
            case 6:
                temp = lang.DL10_06;
                addDialoge(temp, "will").clickAct = () => {
                    showStory(7);
                };
                break;
            case 7:
                temp = lang.DL10_07;
                addDialoge(temp, "drCrazy").clickAct = () => {
                    showStory(8);
                };
                break;
            case 8:
                temp = lang.DL10_08;
                addDialoge(temp, "drCrazy").clickAct = () => {
                    showStory(9);
                };
                break;
            case 9:
                // The last dialogue is removed before the cutscene boss enters.
                if (dialoge != null) { Destroy(dialoge.gameObject); }
                // Spawned at x = 48 and used only as an actor; skipStory destroys this instance.
                BOSS = Instantiate(EffectManager.Instance.Enemy_17, new Vector2(48f, -4f), Quaternion.identity).GetComponent<BOSS_SteelFortress>();
                // The short wait puts the noAI and animation settings after the new instance has
                // run its first frames.
                yield return new WaitForSeconds(0.1f);
                BOSS.noAI = true;
                BOSS.setAnim("Move");
                // Target x is 3.2 units right of drCrazy. For example, with drCrazy at x = 40 the
                // boss moves from 48 to 43.2, which is 4.8 units at 5 units per second, about 0.96
                // s.
                float purposeX = drCrazy.gameObject.transform.position.x + 3.2f;
                // MoveTowards returns the exact target once the remaining distance is within one
                // frame's step, so this exact comparison does end.
                while (BOSS.transform.position.x != purposeX) {
                    Vector3 purposePoint = BOSS.transform.position;
                    BOSS.transform.position = Vector3.MoveTowards(purposePoint,
                        new Vector3(purposeX, purposePoint.y, purposePoint.z), Time.deltaTime * 5f);
                    yield return null;
                }
                BOSS.setAnim("Idle");
                yield return new WaitForSeconds(1f);
                showStory(10);
                break;
            case 10:
                temp = lang.DL10_09;
                addDialoge(temp, "drCrazy").clickAct = () => {
                    showStory(11);
                };
                break;
            case 11:
                if (dialoge != null) { Destroy(dialoge.gameObject); }
                // 临时更改主角受击层，剧情中不会受到伤害
                BOSS.setAnim("StandForward");
                // OutPlace keeps the player from taking hits while the boss fires during the
                // scene.
                player.hurtBox.gameObject.layer = LayerMask.NameToLayer("OutPlace");
                yield return new WaitForSeconds(1f);
                Instantiate(EffectManager.Instance.GunHurt, new Vector2(drCrazy.transform.position.x, drCrazy.transform.position.y + 1f), Quaternion.identity);
                // The two shakes and hit effects, 0.2 s apart, play two hits on drCrazy before it
                // falls.
                GameManager.Instance.shakeCamera(1f, 3f, 0.005f);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.s_bulletHurt1);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.e_hurt0);
                drCrazy.Play("Hurt0", 0, 0f);
                yield return new WaitForSeconds(0.2f);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.e_hurt1);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.s_bulletHurt0);
                GameManager.Instance.shakeCamera(3f, 3f, 0.005f);
                Instantiate(EffectManager.Instance.GunHurt, new Vector2(drCrazy.transform.position.x, drCrazy.transform.position.y + 1f), Quaternion.identity);
                drCrazy.Play("FallDown");
                yield return new WaitForSeconds(0.5f);
                player.MyAnim.Play("GetUpRoll");
                AudioManager.Instance.PlaySE2(AudioManager.Instance.hero_atk2);
                // 走过去并站好
                while (player.transform.position.x > camFllow.transform.position.x - 5.5f) {
                    player.MyRB.velocity = new Vector2(-4, player.MyRB.velocity.y);
                    yield return null;
                }
                player.setAnim("Idle");
                showStory(12);
                break;
            case 12:
                temp = lang.DL10_10;
                // Passes drCrazy's position as vx and vy, which takes the explicit endPos branch
                // in addDialoge instead of the default offset.
                addDialoge(temp, "drCrazy", drCrazy.transform.position.x, drCrazy.transform.position.y).clickAct = () => {
                    showStory(13);
                };
                break;
            case 13:
                if (dialoge != null) { Destroy(dialoge.gameObject); }
                AudioManager.Instance.PlaySE2(AudioManager.Instance.e_die0);
                SpriteRenderer _ren = drCrazy.GetComponent<SpriteRenderer>();
                float colorA = _ren.color.a;
                // Alpha drops by 0.05 per frame, so a fully opaque sprite fades out in about 20
                // frames before it is destroyed.
                while (_ren.color.a > 0) {
                    colorA -= 0.05f;
                    _ren.color = new Color(_ren.color.r, _ren.color.g, _ren.color.b, colorA);
                    yield return null;
                }
                Destroy(drCrazy.gameObject);
                // Sets h for 0.5 s to make the player step right after drCrazy is gone.
                player.h = 1f;
                yield return new WaitForSeconds(0.5f);
                player.h = 0f;
                temp = lang.DL10_11;
                addDialoge(temp, "will").clickAct = () => {
                    showStory(14);
                };
                break;
            case 14:
                // The hurt layer is restored before skipping.
                player.hurtBox.gameObject.layer = LayerMask.NameToLayer("HurtBox");
                if (dialoge != null) { Destroy(dialoge.gameObject); }
                // The cutscene ends through the same path as a manual skip, so every route into
                // the boss fight gets the same setup.
                skipStory();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 添加剧情对话
    /// </summary>
    private Dialoge addDialoge(string msg, string who = "", float vx = 10000f, float vy = 10000f) {
        // At most one dialogue exists at a time; the previous one is destroyed before a new one is
        // created.
        if (dialoge != null) { Destroy(dialoge.gameObject); }
        // The default branch never uses this value, so its dialogue keeps the positions its prefab
        // provides.
        Vector2 screenPos = Vector2.zero;
        switch (who) {
            case "drCrazy":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                // The dialogue starts at the speaker's screen position, converted from world space
                // by GameManager.w2sPos.
                screenPos = GameManager.w2sPos(drCrazy.transform.position);
                dialoge.startPos = screenPos;
                // 10000 marks "no position given". Only when both vx and vy are supplied is endPos
                // set to them; otherwise endPos.x is moved 120 to the right and y is set to 60.
                if (vx != 10000f && vy != 10000f) {
                    dialoge.endPos = new Vector2(vx, vy);
                } else {
                    dialoge.endPos = new Vector2(dialoge.endPos.x + 120f, 60f);
                }
                dialoge.showText(msg, lang.DL_name_madDr, who, "right");
                break;
            case "will":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                screenPos = GameManager.w2sPos(player.transform.position);
                dialoge.startPos = screenPos;
                // Player lines end 120 to the left of the prefab's endPos at y = 50 and are laid
                // out on the left side, opposite drCrazy's lines on the right.
                dialoge.endPos = new Vector2(dialoge.endPos.x - 120f, 50f);
                dialoge.showText(msg, lang.DL_name_will, who, "left");
                break;
            default:
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.showText(msg);
                break;
        }
        // The dialogue is returned so the caller can set its clickAct to start the next step.
        return dialoge;
    }
}
