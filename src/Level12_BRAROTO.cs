/*
 * Runs one stage as a chain of eight enemy waves that ends in a results screen. Start sets up
 * audio and UI, applies the movement area for wave 0 and starts the createWave coroutine. Each
 * createWave run spawns its wave's enemies for the selected difficulty, waits for
 * GameManager.EnemyBox to empty, moves on to the next wave's area, and waits for the player to
 * pass a trigger x before starting a new run for the next wave. The run that clears the last wave
 * waits for the player to settle, fills a StageClear panel with the counters gathered since Start,
 * records a grade and saves. enemyWave, enemyMaxWave and the inherited timers and counters are the
 * state the two methods share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Only Start and createWave are defined here. player, pauseMenu, area, topCanvas and the stat
/// fields are used without being declared in this class, so they come from LevelBase.
/// </summary>
public class Level12_BRAROTO : LevelBase
{
    /// <summary>
    /// Stage number handed to the StageClear panel as nextStageNum when the stage is cleared.
    /// </summary>
    private int nextLV = 13;

    protected override void Start()
    {
        // The base setup runs first, and this stage's own values for defaultArea, area and the
        // wave counters are set after it.
        base.Start();
        defaultArea = new Vector2(-8.9f, 125f); 
        // There is one entry per wave index, since enemyMaxWave is taken from area.Length: 8
        // entries give waves 0 to 7. That count must match the cases in createWave, and adding a
        // wave means adding both an entry here and a case there.
        area = new Vector2[8];
        area[0] = new Vector2(-8.9f, 31f);
        area[1] = new Vector2(-8.9f, 31f);
        area[2] = new Vector2(7.0f, 46.5f);  
        area[3] = new Vector2(37.5f, 32f); 
        area[4] = new Vector2(53.5f , 31.6f);  
        area[5] = new Vector2(69.5f , 31.5f);
        area[6] = new Vector2(85f, 31.5f);  
        area[7] = new Vector2(85f, 31.5f);


        // The wave counter starts at 0, and createWave increments it once per cleared wave.
        enemyWave = 0;
        enemyMaxWave = area.Length;
        isWatchClear = true;

        // Current playback is stopped through both StopBGM and StopEA before this stage's bgm_06
        // track starts.
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_06",true);
        
        GameManager.Instance.closeAllPanel();

        // The pause menu is visible during play, and createWave hides it again when the results
        // screen opens.
        pauseMenu.SetActive(true);
        // The wave-0 area is applied before the coroutine starts, so it is in force from the first
        // frame.
        setMoveArea(enemyWave);
        // Only this single coroutine is started here. Each run starts the next one itself, so
        // exactly one wave run is active at a time.
        StartCoroutine(createWave(enemyWave));

        showStageTxt();
        // This is the start time for the clear-time statistic. For example, a start at 12.0 s and
        // a clear at 212.5 s report 200.5 s.
        _stageTimer = Time.time;
        // This snapshot of the item count at stage start is the denominator for the
        // destroyed-items percentage and the target for the CG unlock at clear.
        _totalItems = GameManager.ItemBox.Count;
    }

    /// <summary>
    /// One run handles one wave index. It spawns that wave, waits for the enemies to be gone,
    /// advances enemyWave, then waits for the player's x to reach triggerPoint. After that it
    /// either starts a fresh run for the next wave and exits, or, after the last wave, runs the
    /// stage-clear sequence.
    /// </summary>
    private IEnumerator createWave(int _wave)
        {
            // This is the player x that must be reached after this wave is cleared before anything
            // else happens.
            float triggerPoint = 0f;
            switch (_wave)
            {
                // Wave 0 spawns no enemies. The enemy wait below passes as soon as EnemyBox is
                // empty, and the player then only has to reach x 12 for wave 1 to spawn.
                case 0:
                    //点亮相机焦点
                    GameObject newGo = GameObject.Find("CameraFocus");
                    // GameObject.Find returns null when no active object has that name, and this
                    // check skips the re-parenting in that case. Once parented, the focus object
                    // follows the player 3 units above its origin.
                    if(newGo != null && player != null)
                    {
                        newGo.transform.SetParent(player.transform);
                        newGo.transform.localPosition = new Vector2(0f, 3f);
                    }
                    triggerPoint = 12f;
                    break;
                // Waves 1 to 7 choose a spawn list from selectGameMode. Easy and Normal fall
                // through to one shared list, while Hard and Expert add or swap enemies. A mode
                // outside the four listed cases spawns nothing for that wave.
                case 1:
                    triggerPoint = 31.5f;
                    switch (GameManager.Instance.selectGameMode)
                    {
                        case gameMode.Easy:
                        case gameMode.Normal:
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(25f, 1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(25f, -3f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(25f, -3f), Quaternion.identity);
                            break;

                        // Hard spawns the Normal list plus one more Enemy_08.
                        case gameMode.Hard:
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(25f, 1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(25f, -3f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(25f, -3f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(25f, -3f), Quaternion.identity);
                            break;

                        // Expert spawns the Normal list plus an Enemy_06.
                        case gameMode.Expert:
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(25f, 1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(25f, -3f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_06, new Vector2(25f, -3f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(25f, -3f), Quaternion.identity);
                            break;
                    }

                    break;
                case 2: 
                    triggerPoint = 53f;
                    switch (GameManager.Instance.selectGameMode)
                    {
                        case gameMode.Easy:
                        case gameMode.Normal:
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(48f, 1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(48f, -4f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(48f, -4f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(48f, -4f), Quaternion.identity);
                            break;

                        // Hard spawns the Normal list plus a third Enemy_08.
                        case gameMode.Hard:
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(48f, 1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(48f, -4f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(48f, -4f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(48f, -4f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(48f, -4f), Quaternion.identity);
                            break;

                        // Expert spawns the Normal list plus an Enemy_06.
                        case gameMode.Expert:
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(48f, 1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(48f, -4f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_06, new Vector2(48f, -4f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(48f, -4f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(48f, -4f), Quaternion.identity);
                            break;
                    }

                    break;
                case 3:
                    triggerPoint = 66f;
                    switch (GameManager.Instance.selectGameMode)
                    {
                        case gameMode.Easy:
                        case gameMode.Normal:
                            Instantiate(EffectManager.Instance.Enemy_18, new Vector2(69f, -5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(69f, -5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_09, new Vector2(69f, -5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(69f, -5f), Quaternion.identity);
                            break;

                        // Hard spawns the Normal list with a second Enemy_09.
                        case gameMode.Hard:
                            Instantiate(EffectManager.Instance.Enemy_18, new Vector2(69f, -5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(69f, -5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_09, new Vector2(69f, -5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_09, new Vector2(69f, -5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(69f, -5f), Quaternion.identity);
                            break;

                        // Expert matches Hard, except that Enemy_06 takes the place of Enemy_04.
                        case gameMode.Expert:
                            Instantiate(EffectManager.Instance.Enemy_18, new Vector2(69f, -5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(69f, -5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_09, new Vector2(69f, -5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_09, new Vector2(69f, -5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_06, new Vector2(69f, -5f), Quaternion.identity);
                            break;
                    }

                    break;
                case 4:
                    triggerPoint = 80f;
                    switch (GameManager.Instance.selectGameMode)
                    {
                        case gameMode.Easy:
                        case gameMode.Normal:
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(80f, 0f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(80f, 0f), Quaternion.identity);
                            // This enemy type is spawned through the CreateEnemy10 helper rather
                            // than through Instantiate with an EffectManager prefab.
                            CreateEnemy10(new Vector2(81f, -5f));
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(81f, -5f), Quaternion.identity);
                            break;

                        case gameMode.Hard:
                        // Hard and Expert share this list, which is the Normal list with a second
                        // CreateEnemy10 spawn.
                        case gameMode.Expert:
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(80f, 0f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(80f, 0f), Quaternion.identity);
                            CreateEnemy10(new Vector2(81f, -5f));
                            CreateEnemy10(new Vector2(81f, -5f));
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(81f, -5f), Quaternion.identity);
                            break;
                    }

                    break;
                case 5:
                    triggerPoint = 95f;
                    switch (GameManager.Instance.selectGameMode)
                    {
                        case gameMode.Easy:
                        case gameMode.Normal:
                            Instantiate(EffectManager.Instance.Enemy_05, new Vector2(93f, -1f), Quaternion.identity);
                            CreateEnemy10(new Vector2(93f, -1f));
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(93f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(93f, -1f), Quaternion.identity);
                            break;

                        case gameMode.Hard:
                            // Hard adds an Enemy_04 to the Normal list, and Expert adds an
                            // Enemy_06 in its place.
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(93f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_05, new Vector2(93f, -1f), Quaternion.identity);
                            CreateEnemy10(new Vector2(93f, -1f));
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(93f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(93f, -1f), Quaternion.identity);
                            break;

                        case gameMode.Expert:
                            Instantiate(EffectManager.Instance.Enemy_06, new Vector2(93f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_05, new Vector2(93f, -1f), Quaternion.identity);
                            CreateEnemy10(new Vector2(93f, -1f));
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(93f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(93f, -1f), Quaternion.identity);
                            break;
                    }

                    break;
                case 6:
                    triggerPoint = 110f;
                    switch (GameManager.Instance.selectGameMode)
                    {
                        case gameMode.Easy:
                        case gameMode.Normal:
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(110f,-1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(110f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_09, new Vector2(110f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(110f, 4f), Quaternion.identity);
                            break;

                        case gameMode.Hard:
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(110f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(110f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_09, new Vector2(110f, -1f), Quaternion.identity);
                            // Hard adds an Enemy_05 to the Normal list, and Expert adds an
                            // Enemy_06 in its place.
                            Instantiate(EffectManager.Instance.Enemy_05, new Vector2(110f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(110f, 4f), Quaternion.identity);
                            break;

                        case gameMode.Expert:
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(110f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_08, new Vector2(110f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_09, new Vector2(110f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_06, new Vector2(110f, -1f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(110f, 4f), Quaternion.identity);
                            break;
                    }
                    
                    break;
                case 7:
                    // This is the last wave, so its trigger is 0. The position wait after it
                    // passes whenever the player's x is 0 or more, and control goes on to the
                    // stage-clear checks.
                    triggerPoint = 0f;
                    switch (GameManager.Instance.selectGameMode)
                    {
                        case gameMode.Easy:
                        case gameMode.Normal:
                            Instantiate(EffectManager.Instance.Enemy_18, new Vector2(123f, 0f), Quaternion.identity);
                            CreateEnemy10(new Vector2(123f, 0f));
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(123f, 0f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_12, new Vector2(123f, 0f), Quaternion.identity);
                            break;

                        case gameMode.Hard:
                            Instantiate(EffectManager.Instance.Enemy_18, new Vector2(123f, 0f), Quaternion.identity);
                            CreateEnemy10(new Vector2(123f, 0f));
                            // Hard adds an Enemy_04 to the Normal list, and Expert adds an
                            // Enemy_16 at y 5 in its place.
                            Instantiate(EffectManager.Instance.Enemy_04, new Vector2(123f, 0f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(123f, 0f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_12, new Vector2(123f, 0f), Quaternion.identity);
                            break;

                        case gameMode.Expert:
                            Instantiate(EffectManager.Instance.Enemy_18, new Vector2(123f, 0f), Quaternion.identity);
                            CreateEnemy10(new Vector2(123f, 0f));
                            Instantiate(EffectManager.Instance.Enemy_16, new Vector2(123f, 5f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_14, new Vector2(123f, 0f), Quaternion.identity);
                            Instantiate(EffectManager.Instance.Enemy_12, new Vector2(123f, 0f), Quaternion.identity);
                            break;
                    }

                    break; 
                    
            }
            // The wave counts as cleared only when GameManager.EnemyBox holds no entries. The loop
            // rechecks once per frame.
            while (GameManager.EnemyBox.Count > 0)
            {
                yield return null;
            }
            //进入此处表示已经清波了-波次+1
            enemyWave++;
            // After the increment, enemyWave names the next wave. The movement area changes only
            // while another wave remains, so setMoveArea is never called with enemyMaxWave, which
            // is 8.
            if (enemyWave < enemyMaxWave)
            {
                setMoveArea(enemyWave);
            }

            //角色移动到触发点
            while (player.transform.position.x < triggerPoint)
            {
                // The player must walk to this wave's trigger before the next wave spawns. For
                // example, after wave 1 is cleared, enemyWave is 2, and the player must reach x
                // 31.5 before wave 2 spawns at x 48.
                yield return null;
            }

            //角色到达触发点-进入下一波次逻辑
            if (enemyWave < enemyMaxWave)
            {
                // A new coroutine is started for the next wave and this run ends. Without the
                // yield break, this run would fall through into the stage-clear sequence after
                // every wave.
                StartCoroutine(createWave(enemyWave));
                yield break;
            }

            //敌方是否已经全部清除
            while (GameManager.CaptureBox.Count > 0)
            {
                // Only the run after the last wave reaches this point. The results wait until
                // GameManager.CaptureBox is also empty.
                yield return null;
                
            }

            // After a one-second pause, the conditions are waited out in order: first inAir must
            // be false, then ThisAction must not be FallDown. Each is checked only once in that
            // order, so a later jump is not waited for again.
            yield return new WaitForSeconds(1f);
            while (player.inAir)
            {
                yield return null;
            }
            
            while (player.ThisAction == Action.FallDown)
            {
                yield return null;
            }
            
            // The pause menu shown in Start is hidden again for the results screen.
            pauseMenu.SetActive(false);
            AudioManager.Instance.PlayBGM("bgm_stageClear",false);
            player.setAnim("SetPose",true);
            
            // The results panel is created as a child of topCanvas.
            GameObject go = Instantiate(EffectManager.Instance.StageClear,topCanvas);
            // The panel takes the sibling index of the Upgrade child of the object tagged
            // TopCanvas, which moves it into Upgrade's place in the draw order. Both the tagged
            // object and that child must exist, or the lookup throws.
            go.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
            StageClear sc = go.GetComponent<StageClear>();

            // The panel is told which stage was cleared and which stage comes next.
            sc.nowStageNum = _stageNumber;
            sc.nextStageNum = nextLV;
            
            //剩余生命值计算
            _leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
            // Remaining health is hp divided by maxHp, with float casts so integer values do not
            // truncate to 0 or 1. For example, 45 of 60 gives 0.75, which P0 formats as 75 percent
            // with no decimals in the current culture.
            sc._leftLife = $"{_leftHP:P0}";
            
            //通关时间计算
            _clearTime = Time.time - _stageTimer;
            // Clear time is the seconds since Start recorded _stageTimer, and timeExchange turns
            // it into the display string.
            sc._clearTime = GameManager.Instance.timeExchange(_clearTime);
			
            //分数计算
            _score = HeroState.State.score - HeroState.State.lastScore;
            // The stage score is only the gain since lastScore. lastScore is moved up to the
            // current score further below.
            sc._score = _score.ToString();

            //使用道具次数
            sc._useItem = _useItemTime.ToString();
            // The destroyed-items ratio uses float division. For example, 6 of 8 items gives 0.75
            // and the text 6(75%). If _totalItems was 0 at Start, the float division yields NaN or
            // infinity rather than throwing.
            _destroyItemPer = (float)_destroyItems / (float)_totalItems;
            sc._destroyItem =  $"{_destroyItems}({_destroyItemPer:P0})";

            //受击次数
            sc._hurtTime = _hurtTime.ToString();
            //死亡次数
            sc._dieTime = _dieTime;
            //最高combo
            sc._maxCombo = _totalCombo.ToString();
            sc._comboLv = comboLv;
            //防守时间
            sc._PDefence = _PDefenceTime.ToString();

            //段位评分
            string evaluate = "";
            // The grade comes from reportScore with a threshold per mode: 200, 230, 240 or 270.
            // The result is shown on the panel and stored through writeEvlauate in that mode's
            // report for _stageNumber. Any other mode shows C and stores nothing.
            switch (GameManager.Instance.selectGameMode)
            {
                case gameMode.Easy:
                    evaluate = reportScore(200, sc);
                    sc._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate,HeroState.State.easyReport, _stageNumber);
                    break;
                case gameMode.Normal:
                    evaluate = reportScore(230, sc);
                    sc._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate,HeroState.State.normalReport, _stageNumber);
                    break;
                case gameMode.Hard:
                    evaluate = reportScore(240, sc);
                    sc._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate,HeroState.State.hardReport, _stageNumber);
                    break;
                case gameMode.Expert:
                    evaluate = reportScore(270, sc);
                    sc._evaluate = evaluate;
                    GameManager.Instance.writeEvlauate(evaluate,HeroState.State.expertReport, _stageNumber);
                    break;
                default:
                    evaluate = "C";
                    sc._evaluate = "C";
                    Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                    break;
            }
            
            // lastScore is updated only after _score and the grade are computed, so the next
            // stage's difference counts only that stage's gain.
            HeroState.State.lastScore = HeroState.State.score;
            
            //全破解锁CG
            int cg = 11;
            // Illustration 11 is unlocked when the destroyed count reaches the item total taken at
            // Start. The illustrate check keeps an already-unlocked entry from being unlocked
            // again.
            if (HeroState.State.illustrate[cg] == false && _destroyItems >= _totalItems)
            {
                HeroState.State.unlockCG(cg, false);
            }
            
            //存档
            checkPassLevelAchive();
            
            // checkPassLevelAchive runs on every clear, but saveGameData runs only when dataSlot
            // is a non-empty string.
            if(HeroState.State.dataSlot != "")
            {
                GameManager.Instance.saveGameData();
            }
        }
}
