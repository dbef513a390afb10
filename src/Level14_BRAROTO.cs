/*
 * Runs a side-scrolling stage as a chain of enemy waves, then a scripted cutscene, then a boss
 * fight. Start sets up the bounds for each wave and launches createWave(0). Each createWave call
 * spawns the enemies for the selected difficulty, waits until GameManager.EnemyBox is empty and
 * the player passes an x trigger, and then starts the next wave itself. Wave 5 plays storyLine
 * instead, whose steps hand off to one another through showStory. skipStory ends the cutscene
 * once, whether reached from the last step, the skip button or a held key, by stopping coroutines
 * and starting wave 6. After the last wave, the same coroutine fills in the StageClear report,
 * stores the evaluation and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class Level14_BRAROTO : LevelBase
{
    /// <summary>
    /// Stage number passed to the clear screen as nextStageNum.
    /// </summary>
    int nextLV = 15;
    /// <summary>
    /// Handle of the running storyLine step, kept so showStory can stop it before starting another.
    /// </summary>
    Coroutine storyRoutine;
    /// <summary>
    /// Step passed to showStory when wave 5 opens the cutscene; step 0 sets it to 1, and later
    /// steps pass their numbers directly.
    /// </summary>
    int storyStep = 0;
    /// <summary>
    /// Boss health bar created by skipStory and removed by the clear sequence at the end of
    /// createWave.
    /// </summary>
    GameObject BossHpbar;

    [Header("雷电控制")]
    public GameObject thunder;
    /// <summary>
    /// Parent for the lightning instances, looked up by name in Start, so the random positions are
    /// local to that object.
    /// </summary>
    Transform thunderBG;

    [Header("剧情相关元件")]
    public Transform camFllow;
    /// <summary>
    /// Set to alpha 0 while the cutscene runs and back to 1 by skipStory.
    /// </summary>
    public CanvasGroup heroUI;
    public GameObject storyCover;
    /// <summary>
    /// Both its button click and its held-key fill in OnGUI lead to skipStory.
    /// </summary>
    public ButtonBase skip;
    Button skipBtn;
    public GameObject stuff;
    /// <summary>
    /// Cutscene-only fox created in story step 1 with noAI set. skipStory destroys it; the boss
    /// that is actually fought is a separate Enemy_19 spawned in wave 6.
    /// </summary>
    public E_BossBloodFox bloodFox;

    private void Awake()
    {
        // Awake runs before OnEnable, so the cached Button already exists when OnEnable adds the
        // listener.
        skipBtn = skip.GetComponent<Button>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Paired with the removal in OnDisable so that disabling and re-enabling does not register
        // skipStory twice.
        skipBtn.onClick.AddListener(skipStory);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        skipBtn.onClick.RemoveListener(skipStory);

    }


    private void Update()
    {
        // No lightning is spawned while the game is paused.
        if (GameManager.Instance.isGamePause) return;
        // A 0.5% chance per frame, so the rate depends on frame rate: at 60 fps that averages one
        // bolt about every 3.3 seconds.
        if (Random.value <= 0.005f)
        {
            float x = Random.Range(-3f, 15f);
            float y = Random.Range(0f, 7.5f);
            // Local x is between -3 and 15 and local y between 0 and 7.5, measured from thunderBG.
            Instantiate(thunder, thunderBG).transform.localPosition = new Vector2(x, y);
        }
    }

    void skipStory()
    {
        // The isSkiped flag makes skipping one-shot; OnGUI and showStory also check it, so nothing
        // restarts the cutscene after this point.
        if (isSkiped) return;
        isSkiped = true;
        // Stops every coroutine on this component: the current storyLine step, and whichever
        // createWave routine is waiting, such as wave 5 held at its 1800 trigger. This leaves the
        // wave-6 routine started below as the only wave loop.
        StopAllCoroutines();
        // The first callback applies the post-cutscene state behind a 0.5 s black mask. The second
        // callback is null, so nothing runs after the mask here.
        GameManager.Instance.StartMask(() =>
            {
                // Clears player.h and player.v, which the story steps set while moving the player.
                player.h = player.v = 0;
                GameManager.Instance.isControlLock = false;
                GameManager.Instance.closeAllPanel();
                pauseMenu.SetActive(true);
                heroUI.alpha = 1;
                stuff.SetActive(true);

                storyCover.SetActive(false);

                // Camera follows the player again instead of camFllow.
                cameraMove.follow = player.transform;
                player.setAnim("Idle", true);

                player.transform.position = new Vector2(45, -3.5f);
                // The cutscene fox and any open dialogue are removed only if they exist, since a
                // skip can come before either has been created.
                if (bloodFox != null)
                    Destroy(bloodFox.gameObject);
                if (dialoge != null)
                    Destroy(dialoge.gameObject);

                AudioManager.Instance.StopBGM();
                AudioManager.Instance.PlayBGM("bgm_finallyBoss", true);

                // The bar is created and renamed before createWave(6) starts. That routine runs
                // synchronously up to its first yield and looks the bar up with
                // GameObject.Find("BossHpbar"), so the name must already be set.
                BossHpbar = Instantiate(EffectManager.Instance.BossHpbar, GameObject.FindWithTag("AnyCanvas").transform);
                BossHpbar.name = "BossHpbar";

                // Sets the counter straight to the boss wave, whatever wave was running before the
                // skip.
                enemyWave = 6;

                StartCoroutine(createWave(enemyWave));
            },
            null,
            0.5f, "#000000", true, false);
    }

    protected override void Start()
    {
        base.Start();
        defaultArea = new Vector2(-8.9f, 74.8f);
        // One move area per wave index, passed to setMoveArea by wave number. The 7 entries fix
        // enemyMaxWave, so waves run from 0 to 6.
        area = new Vector2[] {
                new Vector2(-8.9f, 74.8f),
                new Vector2(-8.9f, 36.5f),
                new Vector2(-8.9f, 36.5f),
                 new Vector2(7.6f, 31.5f),
                new Vector2(16.5f, 32.5f),
                new Vector2(27.5f, 38.4f),
                 new Vector2(27.5f, 38.4f)
            };
        enemyWave = 0;
        enemyMaxWave = area.Length;
        isWatchClear = true;

        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_06", true);


        // Looked up once here; Update uses it for every lightning instance.
        thunderBG = GameObject.Find("Mid").transform;

        GameManager.Instance.closeAllPanel();
        pauseMenu.SetActive(true);
        setMoveArea(enemyWave);
        // Starts the wave chain; from here on, each createWave call starts the next one.
        StartCoroutine(createWave(enemyWave));
        this.showStageTxt();
        // The clear report divides by these values later. Clear time is Time.time minus this start
        // time, and the destroy rate is _destroyItems / _totalItems.
        _stageTimer = Time.time;
        _totalItems = GameManager.ItemBox.Count;
    }

    protected virtual void OnGUI()
    {
        // Hold-to-skip. While skip.keyPress is set, the fill grows by 0.005 per OnGUI call, so 200
        // calls fill it. Unity can call OnGUI several times a frame, so the hold time is not a
        // fixed frame count. Releasing the key resets the fill to 0.
        if (skip.keepBtn == null)
        {
            return;
        }
        if (isSkiped)
        {
            return;
        }
        // Once the fill is full, the method returns early so skipStory is not called again.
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
            // Clamps any overshoot to exactly 1 before skipping.
            skip.keepBtn.fillAmount = 1f;
            skipStory();
        }
    }

    /// <summary>
    /// Spawns wave _wave, waits until all enemies are gone, advances enemyWave and its move area,
    /// then waits for the player to reach triggerPoint. It then either starts the next wave or runs
    /// the clear sequence. Example: wave 1 spawns its group; once EnemyBox is empty, enemyWave
    /// becomes 2 and setMoveArea(2) runs, and when player x reaches 24, createWave(2) starts.
    /// </summary>
    IEnumerator createWave(int _wave)
    {
        // The player x to pass after the wave is cleared. With 0 there is no wait, as long as x is
        // already at or past 0.
        float triggerPoint = 0;
        switch (_wave)
        {
            case 0:
                // Wave 0 spawns no enemies, only the looping rain sound, so it moves on once
                // EnemyBox is empty and the player reaches x 10.
                AudioManager.Instance.PlayEA("s_raining", true);
                triggerPoint = 10;
                break;
            case 1:
                triggerPoint = 24;
                // Easy and Normal share one group; Hard and Expert add further enemies on top of
                // it.
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(0, 0), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(21, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(23, -1), Quaternion.identity);
                        CreateEnemy10(new Vector2(26, -1));
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(0, 0), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(21, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(24, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(25, -1), Quaternion.identity);
                        CreateEnemy10(new Vector2(26, -1));
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(0, 0), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(21, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(24, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(25, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(25, -1), Quaternion.identity);
                        CreateEnemy10(new Vector2(26, -1));
                        break;
                }
                break;
            case 2:
                triggerPoint = 25;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(11, 0), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(32, -2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(32, -1), Quaternion.identity);
                        CreateEnemy10(new Vector2(32, -1));
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(11, 0), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(32, -2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(32, -2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(32, -1), Quaternion.identity);
                        CreateEnemy10(new Vector2(32, -1));
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(11, 0), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(32, -2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(32, -2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(32, -2), Quaternion.identity);
                        CreateEnemy10(new Vector2(32, -1));
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(32, -2), Quaternion.identity);
                        break;
                }
                break;
            case 3:
                triggerPoint = 36;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(36, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(41, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(40, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(38, -1), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(36, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(41, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(40, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(40, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(38, -1), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(36, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(41, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(40, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(40, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(42, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(38, -1), Quaternion.identity);
                        break;
                }
                break;
            case 4:
                triggerPoint = 55;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(47, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(48, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(50, -1), Quaternion.identity);
                        CreateEnemy10(new Vector2(49, -1));
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(47, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(48, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(50, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(52, -1), Quaternion.identity);
                        CreateEnemy10(new Vector2(49, -1));
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(47, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(48, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(50, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(52, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(54, -1), Quaternion.identity);
                        CreateEnemy10(new Vector2(49, -1));
                        break;
                }
                break;
            case 5:
                // Wave 5 spawns nothing and starts the cutscene. Its trigger of 1800 lies far
                // beyond any x used in this level, so the routine waits there until skipStory
                // stops it and starts wave 6 directly.
                triggerPoint = 1800;
                showStory(storyStep);
                break;
            case 6:
                // Only the Enemy_19 instance is kept, so the boss bar can be bound to it and
                // reinforcements started. With an unlisted game mode nothing spawns and no
                // reinforcements start.
                GameObject bossObj = null;
                triggerPoint = 0;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        bossObj = Instantiate(EffectManager.Instance.Enemy_19, new Vector2(55, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(60, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(33, -1), Quaternion.identity);
                        break;
                    case gameMode.Normal:
                        bossObj = Instantiate(EffectManager.Instance.Enemy_19, new Vector2(55, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(60, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(33, -1), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        bossObj = Instantiate(EffectManager.Instance.Enemy_19, new Vector2(55, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(60, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(33, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(39, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(33, -1), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        bossObj = Instantiate(EffectManager.Instance.Enemy_19, new Vector2(55, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(60, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(33, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(33, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(33, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(33, -1), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(39, 2), Quaternion.identity);
                        break;
                }
                if (bossObj != null)
                {
                    // Binds the bar by name, which relies on skipStory having created and renamed
                    // it before this wave began.
                    bossObj.GetComponent<CharacterBase>().hpbarObj = GameObject.Find("BossHpbar");
                    // Calls SpawnEnemy immediately and then every 20 seconds.
                    InvokeRepeating("SpawnEnemy", 0, 20);
                }
                break;
        }
        //is all enemy dead
        //为0则检测区域
        while (GameManager.EnemyBox.Count > 0)
        {
            yield return null;
        }
        //check area
        enemyWave++;
        // After the last wave enemyWave is 7, which has no area entry, so the bounds are left
        // unchanged.
        if (enemyWave < enemyMaxWave)
        {
            setMoveArea(enemyWave);
        }
        // Blocks until the player's x reaches triggerPoint, checking once per frame.
        while (player.transform.position.x < triggerPoint)
        {
            yield return null;
        }
        //跳转
        if (enemyWave >= enemyMaxWave)
        {
            // Objects in CaptureBox must also be gone before the clear screen appears.
            while (GameManager.CaptureBox.Count > 0)
            {
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            //等待玩家落地完成动作  
            while (player.inAir) yield return null;
            while (player.ThisAction == Action.FallDown) yield return null;
            // Uses BarSet.removeThis when the bar has that component, and destroys the object
            // directly otherwise.
            if (BossHpbar != null)
            {
                BarSet barSet = BossHpbar.GetComponent<BarSet>();
                if (barSet != null)
                {
                    barSet.removeThis();
                }
                else
                {
                    Destroy(BossHpbar);
                }
            }
            pauseMenu.SetActive(false);//禁用暂停键
            AudioManager.Instance.PlayBGM("bgm_stageClear", false);
            player.setAnim("SetPose", true);
            GameObject clearObj = Instantiate(EffectManager.Instance.StageClear, topCanvas);
            clearObj.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade")
                .GetSiblingIndex());//点数升级界面在stageClear之上
            StageClear stageClear = clearObj.GetComponent<StageClear>();
            stageClear.nowStageNum = _stageNumber;
            stageClear.nextStageNum = nextLV;
            // Float casts avoid integer division. For example, hp 50 of maxHp 200 gives 0.25,
            // which the {0:P0} format shows as a whole percentage such as 25%.
            _leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
            stageClear._leftLife = string.Format("{0:P0}", _leftHP);
            _clearTime = Time.time - _stageTimer;
            stageClear._clearTime = GameManager.Instance.timeExchange(_clearTime);
            // Score earned in this stage only: the total minus the lastScore recorded at the
            // previous clear.
            _score = HeroState.State.score - HeroState.State.lastScore;
            stageClear._score = _score.ToString();
            stageClear._useItem = _useItemTime.ToString();
            // For example, 6 of 8 items gives "6(75%)". If _totalItems is 0, the float division
            // yields NaN or infinity rather than throwing.
            _destroyItemPer = (float)_destroyItems / (float)_totalItems;
            stageClear._destroyItem = string.Format("{0}({1:P0})", _destroyItems, _destroyItemPer);
            stageClear._hurtTime = _hurtTime.ToString();
            stageClear._dieTime = _dieTime;
            stageClear._maxCombo = _totalCombo.ToString();
            stageClear._comboLv = comboLv;
            stageClear._PDefence = _PDefenceTime.ToString();
            string reportDesrc = "";

            // Each difficulty passes its own number to reportScore and writes the result into that
            // mode's report on HeroState for _stageNumber. An unlisted mode shows "C" and writes
            // no evaluation.
            switch (GameManager.Instance.selectGameMode)
            {
                case gameMode.Easy:
                    reportDesrc = reportScore(280, stageClear);
                    stageClear._evaluate = reportDesrc;
                    GameManager.Instance.writeEvlauate(reportDesrc, HeroState.State.easyReport, _stageNumber);
                    break;
                case gameMode.Normal:
                    reportDesrc = reportScore(310, stageClear);
                    stageClear._evaluate = reportDesrc;
                    GameManager.Instance.writeEvlauate(reportDesrc, HeroState.State.normalReport, _stageNumber);
                    break;
                case gameMode.Hard:
                    reportDesrc = reportScore(320, stageClear);
                    stageClear._evaluate = reportDesrc;
                    GameManager.Instance.writeEvlauate(reportDesrc, HeroState.State.hardReport, _stageNumber);
                    break;
                case gameMode.Expert:
                    reportDesrc = reportScore(330, stageClear);
                    stageClear._evaluate = reportDesrc;
                    GameManager.Instance.writeEvlauate(reportDesrc, HeroState.State.expertReport, _stageNumber);
                    break;
                default:
                    stageClear._evaluate = "C";
                    Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                    break;
            }
            // Must come after _score is computed above, so the next stage measures its score from
            // this total.
            HeroState.State.lastScore = HeroState.State.score;

            checkPassLevelAchive();

            // Saves only when dataSlot holds a non-empty string.
            if (HeroState.State.dataSlot != "")
            {
                GameManager.Instance.saveGameData();
            }
        }
        else
        {
            // Next Wave
            StartCoroutine(createWave(enemyWave));
        }
    }


    /// <summary>
    /// Reinforcement tick run by InvokeRepeating from wave 6. It adds a difficulty-specific group
    /// only while the boss is the sole enemy left, so groups do not pile up while other enemies
    /// live. Once EnemyBox is empty it calls CancelInvoke with no arguments, which stops every
    /// Invoke on this component.
    /// </summary>
    void SpawnEnemy()
    {
        //等于1时为BOSS
        if (GameManager.EnemyBox.Count == 1 && GameManager.EnemyBox[0].ThisEnemyType == enemyType.BOSS)
        {
            // The Count == 1 test runs first, so EnemyBox[0] is only read when the list holds
            // exactly one entry.
            switch (GameManager.Instance.selectGameMode)
            {
                case gameMode.Easy:
                    Instantiate(EffectManager.Instance.Enemy_01, new Vector2(28, -3), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_09, new Vector2(28, -3), Quaternion.identity);
                    break;
                case gameMode.Normal:
                    Instantiate(EffectManager.Instance.Enemy_04, new Vector2(28, -3), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_14, new Vector2(28, -3), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_09, new Vector2(28, -3), Quaternion.identity);
                    break;
                case gameMode.Hard:
                    Instantiate(EffectManager.Instance.Enemy_14, new Vector2(60, -1), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_14, new Vector2(33, -1), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_16, new Vector2(39, 2), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_06, new Vector2(33, -1), Quaternion.identity);
                    break;
                case gameMode.Expert:
                    Instantiate(EffectManager.Instance.Enemy_14, new Vector2(33, -1), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_14, new Vector2(33, -1), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_06, new Vector2(33, -1), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_18, new Vector2(33, -1), Quaternion.identity);
                    Instantiate(EffectManager.Instance.Enemy_16, new Vector2(39, 2), Quaternion.identity);
                    break;
            }
        }
        else if (GameManager.EnemyBox.Count <= 0)
        {
            CancelInvoke();
        }
    }

    /// <summary>
    /// Starts storyLine(n) after stopping the current step. Steps call this as their last action,
    /// which stops the very routine making the call, so a step must not yield after calling it. It
    /// does nothing after a skip, so dialogue clicks arriving late have no effect.
    /// </summary>
    void showStory(int n)
    {
        if (isSkiped) return;
        if (storyRoutine != null) StopCoroutine(storyRoutine);
        storyRoutine = StartCoroutine(storyLine(n));
    }

    /// <summary>
    /// Runs one cutscene step and hands off to the next. Steps 0, 1, 4, 7, 8 and 9 move on by
    /// themselves, after the mask, movement or waits. Steps 2, 3, 5 and 6 move on when their
    /// dialogue is clicked, and step 10 ends the cutscene.
    /// </summary>
    IEnumerator storyLine(int step)
    {
        string centerTxt;

        switch (step)
        {
            case 0:
                //开始前剧情
                GameManager.Instance.StartMask(() =>
                    {
                        //Start前设置
                        player.h = player.v = 0;
                        GameManager.Instance.isControlLock = true;
                        GameManager.Instance.closeAllPanel();
                        pauseMenu.SetActive(false);
                        heroUI.alpha = 0;
                        stuff.SetActive(false);

                        storyCover.SetActive(true);

                        player.setAnim("Idle", true);
                        //摄像机移动到右侧后方
                        camFllow.position = new Vector2(37, 0);
                        cameraMove.follow = camFllow;
                        //玩家设置叶边坐标
                        player.transform.position = new Vector2(27.5f, -4);
                    },
                    () =>
                    {
                        AudioManager.Instance.StopBGM();
                        AudioManager.Instance.PlayBGM("bgm_start", true);
                        storyStep = 1;
                        showStory(storyStep);
                    },
                    0.5f, "#000000", true, false);
                break;
            case 1:
                //玩家向前移动
                var targetX = camFllow.position.x;
                // Keeps player.h at 1 until the player's x reaches the camera target's x, which is
                // 37 from step 0; from x 30 onward player.v is also set to 1.
                while (player.transform.position.x < targetX)
                {
                    player.h = 1;
                    if (player.transform.position.x >= 30)
                    {
                        player.v = 1;
                    }
                    yield return null;
                }
                player.h = player.v = 0;
                // Moves the camera target further right to frame the fox that appears at x 47.
                camFllow.position = new Vector2(42, 0);
                // 血狐由出现
                bloodFox = Instantiate(EffectManager.Instance.Enemy_19, new Vector2(47, -3.5f), Quaternion.identity).GetComponent<E_BossBloodFox>();
                bloodFox.noAI = true;
                var _foxRender = bloodFox.GetComponent<SpriteRenderer>();
                _foxRender.enabled = false;
                yield return new WaitForSeconds(0.5f);
                _foxRender.enabled = true;
                AudioManager.Instance.PlaySE("act_riseDragon");
                bloodFox.setAnim("HideReadyIn");
                yield return new WaitForSeconds(1);
                //切换到下一步
                showStory(2);
                break;
            case 2:
                bloodFox.setAnim("StandForward");
                centerTxt = lang.DL0_01;
                // clickAct on the returned dialogue advances the story, so this step waits for the
                // player's click.
                addDialoge(centerTxt, "bloodFox").clickAct = () =>
                {
                    showStory(3);
                };
                break;
            case 3:
                centerTxt = lang.DL0_02;
                addDialoge(centerTxt, "bloodFox").clickAct = () =>
                {
                    showStory(4);
                };
                break;
            case 4:
                // Closes the fox's line before the player's attack animation plays.
                if (dialoge != null) Destroy(dialoge.gameObject);
                bloodFox.setAnim("Idle");
                //X1打击
                player.setAnim("Attack_0");
                yield return new WaitForSeconds(0.5f);
                showStory(5);
                break;
            case 5:
                centerTxt = lang.DL0_03;
                addDialoge(centerTxt, "will").clickAct = () =>
                {
                    showStory(6);
                };
                break;
            case 6:
                if (dialoge != null) Destroy(dialoge.gameObject);
                bloodFox.setAnim("Attack_0");
                yield return new WaitForSeconds(1f);
                centerTxt = lang.DL0_04;
                addDialoge(centerTxt, "bloodFox").clickAct = () =>
                {
                    showStory(7);
                };
                break;
            case 7:
                centerTxt = lang.DL0_05;
                // A speakerless line using addDialoge's default branch: charSpeed 0, centered text
                // and no click icon. The story goes straight on to step 8, and the line stays up
                // until step 9 destroys it.
                addDialoge(centerTxt);
                dialoge.charSpeed = 0;
                dialoge.msgText.alignment = TextAlignmentOptions.Center;
                dialoge.showClickIcon = false;
                showStory(8);
                break;
            case 8:
                // Keeps player.h at 1 until the player's x reaches 41, then sets it to 0 and
                // starts the punch.
                while (player.transform.position.x < 41)
                {
                    player.h = 1f;
                    yield return null;
                }
                player.h = 0f;
                player.setAnim("BlastStraightPunch");
                AudioManager.Instance.PlaySE("act_riseDragon");
                bloodFox.setAnim("Attack_1");
                //单方位冲刺
                bloodFox.MyRB.velocity = new Vector2(-15, bloodFox.MyRB.velocity.y);
                showStory(9);
                break;
            case 9:
                if (dialoge != null) Destroy(dialoge.gameObject);
                // Waits, once per frame, until the two are within 2 units of each other on x.
                while (Mathf.Abs(player.transform.position.x - bloodFox.transform.position.x) > 2f)
                {
                    yield return null;
                }
                // Both attack clips are held at fixed points, normalized 0.65 and 0.60, with
                // animator speed 0 and zero velocity. The pose then stays frozen through the
                // one-second wait below.
                player.MyAnim.Play("BlastStraightPunch", 0, 0.65f);
                player.MyAnim.speed = 0;
                player.MyRB.velocity = Vector2.zero;
                bloodFox.MyAnim.Play("Attack_1", 0, 0.60f);
                bloodFox.MyAnim.speed = 0;
                bloodFox.MyRB.velocity = Vector2.zero;
                //顿帧
                var hitEffect = Instantiate(EffectManager.Instance.HitEff_3, player.transform);
                hitEffect.GetComponent<EffectBase>().inCache = false;
                hitEffect.transform.localPosition = new Vector2(1, 2);
                hitEffect.transform.localScale = Vector2.one * 3;
                GameManager.Instance.startFlash("#ffffff", 0.1f, 0f, 0.05f, 1f);
                GameManager.Instance.shakeCamera(3, 3, 0.005f);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.hit_prefactDefence);
                yield return new WaitForSeconds(1f);
                showStory(10);
                break;
            case 10:
                // The cutscene ends the same way a skip does: normal play is restored and wave 6
                // begins.
                skipStory();
                break;
        }
    }

    /// <summary>
    /// Replaces any open dialogue with a new one under anyCanvas and returns it so callers can set
    /// clickAct. For bloodFox and will, the box starts at the speaker's screen position from
    /// GameManager.w2sPos. Its endPos is then shifted: the fox gets +120 x, y 100 and the right
    /// side; the player gets -120 x, y 80 and the left side. Any other speaker gets a nameless
    /// left-side box.
    /// </summary>
    Dialoge addDialoge(string msg, string who = "", float vx = 10000, float vy = 10000)
    {
        // Only one dialogue exists at a time, held in the shared dialoge field that story steps
        // and skipStory also destroy.
        if (dialoge != null)
        {
            Destroy(dialoge.gameObject);
        }
        switch (who)
        {
            case "bloodFox":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                var bossPos = GameManager.w2sPos(bloodFox.transform.position);
                dialoge.startPos = bossPos;
                dialoge.endPos = new Vector2(dialoge.endPos.x + 120, 100f);
                dialoge.showText(msg,
                    lang.DL_name_bloodFox,
                    who,
                    "right"
                );
                return dialoge;
            case "will":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                var willPos = GameManager.w2sPos(player.transform.position);
                dialoge.startPos = willPos;
                dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 80f);
                dialoge.showText(msg,
                    lang.DL_name_will,
                    who,
                    "left"
                );
                return dialoge;
            default:
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.showText(msg,
                    "",
                    "",
                    "left"
                );
                return dialoge;
        }
    }
}
