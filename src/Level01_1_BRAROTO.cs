/*
 * Runs the first stage. Start sets up music, UI and the stage counters, then starts wave 0 of
 * three. Each createWave call spawns enemies chosen by difficulty and waits until EnemyBox is
 * empty. It then calls setMoveArea for the next wave index and waits for the player to pass a
 * trigger x. After that it either starts a new createWave for the next wave or, after the last
 * wave, runs the clear sequence. That sequence fills a StageClear panel with stats gathered since
 * Start, grades the run by difficulty, stores the grade, may unlock a picture and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level01_1_BRAROTO : LevelBase {
    /// <summary>
    /// This stage number is passed to the clear panel as the next stage.
    /// </summary>
    int nextLV = 2;
    protected override void Start() {
        base.Start();

        defaultArea = new Vector2(-9f, 54.7f);
        // There is one area per wave, so the length of this array must match enemyMaxWave.
        // setMoveArea is only called with indices below that bound.
        area = new Vector2[3] {
            new Vector2(-8.9f,27),
            new Vector2(4f,29.4f),
            new Vector2(18f,27.8f)
        };
        enemyWave = 0;
        enemyMaxWave = 3;
        isWatchClear = true;

        //音乐
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_01", true);

        //关闭所有UI界面
        GameManager.Instance.closeAllPanel();
        pauseMenu.SetActive(true);

        setMoveArea(enemyWave);
        StartCoroutine(createWave(enemyWave));
        showStageTxt();

        // The start time and the item count taken here are the bases for the clear time and the
        // destroyed-item percentage at the end.
        _stageTimer = Time.time;
        _totalItems = GameManager.ItemBox.Count;
    }

    IEnumerator createWave(int _wave) {
        // triggerPoint is the player x that must be passed after a wave is cleared. For wave 2 it
        // is 0, so the clear sequence follows once the player is right of x 0.
        float triggerPoint = 0;
        switch (_wave) {
            case 0:
                triggerPoint = 14f;
                // Easy and Normal share one spawn list. Hard and Expert add Enemy_03 or Enemy_04
                // on top of the same base enemies.
                switch (GameManager.Instance.selectGameMode) {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(-10.5f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(5.9f, -4), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(-10.5f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(5.9f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(9f, -4), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(-10.5f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(5.9f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(7f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(9f, -4), Quaternion.identity);
                        break;
             
                }
                break;
            case 1:
                triggerPoint = 36f;
                switch (GameManager.Instance.selectGameMode) {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(20f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(25f, -4), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(20f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(25f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(25f, -4), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(20f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(25f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(25f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(25.5f, -4), Quaternion.identity);
                        break;
                }
                break;
            case 2:
                triggerPoint = 0;
                switch (GameManager.Instance.selectGameMode) {
                    case gameMode.Easy:
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(47f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(47.2f, -4), Quaternion.identity);

                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(48f, -4), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(47f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(47.2f, -4), Quaternion.identity);

                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(48f, -4), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(47f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(47.2f, -4), Quaternion.identity);

                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(48f, -4), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(47.2f, -4), Quaternion.identity);
                        break;
                }
                break;
        }

        // A wave ends only when EnemyBox is empty, so every spawned enemy has to leave that list.
        while (GameManager.EnemyBox.Count > 0) {
            yield return null;
        }

        // enemyWave is shared state and is raised before the trigger wait. For example, after wave
        // 0 is cleared, area 1 is set while the player still has to reach x 14.
        enemyWave++;
        if (enemyWave < enemyMaxWave) {
            setMoveArea(enemyWave);
        }
      

        while (player.transform.position.x < triggerPoint) {
            yield return null;
        }

        if (enemyWave < enemyMaxWave) {
            // A new coroutine starts and this one ends, so only one wave routine runs at a time.
            StartCoroutine(createWave(enemyWave));
        } else {
            // Results wait for CaptureBox to empty, then one second, then for the player to land
            // and finish any FallDown action.
            while (GameManager.CaptureBox.Count > 0) {
                yield return null;
            }
            yield return new WaitForSeconds(1);//等待
            while (player.inAir) {
                yield return null;
            }
            while (player.ThisAction == Action.FallDown) {
                yield return null;
            }

            //停止暂停
            pauseMenu.SetActive(false);

            //通关音乐
            AudioManager.Instance.PlayBGM("bgm_stageClear", false);

            player.setAnim ("SetPose",true );

            GameObject g = Instantiate(EffectManager.Instance.StageClear, topCanvas);
            // The new panel takes Upgrade's sibling index, which moves Upgrade one slot later so
            // it still draws above the panel.
            g.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
            StageClear UI = g.GetComponent<StageClear>();
            UI.nowStageNum = _stageNumber;
            UI.nextStageNum = nextLV;

            // For example, 45 of 60 hp gives 0.75, shown as a whole percentage of about 75%.
            _leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
            UI._leftLife = string.Format("{0:P0}", _leftHP);

            _clearTime = Time.time - _stageTimer;
            UI._clearTime = GameManager.Instance.timeExchange(_clearTime);

            // This is the score earned in this stage only. lastScore is moved up after grading, so
            // the next stage counts from zero.
            _score = HeroState.State.score - HeroState.State.lastScore;
            UI._score = _score.ToString() ;

            UI._useItem = _useItemTime.ToString();

            // For example, 3 destroyed out of 12 shows as 3(25%).
            _destroyItemPer = (float)_destroyItems / (float)_totalItems;
            UI._destroyItem = string.Format("{0}({1:P0})", _destroyItems , _destroyItemPer);
            UI._hurtTime = _hurtTime.ToString();
            UI._dieTime = _dieTime;
            UI._maxCombo = _totalCombo.ToString();
            UI._comboLv = comboLv;

            UI._PDefence = _PDefenceTime.ToString();

            string _report = "";
            // The threshold given to reportScore rises with difficulty: 50, 50, 70, 80. The grade
            // is shown and written to that difficulty's report for this stage number. The default
            // case shows C and stores nothing.
            switch (GameManager.Instance.selectGameMode) {
                case gameMode.Easy:
                    _report = reportScore(50f, UI);
                    UI._evaluate = _report;
                    GameManager.Instance.writeEvlauate(_report, HeroState.State.easyReport, _stageNumber);
                    break;
                case gameMode.Normal:
                    _report = reportScore(50f, UI);
                    UI._evaluate = _report;
                    GameManager.Instance.writeEvlauate(_report, HeroState.State.normalReport, _stageNumber);
                    break;
                case gameMode.Hard:
                    _report = reportScore(70f, UI);
                    UI._evaluate = _report;
                    GameManager.Instance.writeEvlauate(_report, HeroState.State.hardReport, _stageNumber);
                    break;
                case gameMode.Expert:
                    _report = reportScore(80f, UI);
                    UI._evaluate = _report;
                    GameManager.Instance.writeEvlauate(_report, HeroState.State.expertReport, _stageNumber);
                    break;
                default:
                    UI._evaluate = "C";
                    Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                    break;
            }
            HeroState.State.lastScore = HeroState.State.score;
            int _unlockID = 0;
            // Picture 0 unlocks only after a run with no hits taken, and only if it is still
            // locked.
            if (!HeroState.State.illustrate[_unlockID] && _hurtTime == 0) HeroState.State.unlockCG(_unlockID);

            checkPassLevelAchive();
            // The game is saved only when a save slot name is set.
            if (HeroState.State.dataSlot != "") GameManager.Instance.saveGameData();
        }
    }
}
