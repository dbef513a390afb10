/*
 * Runs an endless survival arena. Start sets the arena bounds, music, wave counter UI and enemy
 * prefab pools, then starts createWave. Each createWave run asks spawnEnemyMap for the current
 * wave's list and spawns it with short random gaps. It then waits until GameManager.EnemyBox is
 * empty, reports the wave to HeroState, increments _surWave and restarts itself. The chosen
 * difficulty is saved at Start, forced to Normal, raised by spawnEnemyMap and restored in
 * OnDestroy.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class Level_Survive : LevelBase
{
    #region 波数系统
    public TextMeshProUGUI waveName;
    public TextMeshProUGUI waveTxt;
    public int thisSurviveWave;
    /// <summary>
    /// Assigning through this property, rather than the field, is what keeps the on-screen counter
    /// in step with the wave.
    /// </summary>
    public int _surWave
    {
        get
        {
            return thisSurviveWave;
        }
        set
        {
            thisSurviveWave = value;
            if (waveTxt != null)
            {
                waveTxt.text = thisSurviveWave.ToString();
            }
        }
    }
    #endregion

    protected override void langChange()
    {
        base.langChange();
        #region 波数系统
        // Guards against a language switch that arrives before Start has created the wave label.
        if (waveName != null)
        {
            waveName.text = lang.survival_round;
            waveName.font = lang.lang_Font;
        }
        #endregion
    }
    protected override void Start()
    {
        base.Start();

        #region 竞技场范围
        defaultArea = new Vector2(-8.8f, 16);
        area = new Vector2[] { defaultArea };
        enemyWave = 0;
        #endregion
        #region 保肃清

        isWatchClear = true;
        #endregion

        #region 背景音乐初始化
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_normalBoss", true);
        #endregion


        #region 初始化
        GameManager.Instance.closeAllPanel();
        pauseMenu.SetActive(true);
        #endregion

        #region 波数初始化
        waveName = Instantiate(EffectManager.Instance.EnemyWave, heroCanvas).GetComponent<TextMeshProUGUI>();
        // The counter is the child named "Text" of the instantiated wave prefab; without that
        // child this line throws.
        waveTxt = waveName.transform.Find("Text").GetComponent<TextMeshProUGUI>();
        waveName.text = lang.survival_round;
        waveName.font = lang.lang_Font;
        #endregion

        #region 边界初始化
        setMoveArea(0);
        #endregion

        #region 生存模式开始Logo
        Instantiate(EffectManager.Instance.SurviveStart, anyCanvas);
        #endregion

        #region 出怪列表初始化
        // The starting pool holds five enemy types. The enemyAdd lists are appended to it at waves
        // 11, 31 and 51.
        enemyBox = new List<GameObject>()
        {
            EffectManager.Instance.Enemy_01,
            EffectManager.Instance.Enemy_02,
            EffectManager.Instance.Enemy_03,
            EffectManager.Instance.Enemy_04,
            EffectManager.Instance.Enemy_05
        };
        enemyAdd1 = new List<GameObject>()
        {
            EffectManager.Instance.Enemy_06,
            EffectManager.Instance.Enemy_08,
            EffectManager.Instance.Enemy_09,
            EffectManager.Instance.Enemy_10,
            EffectManager.Instance.Enemy_11
        };
        enemyAdd2 = new List<GameObject>()
        {
            EffectManager.Instance.Enemy_12,
            EffectManager.Instance.Enemy_13,
            EffectManager.Instance.Enemy_14,
            EffectManager.Instance.Enemy_16
        };
        enemyAdd3 = new List<GameObject>()
        {
            EffectManager.Instance.Enemy_15_1,
            EffectManager.Instance.Enemy_18,

        };
        // Order matters here: spawnEnemyMap uses indexes 0, 1 and 2 as the fixed bosses of waves
        // 10, 20 and 30.
        bossAdd = new List<GameObject>()
        {
            EffectManager.Instance.Enemy_07,
            EffectManager.Instance.Enemy_15,
            EffectManager.Instance.Enemy_17
        };
        #endregion

        #region 难度初始化
        // Saves the player's chosen mode so OnDestroy can restore it, because the run starts at
        // Normal and spawnEnemyMap raises it.
        defaultGameMode = GameManager.Instance.selectGameMode;

        GameManager.Instance.selectGameMode = gameMode.Normal;
        #endregion

        #region 开始生成敌人
        _surWave = 1;
        // Start time of the run, used to compute the clear time in SurviveReport.
        _stageTimer = Time.time;
        // Started by name so createWave can stop and restart itself with the same string.
        StartCoroutine("createWave");
        #endregion
    }
    #region 出怪间隔&数量控制
    [Header("出怪难度")]
    public int waveAmount = 5;
    public int waveMaxAmount = 8;
    private List<GameObject> enemyBox;
    private List<GameObject> enemyAdd1;
    private List<GameObject> enemyAdd2;
    private List<GameObject> enemyAdd3;

    private List<GameObject> bossAdd;

    private IEnumerator createWave()
    {
        List<GameObject> spawnList = spawnEnemyMap(_surWave);

        foreach (GameObject prefab in spawnList)
        {
            // Each enemy spawns at a random x between -6 and 6, at height 5.
            GameObject enemy = Instantiate(prefab, new Vector2(Random.Range(-6f, 6f), 5), Quaternion.identity);
            CharacterBase charB = enemy.GetComponent<CharacterBase>();

            // Survival spawns get enemy type NULL and grant no experience, either while fighting
            // them or on their death.
            charB.MyEnemyType = enemyType.NULL;
            charB.addExp = 0;
            charB.deathExp = 0;

            yield return new WaitForSeconds(Random.Range(0f, 0.1f));
        }
        // Polls every frame until GameManager.EnemyBox is empty; the next wave does not start
        // before then.
        while (GameManager.EnemyBox.Count > 0)
        {
            yield return null;
        }

        #region 通关波数检验
        HeroState.State.checkSurviveWave(_surWave);
        #endregion

        // Incrementing through the property also updates the on-screen counter before the next run
        // reads the new wave.
        _surWave++;
        StopCoroutine("createWave");
        StartCoroutine("createWave");
    }
    /// <summary>
    /// This method changes state as it runs. It grows enemyBox in place at waves 11, 31 and 51, so
    /// calling it twice with those numbers would add the lists twice. It then adjusts the count and
    /// the difficulty, picks enemies at random and puts a boss in slot 0.
    /// </summary>
    private List<GameObject> spawnEnemyMap(int _waveNum)
    {
        #region 增加敌人种类
        switch (_waveNum)
        {
            case 11:
                enemyBox.AddRange(enemyAdd1);
                break;
            case 31:
                enemyBox.AddRange(enemyAdd2);
                break;
            case 51:
                enemyBox.AddRange(enemyAdd3);
                break;
        }
        #endregion

        #region 增加出怪数量
        if (_waveNum % 30 == 0)
        {
            if (waveAmount < waveMaxAmount)
            {
                waveAmount++;
            }

        }
        #endregion

        #region 增加难度 每50波
        // Every 50 waves the difficulty goes up one step: Easy, Normal, Hard, then Expert, where
        // it stays. Starting from the forced Normal, wave 50 gives Hard and wave 100 gives Expert.
        if (_waveNum % 50 == 0)
        {
            switch (GameManager.Instance.selectGameMode)
            {
                case gameMode.Expert:
                    break;
                case gameMode.Easy:
                    GameManager.Instance.selectGameMode = gameMode.Normal;
                    break;
                case gameMode.Normal:
                    GameManager.Instance.selectGameMode = gameMode.Hard;
                    break;
                case gameMode.Hard:
                    GameManager.Instance.selectGameMode = gameMode.Expert;
                    break;

                default:
                    GameManager.Instance.selectGameMode = gameMode.Normal;
                    break;
            }
        }
        #endregion

        #region 生成列表
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < waveAmount; i++)
        {
            // The integer Random.Range excludes its upper bound, so every type in the pool can be
            // picked, with repeats.
            int index_i = Random.Range(0, enemyBox.Count);
            list.Add(enemyBox[index_i]);
        }
        #endregion
        #region 添加boss
        // Slot 0 becomes a boss on multiples of 10. Waves 10, 20 and 30 get fixed bosses, and
        // later ones such as wave 40 pick any of the three at random. This relies on waveAmount
        // being at least 1.
        switch (_waveNum)
        {
            case 10:
                list[0] = bossAdd[0];
                break;
            case 20:
                list[0] = bossAdd[1];
                break;
            case 30:
                list[0] = bossAdd[2];
                break;
            default:
                if (_waveNum % 10 == 0)
                {
                    list[0] = bossAdd[Random.Range(0, bossAdd.Count)];
                }
                break;
        }
        #endregion

        return list;
    }
    private gameMode defaultGameMode;
    private void OnDestroy()
    {
        GameManager.Instance.selectGameMode = defaultGameMode;
    }
    #endregion
    /// <summary>
    /// Builds the results screen for the run: it plays the over music, hides the pause menu, fills
    /// a StageClear with the run statistics and saves the game.
    /// </summary>
    public override void SurviveReport()
    {
        AudioManager.Instance.PlayBGM("bgm_over", false);

        #region 隐藏暂停菜单
        pauseMenu.SetActive(false);
        #endregion


        #region 运行结算界面
        //竞技场结束运行的方法 关卡评价/保存游戏数据
        GameObject stageReport = Instantiate(EffectManager.Instance.StageClear, topCanvas);
        // Moves the report to the sibling index of the "Upgrade" child of the object tagged
        // TopCanvas; if either is missing, this line throws.
        stageReport.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
        StageClear sc = stageReport.GetComponent<StageClear>();
        sc._evaluate = "C";
        sc.nowStageNum = _stageNumber;
        #endregion

        #region 关卡数据
        sc._surWave = _surWave.ToString();
        sc._maxCombo = _totalCombo.ToString();
        sc._comboLv = comboLv;
        sc._killEnemys = _killEnemys.ToString();

        sc._hurtTime = _hurtTime.ToString();
        sc._dieTime = _dieTime;
        sc._useItem = _useItemTime.ToString();
        sc._PDefence = _PDefenceTime.ToString();
        // Elapsed time since Start set _stageTimer, formatted by timeExchange.
        _clearTime = Time.time - _stageTimer;
        sc._clearTime = GameManager.Instance.timeExchange(_clearTime);
        // The score for this run is the difference between the current score and lastScore.
        _score = HeroState.State.score - HeroState.State.lastScore;
        sc._score = _score.ToString();
        #endregion
        #region 保存游戏
        // Saves only when a data slot name is set.
        if (HeroState.State.dataSlot != "")
        {
            GameManager.Instance.saveGameData();
        }
        #endregion

    }
}
