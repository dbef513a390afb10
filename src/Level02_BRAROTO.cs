/*
 * Runs a six-wave combat stage and its clear screen. Start fixes the default and per-wave move
 * areas, switches music, records the start time and item count for statistics, and launches
 * createWave(0). Each createWave call spawns its wave's enemies for the selected difficulty and
 * waits for GameManager.EnemyBox to empty. It then advances enemyWave and the move area, waits for
 * the player to pass the wave's trigger x, and starts a new coroutine for the next wave. After the
 * last wave it waits for the player to settle, fills a StageClear panel from the inherited
 * counters, records a grade, may unlock an illustration and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 第三關Stage-1
/// </summary>
public class Level02_BRAROTO : LevelBase
{
    /// <summary>
    /// Stage number given to the clear screen as the stage that follows.
    /// </summary>
    private int nextLV = 3;

    protected override void Start()
    {
        base.Start();

        defaultArea = new Vector2(-8.9f, 125f);
        area = new Vector2[] {
            new Vector2(4.7f,27.5f),//點1
            new Vector2(4.7f,27.5f),//點2
            new Vector2(32.2f,27f),//點3
            new Vector2(45.9f,27f),//點4
            new Vector2(55.3f,18.1f),//點5
            new Vector2(72.0f,42.5f)//點6
        };
        enemyWave = 0;
        // Taking the wave count from the area array ties the two together: adding or removing an
        // entry changes how many waves createWave runs before the clear branch.
        enemyMaxWave = area.Length;
        isWatchClear = true;
        //音樂開啟
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_01",true);
        GameManager.Instance.closeAllPanel();
        pauseMenu.SetActive(true);
        // The first wave's area is set here before its coroutine starts; each later one is set
        // inside createWave once the previous wave is cleared.
        setMoveArea(enemyWave);
        StartCoroutine(createWave(enemyWave));
        //開始計時
        showStageTxt();
        // The start time and item total taken here are the baselines for the clear time and
        // destroyed-item percentage computed at the end.
        _stageTimer = Time.time;
        _totalItems = GameManager.ItemBox.Count;
    }
    /// <summary>
    /// 生怪流程
    /// </summary>
    /// <param name="_wave"></param>
    /// <returns></returns>
    IEnumerator createWave(int _wave)
    {
        // The player x that must be reached after this wave is cleared before the next one starts.
        // Wave 0 spawns nothing here, and wave 5 uses 0.
        float triggerPoint=0;
        switch (_wave)
        {
            case 0: triggerPoint = 28; break;
            case 1:
                triggerPoint = 40;
                // Easy and Normal share one roster, while Hard and Expert swap in or add enemies.
                // A mode not listed spawns nothing for the wave.
                switch (GameManager.Instance.selectGameMode)
                {
                    default: break;
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(16f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(34f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(34f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(34f, -4f), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(16f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(34f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(34f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(34f, -4f), Quaternion.identity);

                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(16f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(35f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(34f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(34.5f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(36f, -4f), Quaternion.identity);
                        break;

                }
                break;
            case 2:
                triggerPoint = 58;
                switch (GameManager.Instance.selectGameMode)
                {
                    default: break;
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(55f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(55f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(55f, -4f), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(55f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(55f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(55f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(57f, -4f), Quaternion.identity);

                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(55f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(55f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(55f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(56f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(57f, -4f), Quaternion.identity);

                        break;

                }

                break;
            case 3:
                triggerPoint = 68;
                switch (GameManager.Instance.selectGameMode)
                {
                    default: break;
                    case gameMode.Easy:
                    case gameMode.Normal:

                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(68, 0.3f), Quaternion.identity);
                        break;
                    case gameMode.Hard:

                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(68, 0.3f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(68, 0.3f), Quaternion.identity);
                        break;
                    case gameMode.Expert:

                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(68, 0.3f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(68.5f, 0.3f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(69f, 0.3f), Quaternion.identity);

                        break;

                }
                break;
            case 4:
                triggerPoint = 82;
                switch (GameManager.Instance.selectGameMode)
                {
                    default: break;
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(57f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(57f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(57f, -4f), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(57f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(57f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(57f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(73.8f, 3f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(57f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(57f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(57f, -4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(73.8f, 3f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(74f, 3f), Quaternion.identity);
                        break;

                }
                break;
            case 5:
                triggerPoint = 0;
                switch (GameManager.Instance.selectGameMode)
                {
                    default: break;
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(95, 4.2f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(95, 4.2f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(100, 0.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(100, 0.5f), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(95, 4.2f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(95, 4.2f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(100, 0.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(70, 0.3f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(95, 4.2f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(95, 4.2f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(100, 0.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(70, 0.3f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(70, 0.3f), Quaternion.identity);
                        break;

                }
                break;
        }
        //---處理生怪流程---
        while (GameManager.EnemyBox.Count > 0)
        {
            // Polled once per frame until every tracked enemy is gone. A wave that spawned
            // nothing, such as wave 0 here, passes straight through if the box is already empty.
            yield return null;
        }

        // enemyWave is advanced before waiting on the trigger, so the next area opens as soon as a
        // wave is cleared. Clearing wave 5 makes it 6, equal to enemyMaxWave, so no area is set
        // and the clear branch below runs.
        if (++enemyWave < enemyMaxWave)
        {
            setMoveArea(enemyWave);//設定下一波區域
        }
        while (player.transform.position.x < triggerPoint)
        {
            // With wave 5's trigger at 0, this wait ends at once unless the player stands left of
            // x 0.
            yield return null;
        }
        if (enemyWave < enemyMaxWave)
        {
            // Each wave runs in its own coroutine; this one finishes after starting the next.
            StartCoroutine(createWave(enemyWave));
        }
        else//播放結算動畫
        {
            // Before results: wait for the capture box to empty, one more second, then for the
            // player to land and leave FallDown, so the victory pose starts from a standing state.
            while (GameManager.CaptureBox.Count > 0)
            {
                yield return null;
            }
            yield return new WaitForSeconds(1f);
            //等待在空中的人回到地面
            while (player.inAir)
            {
                yield return null;
            }
            while (player.ThisAction == Action.FallDown)
            {
                yield return null;
            }
            pauseMenu.SetActive(false);
            AudioManager.Instance.PlayBGM("bgm_stageClear", false);
            //Win
            player.setAnim("SetPose", true);
            //結算畫面出現。
            GameObject stageClear = Instantiate(EffectManager.Instance.StageClear, topCanvas);
            // Inserting at the Upgrade panel's sibling index places the clear screen just before
            // Upgrade, so Upgrade draws above it.
            stageClear.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
            StageClear s = stageClear.GetComponent<StageClear>();
            s.nowStageNum = _stageNumber;
            s.nextStageNum = nextLV;

            // Remaining HP fraction: 75 of 100 gives 0.75, which P0 shows as a whole percentage
            // (75%, spacing depends on culture).
            _leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
            s._leftLife = string.Format("{0:P0}", _leftHP);
            _clearTime = Time.time - _stageTimer;
            s._clearTime = GameManager.Instance.timeExchange(_clearTime);
            // Stage score is the gain since lastScore, which the previous level set on exit: 1500
            // now and 1000 then gives 500.
            _score = HeroState.State.score - HeroState.State.lastScore;
            s._score = _score.ToString();
            s._useItem = _useItemTime.ToString();
            // Destroyed share against the count taken at Start: 3 of 12 items gives "3(25%)".
            _destroyItemPer = (float)_destroyItems / (float)_totalItems;
            s._destroyItem = string.Format("{0}({1:P0})", _destroyItems, _destroyItemPer);
            s._hurtTime = _hurtTime.ToString();
            s._dieTime = _dieTime;
            s._maxCombo = _totalCombo.ToString();
            s._comboLv = comboLv;
            s._PDefence = _PDefenceTime.ToString();
            string evaluate = "";
            // Difficulty picks the value passed to reportScore (120 for Easy and Normal, 150 for
            // Hard, 180 for Expert). It also picks which HeroState report receives the grade under
            // this stage number. Any other mode gets a fixed "C" and writes no report.
            switch (GameManager.Instance.selectGameMode)
            {
                case gameMode.Easy:
                    evaluate = reportScore(120f, s);
                    s._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate, HeroState.State.easyReport, _stageNumber);
                    break;
                case gameMode.Normal:
                    evaluate = reportScore(120f, s);
                    s._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate, HeroState.State.normalReport, _stageNumber);
                    break;
                case gameMode.Hard:
                    evaluate = reportScore(150f, s);
                    s._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate, HeroState.State.hardReport, _stageNumber);
                    break;
                case gameMode.Expert:
                    evaluate = reportScore(180f, s);
                    s._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate, HeroState.State.expertReport, _stageNumber);
                    break;
                default:
                    s._evaluate = "C";
                    Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                    break;
            }
            //存取分數
            HeroState.State.lastScore = HeroState.State.score;
            //解除圖鑑
            int CG_ID = 1;
            // Illustration 1 unlocks only if it is still locked and HP is at its maximum at this
            // moment.
            if (HeroState.State.illustrate[CG_ID] == false && HeroState.State.hp >= HeroState.State.maxHp) { HeroState.State.unlockCG(CG_ID, false); }
            checkPassLevelAchive();
            // Saving is skipped when dataSlot is the empty string.
            if (HeroState.State.dataSlot != "")
            {
                GameManager.Instance.saveGameData();
            }

        }
    }
}
