/*
 * Runs this stage as a chain of enemy waves that each lock the player into a movement range, then
 * shows the results screen when the last wave is cleared. Start sets the ranges, music and UI,
 * notes the start time and the item count, and launches createWave for wave 0. Each createWave
 * call spawns enemies based on difficulty and waits until EnemyBox is empty. It then advances
 * enemyWave, opens the next range, waits for the player to pass an x trigger, and starts the next
 * call. After the final wave it grades the run, unlocks a CG, checks achievements and saves, using
 * counters shared through LevelBase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level03_BRAROTO : LevelBase {
    /// <summary>
    /// Passed to the results screen as the next stage number; not used for loading here.
    /// </summary>
    int nextLV = 4;                                               //下一关序数

    protected override void Start() {
        base.Start();
        defaultArea = new Vector2(-8.9f, 110);
        // Indexed by wave number through setMoveArea. Its length also sets how many waves run, so
        // each entry needs a matching case in createWave, or that wave spawns nothing and has a
        // trigger of 0.
        area = new Vector2[] {                                    //玩家行动区间
            new Vector2(-8.9f, 41f),
            new Vector2(-8.9f, 41f),
            new Vector2(32f, 27.5f),
            new Vector2(46, 27),
            new Vector2(73, 27.5f)
        };
        enemyWave = 0;
        // With five entries, waves 0 to 4 run and the last case handled is 4.
        enemyMaxWave = area.Length;                            //设置敌人最大波数
        isWatchClear = true;                                   //启用镜头追踪锁
        //播放BGM
        AudioManager.Instance.StopBGM();
        // Both audio channels are stopped before the stage music starts, so nothing from the
        // previous screen carries over.
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_01", true);
        //已进入正式游戏,有原输入状态激活则关闭
        GameManager.Instance.closeAllPanel();
        pauseMenu.SetActive(true);
        // The range for wave 0 must be set before the wave coroutine starts, because the coroutine
        // only sets ranges for later waves.
        setMoveArea(enemyWave);                               //根据波数设置玩家行动区间
        StartCoroutine(createWave(enemyWave));                //激活第一波敌人
        showStageTxt();                                       //渐显关卡信息文本并渐变
        // Both values are snapshots for the results screen: elapsed clear time, and the
        // denominator of the destroyed-item percentage.
        _stageTimer = Time.time;
        _totalItems = GameManager.ItemBox.Count;
    }

    /// <summary>
    /// Spawns one wave, then waits for the field to clear and for the player to move forward before
    /// it starts the next wave. Each call starts at most one successor, so only one wave chain
    /// runs.
    /// </summary>
    IEnumerator createWave(int _wave) {
        // The player must reach this world x after the wave is cleared before the next wave
        // spawns. Wave 4 uses 0, so it passes as soon as the player's x is 0 or more.
        float triggerPoint = 0; //下一波敌人创建的触发点
        switch (_wave) {
            // Wave 0 creates no enemies, so its clear check depends only on what EnemyBox already
            // holds when the coroutine first runs.
            case 0:
                triggerPoint = 11;
                break;
            case 1://根据难度创建敌人
                triggerPoint = 41;
                // Easy and Normal fall through to the same spawns. Hard swaps one enemy type, and
                // Expert adds a fifth spawn on top of the Hard set.
                switch (GameManager.Instance.selectGameMode) {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(-1.5f, 4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(-1f, 4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(22.5f, -2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(23f, -2), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(-1.5f, 4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-1f, 4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(22.5f, -2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(23f, -2), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(-1.5f, 4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-1f, 4f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(22.5f, -2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(23f, -2), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(23f, -2), Quaternion.identity);
                        break;
                }
                break;
            case 2:
                // Spawns are placed ahead of the current range, so these enemies wait further
                // along the stage.
                triggerPoint = 57;
                switch (GameManager.Instance.selectGameMode) {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(26, -1.8f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(48, 0.6f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(48.5f, 0.6f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(49, 0.6f), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(26, -1.8f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(48, 0.6f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(48.5f, 0.6f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(49, 0.6f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(26, -1.8f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(26, -1.8f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(48, 0.6f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(48.5f, 0.6f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(49, 0.6f), Quaternion.identity);
                        break;
                }
                break;
            case 3:
                triggerPoint = 83;
                switch (GameManager.Instance.selectGameMode) {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(48, 0.6f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(65.5f, -2.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(66, -2.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(66.5f, -2.5f), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(48, 0.6f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(65.5f, -2.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(66, -2.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(66.5f, -2.5f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(48, 0.6f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(48, 0.6f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(65.5f, -2.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(66, -2.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(66.5f, -2.5f), Quaternion.identity);
                        break;
                }
                break;
            case 4:
                triggerPoint = 0;
                switch (GameManager.Instance.selectGameMode) {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(70, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(96, -1.8f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(96.5f, -1.8f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(97, -1.8f), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(70, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(96, -1.8f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(96.5f, -1.8f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(97, -1.8f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(70, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(70, -3), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(96, -1.8f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(96.5f, -1.8f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(97, -1.8f), Quaternion.identity);
                        break;
                }
                break;
        }
        //等待敌人全部死亡后进行下一波判定
        while (GameManager.EnemyBox.Count > 0)
            yield return null;
        // enemyWave is raised before the position wait, so the next range opens as soon as the
        // field is clear. For example, after wave 0 clears, setMoveArea(1) runs, then the player
        // must reach x 11 before wave 1 spawns.
        enemyWave++;
        //还有下一波则设置玩家行动区间
        if (enemyWave < enemyMaxWave)
            setMoveArea(enemyWave);            //设置玩家行动区间
        //等待玩家到达触发点
        while (player.transform.position.x < triggerPoint)
            yield return null;
        //创建下一波
        if (enemyWave < enemyMaxWave)
            StartCoroutine(createWave(enemyWave));
        //等待全灭,以防有杂兵残留
        else {
            // Only the final wave waits on CaptureBox, so the results never appear while a
            // captured enemy still exists.
            while (GameManager.CaptureBox.Count > 0)
                yield return null;
            // The pause and the two checks that follow let the player land and finish falling
            // before the clear pose is set.
            yield return new WaitForSeconds(1.0f);
            //等待人物落地
            while (player.inAir)
                yield return null;
            while (player.ThisAction == Action.FallDown)
                yield return null;
            //关卡结束，禁用PauseMenu
            pauseMenu.SetActive(false);
            //播放过关音效
            AudioManager.Instance.PlayBGM("bgm_stageClear", false);
            // The stage-clear music and pose start once the player is settled.
            player.setAnim("SetPose", true);
            //创建过关特效
            var g = Instantiate(EffectManager.Instance.StageClear, topCanvas);
            // Moving the effect to Upgrade's sibling index places it just before Upgrade in the
            // TopCanvas order, so Upgrade draws over it.
            g.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
            StageClear stageClear = g.GetComponent<StageClear>();
            //计算过关数据
            stageClear.nowStageNum = _stageNumber;
            stageClear.nextStageNum = nextLV;
            // Remaining HP as a fraction. For example, 30 of 120 gives 0.25, which P0 shows as a
            // whole percentage, 25%.
            _leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
            stageClear._leftLife = string.Format("{0:P0}", _leftHP);
            // Time since Start, converted to display text by timeExchange.
            _clearTime = Time.time - _stageTimer;
            stageClear._clearTime = GameManager.Instance.timeExchange(_clearTime);
            // Counts only points earned in this stage. lastScore is moved up to score after
            // grading, so the next stage starts counting from here.
            _score = HeroState.State.score - HeroState.State.lastScore;
            stageClear._score = _score.ToString();
            stageClear._useItem = _useItemTime.ToString();
            // Items destroyed against the count taken at Start. For example, 3 of 4 gives 0.75,
            // shown as "3(75%)".
            _destroyItemPer = (float)_destroyItems / (float)_totalItems;
            stageClear._destroyItem = string.Format("{0}({1:P0})", _destroyItems, _destroyItemPer);
            stageClear._hurtTime = _hurtTime.ToString();
            stageClear._dieTime = _dieTime;
            stageClear._maxCombo = _totalCombo.ToString();
            stageClear._comboLv = comboLv;
            stageClear._PDefence = _PDefenceTime.ToString();
            // The grade string is both shown on screen and written into the report for the chosen
            // difficulty at this stage number.
            string evaluate = "";
            // Easy and Normal pass 120 to reportScore, Hard 150 and Expert 160. Each result goes
            // into that mode's own report.
            switch (GameManager.Instance.selectGameMode) {
                case gameMode.Easy:
                    evaluate = reportScore(120, stageClear);
                    stageClear._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate, HeroState.State.easyReport, _stageNumber);
                    break;
                case gameMode.Normal:
                    evaluate = reportScore(120, stageClear);
                    stageClear._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate, HeroState.State.normalReport, _stageNumber);
                    break;
                case gameMode.Hard:
                    evaluate = reportScore(150, stageClear);
                    stageClear._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate, HeroState.State.hardReport, _stageNumber);
                    break;
                case gameMode.Expert:
                    evaluate = reportScore(160, stageClear);
                    stageClear._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate, HeroState.State.expertReport, _stageNumber);
                    break;
                // With no recognized difficulty the screen shows "C" and no report is written. The
                // score transfer, CG check, achievements and save below still run.
                default:
                    stageClear._evaluate = "C";
                    Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                    break;
            }
            //为防止连打进入第二关，在此进行分数转移
            HeroState.State.lastScore = HeroState.State.score;
            //解锁CG
            int _cgIndex = 2;
            // CG 2 unlocks only when every item counted at Start was destroyed. An unlock already
            // made is not touched again.
            if (!HeroState.State.illustrate[_cgIndex])
                if (_destroyItems >= _totalItems)
                    HeroState.State.unlockCG(_cgIndex, false);
            //整关统计成就
            checkPassLevelAchive();
            //同步存桉，用于随时保存意外中断游戏的内容
            if (HeroState.State.dataSlot != "")
                GameManager.Instance.saveGameData();
        }
    }
}
