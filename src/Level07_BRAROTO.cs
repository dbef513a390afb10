/*
 * Runs one stage as a chain of enemy waves and ends it with a stage-clear report. Start sets the
 * per-wave area table, the music and the panels, calls setMoveArea for wave 0 and launches
 * createWave(0). Each createWave run spawns its wave's enemies for the chosen difficulty and waits
 * until GameManager.EnemyBox is empty. It then advances the shared enemyWave counter and waits for
 * the player to pass an x threshold before starting the next run and ending itself. After the last
 * wave the same run waits for CaptureBox to empty, then fills a StageClear panel with this stage's
 * numbers, records a grade, may unlock an illustration and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Level07_BRAROTO : LevelBase
{
    /// <summary>
    /// Passed to the StageClear panel as nextStageNum; it plays no part in the wave logic.
    /// </summary>
    int nextLV = 8;

    // Use this for initialization
    protected override void Start()
    {
        // Runs before the fields below are assigned, so anything the base Start does with
        // defaultArea or area sees their earlier values.
        base.Start();

        defaultArea = new Vector2(-8.9f, 95f);
        // One entry per wave index, 0 through 7; setMoveArea reads them by that index.
        // enemyMaxWave comes from this array's length, so adding or removing an entry changes how
        // many waves run. createWave's switch needs a matching case, because an index with no case
        // spawns nothing and gets a threshold of 0.
        area = new Vector2[] { 
            new Vector2(-8.9f, 41f), 
            new Vector2(-8.9f, 41f), 
            new Vector2(1f, 44.5f), 
            new Vector2(29.6f, 29f) ,
            new Vector2(42.5f, 29f), 
            new Vector2(45f, 41f),
            new Vector2(55f, 31f),
            new Vector2(55f, 31f)
        };
        enemyWave = 0;
        // With eight entries this is 8, so waves 0 to 7 are spawned.
        enemyMaxWave = area.Length;

        isWatchClear = true;

        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_05");

        GameManager.Instance.closeAllPanel();
        pauseMenu.SetActive(true);

        // Only wave 0's area is set here; each later wave's area is set inside createWave once the
        // previous wave is cleared.
        setMoveArea(enemyWave);
        // Only this one call starts the chain; every later wave is started by the run before it,
        // so only one run is active at a time.
        StartCoroutine(createWave(enemyWave));

        showStageTxt();
        // Start time kept for the clear time computed at the end of the stage.
        _stageTimer = Time.time;
        // Item count taken at stage start; it is the denominator for the destroyed-item percentage
        // on the clear screen.
        _totalItems = GameManager.ItemBox.Count;
    }

    /// <summary>
    /// Spawns wave _wave, then waits for the spawned enemies to be cleared. The triggerPoint chosen
    /// here is not used for this wave. It is the x position the player must reach before wave
    /// _wave+1 spawns. Example: wave 0 spawns nothing and sets 28. Once EnemyBox is empty,
    /// enemyWave becomes 1 and setMoveArea(1) runs, and when the player's x reaches 28
    /// createWave(1) starts.
    /// </summary>
    IEnumerator createWave(int _wave)
    {
        float triggerPoint = 0;

        switch (_wave)
        {
            // Wave 0 spawns no enemies; it only sets the threshold for wave 1.
            case 0:
                triggerPoint = 28;
                break;
            case 1:
                triggerPoint = 40;
                // Easy, Normal and Hard share one spawn list here and Expert has its own. Any
                // other mode value spawns nothing but still keeps the threshold, so the chain
                // keeps going.
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        //1红1黑1黄
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(34, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(10, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(10, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(10, -3), Quaternion.identity);
                        break;
                    // Expert adds an Enemy_06 at the same spot as the Enemy_08.
                    case gameMode.Expert:
                        //2黑1黄
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(34, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(34, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(10, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(10, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(10, -3), Quaternion.identity);
                        break;
                    default:
                        break;
                }
                break;
            case 2:
                triggerPoint = 41;
                // The spawns are split between x 25 and x 49, so part of this wave starts farther
                // ahead of the player.
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        //1绿1黑1红
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(25, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_11, new Vector2(25, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(49, 0), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(49, 0), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        //1绿1黄1黑1红
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(25, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_10, new Vector2(25, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(49, 0), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(49, 0), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(49, 0), Quaternion.identity);
                        break;
                    default:
                        break;
                }
                break;
            case 3:
                triggerPoint = 55;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        //3绿1红
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(52, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(52, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(52, 3), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        //2黑1绿1黄1红
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(52, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(52, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(52, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(52, 3), Quaternion.identity);
                        break;
                    default:
                        break;
                }
                break;
            case 4:
                triggerPoint = 65;
                switch (GameManager.Instance.selectGameMode)
                {
                    // Wave 4 is the only wave where Hard has its own list. Easy and Normal get
                    // Enemy_11 and Enemy_04, and Hard swaps in Enemy_10 and Enemy_05.
                    case gameMode.Easy:
                    case gameMode.Normal:
                        //1绿1红1红1黄
                        Instantiate(EffectManager.Instance.Enemy_11, new Vector2(68, 3), Quaternion.identity);//绿
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(68, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(68, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(68, 3), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        //1绿1红1红1黄
                        Instantiate(EffectManager.Instance.Enemy_10, new Vector2(68, 3), Quaternion.identity);//绿
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(68, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(68, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(68, 3), Quaternion.identity);
                        break;
                    // Expert uses the Easy/Normal green type, Hard's Enemy_05, and adds an
                    // Enemy_09.
                    case gameMode.Expert:
                        //1绿2红1黄1黑
                        Instantiate(EffectManager.Instance.Enemy_11, new Vector2(68, 3), Quaternion.identity);//绿
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(68, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(68, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(68, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(68, 3), Quaternion.identity);
                        break;
                    default:
                        break;
                }
                break;
            case 5:
                triggerPoint = 66;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        //2红1黄1绿
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(55, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(55, 3), Quaternion.identity);
                        // This wave spawns at three x positions (55, 76, 78) rather than one
                        // shared point.
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(76, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_10, new Vector2(78, 3), Quaternion.identity);
                        break;
                    case gameMode.Expert:                        
                        //2红1黑1黄1绿
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(55, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(55, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(55, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(76, 3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_11, new Vector2(78, 3), Quaternion.identity);
                        break;
                    default:
                        break;
                }
                break;
            case 6:
                triggerPoint = 67;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        //1红1黄1绿1蓝
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_10, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(89, 2), Quaternion.identity);
                        break;
                    case gameMode.Expert:                        
                        //1红1黄1绿1黑1蓝
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_10, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(89, 2), Quaternion.identity);
                        break;
                    default:
                        break;
                }
                break;
            case 7:
                // For the last wave enemyWave reaches enemyMaxWave after clearing, so this
                // threshold only holds the victory sequence until the player's x is at least 0.
                triggerPoint = 0;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        //1白1黄1绿1红2蓝
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_10, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(90, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(90, 2), Quaternion.identity);
                        break;
                    case gameMode.Expert:                        
                        //1白1黄1绿1红2蓝1白
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_10, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(89, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(90, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(90, 2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(90, 2), Quaternion.identity);
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }

        #region 等待清理完毕后下一波生成
        // The do-while lets at least one frame pass before the EnemyBox count is first checked,
        // and then waits until the count reaches zero.
        do
        {
            yield return null;//等待时间为本段结束，添加怪物
        } while (GameManager.EnemyBox.Count > 0);//怪物计数为0

        // enemyWave is shared with Start and with every createWave run, so it always holds the
        // index of the wave about to come next.
        enemyWave++;//开始后一段
        // The guard keeps setMoveArea from getting index 8, one past the last entry of area, once
        // the final wave is cleared.
        if (enemyWave < enemyMaxWave) setMoveArea(enemyWave);

        // Also yields at least one frame, then holds until the player's x reaches this wave's
        // triggerPoint.
        do
        {
            yield return null;//不到触发点一直等
        } while (player.transform.position.x < triggerPoint);

        // A new coroutine is started for the next wave, and yield break ends this one. Without the
        // break, this run would also fall through into the victory code.
        if (enemyWave < enemyMaxWave)
        {
            StartCoroutine(createWave(enemyWave));
            yield break;
        }
        #endregion

        #region 等待所有怪物死亡
        // Reached only after the last wave. It waits for GameManager.CaptureBox, a separate
        // collection from EnemyBox, to empty, then pauses one more second.
        do
        {
            yield return null;//等待时间为本段结束，添加怪物
        } while (GameManager.CaptureBox.Count > 0);//怪物计数为0
        yield return new WaitForSeconds(1);

        #endregion

        #region 游戏胜利
        // The player must be on the ground and out of FallDown before the clear pose is forced;
        // otherwise the pose would start mid-air or mid-fall.
        while (player.inAir)
        {
            yield return null;
        }
        while (player.ThisAction == Action.FallDown)
        {
            yield return null;
        }
        // Pause menu is hidden so the stage cannot be paused once the clear sequence starts.
        pauseMenu.SetActive(false);
        AudioManager.Instance.PlayBGM("bgm_stageClear", false);

        // The second argument is the forced-lock flag described in the code's own comment.
        player.setAnim("SetPose", true);//两个参数：动画、是否强制锁定

        GameObject stageClear = Instantiate(EffectManager.Instance.StageClear, topCanvas);
        // Gives the new panel the sibling index of the "Upgrade" child of the object tagged
        // TopCanvas. If that is the same parent as topCanvas, Upgrade shifts one later and draws
        // over the panel. A missing tag or child makes this line throw.
        stageClear.transform.SetSiblingIndex( GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex() );

        StageClear stc = stageClear.GetComponent<StageClear>();
        stc.nowStageNum = _stageNumber;
        stc.nextStageNum = nextLV;

        //计算数据库
        _leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
        // Remaining HP as a fraction, formatted with P0 as a whole percent in the current culture.
        // Example: hp 30 of maxHp 40 gives 0.75, shown as 75%.
        stc._leftLife = string.Format("{0:P0}", _leftHP);

        // Seconds since Start, turned into display text by timeExchange.
        _clearTime = Time.time - _stageTimer;
        stc._clearTime = GameManager.Instance.timeExchange(_clearTime);

        // Only the score gained during this stage. lastScore is moved up to the current score
        // further down, so the next stage counts from here.
        _score = HeroState.State.score - HeroState.State.lastScore;

        stc._score = _score.ToString();

        stc._useItem = _useItemTime.ToString();

        // Example: 6 items destroyed out of 8 at start gives 0.75, shown as "6(75%)".
        _destroyItemPer = (float)_destroyItems / (float)_totalItems;
        stc._destroyItem = string.Format("{0}({1:P0})", _destroyItems, _destroyItemPer);

        stc._hurtTime = _hurtTime.ToString();

        stc._dieTime = _dieTime;

        stc._maxCombo = _totalCombo.ToString();

        stc._comboLv = comboLv;

        stc._PDefence = _PDefenceTime.ToString();

        string evaluate = "";
        // reportScore gets a per-difficulty number: 210 for Easy and Normal, 220 for Hard, 240 for
        // Expert. Its grade goes on the panel and is written into that difficulty's report under
        // _stageNumber. Any other mode shows "C" and writes no report.
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                evaluate = reportScore(210f, stc);
                stc._evaluate = evaluate;
                GameManager.Instance.writeEvlauate(evaluate, HeroState.State.easyReport, _stageNumber);
                break;
            case gameMode.Normal:
                evaluate = reportScore(210f, stc);
                stc._evaluate = evaluate;
                GameManager.Instance.writeEvlauate(evaluate, HeroState.State.normalReport, _stageNumber);
                break;
            case gameMode.Hard:
                evaluate = reportScore(220f, stc);
                stc._evaluate = evaluate;
                GameManager.Instance.writeEvlauate(evaluate, HeroState.State.hardReport, _stageNumber);
                break;
            case gameMode.Expert:
                evaluate = reportScore(240f, stc);
                stc._evaluate = evaluate;
                GameManager.Instance.writeEvlauate(evaluate, HeroState.State.expertReport, _stageNumber);
                break;
            default:
                stc._evaluate = "C";
                Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                break;
        }

        // This must come after _score is computed above, or this stage's gain would read as zero.
        HeroState.State.lastScore = HeroState.State.score;

        // Illustration index 6 is unlocked only if it is still locked and _PDefenceTime reached at
        // least 5 during this stage.
        int cgNum = 6;//三叶草开始

        if (!HeroState.State.illustrate[cgNum])
        {
            if (_PDefenceTime >= 5)
            {
                HeroState.State.unlockCG(cgNum);
            }
        }

        checkPassLevelAchive();//自动签过成就

        // Skips saving when dataSlot is the empty string, so no save is written without a slot.
        if (HeroState.State.dataSlot != "") GameManager.Instance.saveGameData();

        #endregion
    }
}
