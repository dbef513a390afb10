/*
 * Runs a stage of eight enemy waves over a scrolling background whose first layer speeds up at the
 * start and slows to a stop at the end. Start resets the shared wave state, audio and UI, records
 * the start time and item count, then launches createWave for wave 0. Each createWave coroutine
 * spawns its wave's enemies by difficulty and waits until GameManager.EnemyBox is empty and the
 * player's x reaches a trigger value. It then starts a fresh createWave for the next index and
 * ends itself. After the last wave it halts the background, waits for the scene to settle, and
 * fills a StageClear panel with stats, a grade and a save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wave index, area table, player, pauseMenu, topCanvas, stat counters and helpers such as
/// setMoveArea, CreateEnemy10 and reportScore are not declared here, so they come from LevelBase.
/// </summary>
public class Level13_BRAROTO: LevelBase
{
    /// <summary>
    /// base.Start runs first, so any values it gives the shared fields are overwritten by the
    /// assignments below.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        defaultArea = new Vector2(-8.8f, 16.0f);
        // All eight entries equal defaultArea, so the table holds the same value for every wave;
        // here only its length matters, as the wave count.
        area = new Vector2[] { defaultArea, defaultArea, defaultArea, defaultArea, defaultArea, defaultArea, defaultArea, defaultArea };
        //初始化敌人波次并创造新的一波敌人
        enemyWave = 0;
        // The count is 8, so waves 0 to 7 spawn. createWave compares the incremented index against
        // this, and index 8 selects the stage-clear branch.
        enemyMaxWave = area.Length;
        isWatchClear = true;
        // The music and the EA channel are both stopped before bgm_06 starts, so nothing already
        // playing overlaps it.
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_06", true);
        GameManager.Instance.closeAllPanel();
        // The pause menu is enabled for the stage; the clear sequence disables it again before
        // showing results.
        pauseMenu.SetActive(true);
        // The move area for wave 0 is set here, before its coroutine starts; createWave sets it
        // for each later wave.
        setMoveArea(enemyWave);
        // Only the first wave is started here; each later wave is started by the coroutine of the
        // wave before it.
        StartCoroutine(createWave(enemyWave));
        showStageTxt();
        // The start time for the clear-time stat, which is subtracted from Time.time when the
        // stage is cleared.
        _stageTimer = Time.time;
        // The item count is captured once, as the denominator of the destroyed-item percentage, so
        // items added after this point are not in the total.
        _totalItems = GameManager.ItemBox.Count;
    }
    /// <summary>
    /// setElevator drives the moveSpeed of this roller's first layer; backGroundBox needs at least
    /// one element or every element-0 access throws.
    /// </summary>
    public BackGroundRoll bgRoll;//背景层
    /// <summary>
    /// This is the handle to the wave-0 acceleration coroutine, kept so it can be stopped before
    /// another setElevator starts. Two running at once would each lerp the same speed toward a
    /// different target every frame.
    /// </summary>
    private Coroutine eCoroutine;
    /// <summary>
    /// This value is handed to the StageClear panel as the next stage number.
    /// </summary>
    private int nextLV = 14;
    
    /// <summary>
    /// Eases the first layer's speed toward Espeed, closing the fraction dur of the remaining gap
    /// each frame. Mathf.Lerp clamps t to 0..1, so a dur of 1 or more reaches the target in one
    /// frame, and a dur of 0 never closes the gap. The step is per frame, so timing depends on
    /// frame rate. For example, going from 0 to 15 with dur 0.01 shrinks the gap by 0.99 per frame;
    /// 15·0.99^n ≤ 1 needs about 270 frames.
    /// </summary>
    IEnumerator setElevator(float Espeed, float dur = 0.01f)
    {
        // Stopping within 1 unit of the target cuts off the long tail of ever-smaller lerp steps;
        // the line after the loop snaps to the exact value.
        while (Mathf.Abs(bgRoll.backGroundBox[0].moveSpeed - Espeed) > 1)
        {
            bgRoll.backGroundBox[0].moveSpeed = Mathf.Lerp(bgRoll.backGroundBox[0].moveSpeed, Espeed, dur);
            yield return null;
        }
        // The exact assignment lets callers test for the target itself, as the stage-clear branch
        // does when it waits for the speed to fall to 0.
        bgRoll.backGroundBox[0].moveSpeed = Espeed;
    }

    /// <summary>
    /// Spawns one wave and then hands off. triggerPoint is the x the player must reach before the
    /// following wave, or the ending, begins.
    /// </summary>
    IEnumerator createWave(int _wave)
    {
        float triggerPoint = 0;
        switch (_wave)
        {
            // Wave 0 spawns no enemies. It plays s_elevatorStart and accelerates the background to
            // 15, so its enemy wait passes at once if the list is empty, and the player must then
            // reach x -2.
            case 0:
                AudioManager.Instance.PlaySE2(AudioManager.Instance.s_elevatorStart, null);
                // Stopping an earlier acceleration coroutine leaves only one writer on the
                // background speed.
                if (eCoroutine != null)
                {
                    StopCoroutine(eCoroutine);
                }
                eCoroutine = StartCoroutine(setElevator(15));
                triggerPoint = -2;
                break;
            // Waves 1 to 7 each set triggerPoint to -8 and pick a spawn list by difficulty. Easy
            // places three or four enemies and Expert six, at x from -7 to 7, mostly at y 6.
            case 1:
                triggerPoint = -8;
                // A selectGameMode that matches none of the four cases spawns nothing for this
                // wave.
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(3, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(4, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(-6, 6), Quaternion.identity);
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(3, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-4, 6), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(3, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-4, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(7, 6), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_01, new Vector2(3, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(-5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-4, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(7, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(6, 6), Quaternion.identity);
                        break;

                }
                break;
            case 2:
                triggerPoint = -8;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(-4, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(4, 6), Quaternion.identity);
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(-6, 6), Quaternion.identity);
                        // Enemy 10 is created through the inherited CreateEnemy10 helper rather
                        // than by a direct Instantiate of a prefab.
                        CreateEnemy10(new Vector2(-5, 6));
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-4, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(6, 6), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(-6, 6), Quaternion.identity);
                        CreateEnemy10(new Vector2(-5, 6));
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-4, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(7, 6), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(-6, 6), Quaternion.identity);
                        CreateEnemy10(new Vector2(-5, 6));
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-4, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(7, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(4, 6), Quaternion.identity);
                        break;
                }
                break;
            case 3:
                triggerPoint = -8;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        CreateEnemy10(new Vector2(-7, 6));
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(6, 6), Quaternion.identity);
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-4, 6), Quaternion.identity);
                        CreateEnemy10(new Vector2(-7, 6));
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(6, 6), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-4, 6), Quaternion.identity);
                        CreateEnemy10(new Vector2(-7, 6));
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(6, 6), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-4, 6), Quaternion.identity);
                        CreateEnemy10(new Vector2(-7, 6));
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(4, 6), Quaternion.identity);
                        break;
                }
                break;
            case 4:
                triggerPoint = -8;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        // Enemy_16 is placed at y 7 here and at y 8 in later waves, above the y 6
                        // used by the others.
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-7, 7), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(6, 6), Quaternion.identity);
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-7, 7), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(6, 6), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-7, 7), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(7, 6), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-7, 7), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(7, 6), Quaternion.identity);
                        break;
                }
                break;
            case 5:
                triggerPoint = -8;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-6, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(6, 6), Quaternion.identity);
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-6, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-7, 8), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-6, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-3, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(7, 6), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-6, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-3, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(7, 6), Quaternion.identity);
                        break;
                }
                break;
            case 6:
                triggerPoint = -8;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-6, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(6, 6), Quaternion.identity);
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-6, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(5, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(5, 6), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-6, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-5, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(5, 6), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-6, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(-5, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(7, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(5, 6), Quaternion.identity);
                        break;

                }
                break;
            case 7:
                triggerPoint = -8;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(-5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(7, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(7, 8), Quaternion.identity);
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(-5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(7, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(4, 6), Quaternion.identity);
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(-5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(-4, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(7, 8), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(-4, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(-5, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(-6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(6, 6), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(7, 8), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(5, 6), Quaternion.identity);
                        break;
                }
                break;
        }

        // Progress depends on spawned enemies being counted in the shared GameManager.EnemyBox
        // list; the wave waits, with no timeout, until that list is empty.
        while (GameManager.EnemyBox.Count > 0)
        {
            yield return null;
        }

        // The index is incremented only after the wave is cleared, so the check below sees the
        // next wave's index.
        enemyWave++;
        if (enemyWave < enemyMaxWave)
        {
            // The next wave's move area is set as soon as this wave is cleared, before the player
            // reaches the trigger.
            setMoveArea(enemyWave);
            // The trigger comes from the wave just finished: -2 after wave 0 and -8 after the
            // others. A player at x -5 after wave 0 waits here until x reaches -2.
            while (player.transform.position.x < triggerPoint)
            {
                yield return null;
            }
            // The next wave runs in a new coroutine, and this one ends right after, so waves
            // follow one another instead of nesting.
            StartCoroutine(createWave(enemyWave));
        }
        else
        {
            // This branch is reached with enemyWave at 8, after wave 7 is cleared; the player must
            // still reach x -8 before the ending starts.
            while (player.transform.position.x < triggerPoint)
            {
                yield return null;
            }
            // Stops the wave-0 acceleration if it is still running, so it cannot push the speed
            // back up while it is being brought to 0.
            if (eCoroutine != null)
            {
                StopCoroutine(eCoroutine);
            }
            // Deceleration uses dur 0.04. From 15 the gap shrinks by 0.96 per frame, comes within
            // 1 after about 67 frames, then snaps to 0.
            StartCoroutine(setElevator(0, 0.04f));
            AudioManager.Instance.PlaySE2(AudioManager.Instance.s_elevatorEnd1, null);
            // This loop ends once setElevator snaps the speed to exactly 0; the shake and second
            // sound play only after that.
            while (bgRoll.backGroundBox[0].moveSpeed > 0)
            {
                yield return null;
            }
            GameManager.Instance.shakeCamera(5, 3, 0.005f);
            AudioManager.Instance.PlaySE2(AudioManager.Instance.s_elevatorEnd2, null);
            // Waits for GameManager.CaptureBox to empty, then one more second of scaled time,
            // since WaitForSeconds follows Time.timeScale.
            while (GameManager.CaptureBox.Count > 0)
            {
                yield return null;
            }
            yield return new WaitForSeconds(1);
            // The results wait until the player is grounded and then out of the FallDown action,
            // so the pose below does not start mid-air.
            while (player.inAir)
            {
                yield return null;
            }
            while (player.ThisAction == Action.FallDown)
            {
                yield return null;
            }
            // The pause menu is hidden while the results are on screen.
            pauseMenu.SetActive(false);
            AudioManager.Instance.PlayBGM("bgm_stageClear", false);
            player.setAnim("SetPose", true);
            GameObject g = Instantiate(EffectManager.Instance.StageClear, topCanvas);
            // Moves the panel to the sibling index now held by the Upgrade child of the
            // TopCanvas-tagged object. If both share a parent, Upgrade shifts one place later and
            // draws above the panel. This throws if the tagged object or its Upgrade child is
            // absent.
            g.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
            StageClear t = g.GetComponent<StageClear>();

            t.nowStageNum = _stageNumber;
            t.nextStageNum = nextLV;
            // Casting hp to float keeps the division fractional. 80 of 100 hp gives 0.8, which P0
            // formats as a whole percentage, 80%.
            _leftHP = (float)HeroState.State.hp / HeroState.State.maxHp;
            t._leftLife = string.Format("{0:P0}", _leftHP);
            // Elapsed seconds since Start stored _stageTimer, turned into display text by
            // timeExchange.
            _clearTime = Time.time - _stageTimer;
            t._clearTime = GameManager.Instance.timeExchange(_clearTime);
            // The stage's own score is the total minus lastScore. lastScore is raised to the total
            // only further down, so this line must come first.
            _score = HeroState.State.score - HeroState.State.lastScore;
            t._score = _score.ToString();
            t._useItem = _useItemTime.ToString();
            // The ratio uses the count captured at Start; 3 of 4 gives 0.75, shown as 3(75%). With
            // 0 items and 0 destroyed, the float division gives NaN, which the next check turns
            // into 1, so the text shows 100%.
            _destroyItemPer = (float)_destroyItems / _totalItems;
            if (float.IsNaN(_destroyItemPer))
            {
                _destroyItemPer = 1;
            }
            t._destroyItem = string.Format("{0}({1:P0})", _destroyItems, _destroyItemPer);
            t._hurtTime = _hurtTime.ToString();
            t._dieTime = _dieTime;
            t._maxCombo = _totalCombo.ToString();
            t._comboLv = comboLv;
            t._PDefence = _PDefenceTime.ToString();
            string _report = "";
            // Each difficulty passes its own number to reportScore, rising by 20 per step from 180
            // on Easy to 240 on Expert. The grade is stored in that difficulty's report under this
            // stage number. Any other mode shows a fixed C that is not written.
            switch (GameManager.Instance.selectGameMode)
            {
                case gameMode.Easy:
                    _report = reportScore(180, t);
                    t._evaluate = _report;
                    GameManager.Instance.writeEvlauate(_report, HeroState.State.easyReport, _stageNumber);
                    break;
                case gameMode.Normal:
                    _report = reportScore(200, t);
                    t._evaluate = _report;
                    GameManager.Instance.writeEvlauate(_report, HeroState.State.normalReport, _stageNumber);
                    break;
                case gameMode.Hard:
                    _report = reportScore(220, t);
                    t._evaluate = _report;
                    GameManager.Instance.writeEvlauate(_report, HeroState.State.hardReport, _stageNumber);
                    break;
                case gameMode.Expert:
                    _report = reportScore(240, t);
                    t._evaluate = _report;
                    GameManager.Instance.writeEvlauate(_report, HeroState.State.expertReport, _stageNumber);
                    break;
                default:
                    t._evaluate = "C";
                    Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                    break;
            }

            // lastScore is raised only after the stage score has been taken, so the next stage's
            // score counts from here.
            HeroState.State.lastScore = HeroState.State.score;
            // Entry 12 is unlocked only when it is still locked and _totalCombo is at least 100; a
            // combo of 99 leaves it locked.
            int cgNum = 12;
            if (!HeroState.State.illustrate[cgNum] && _totalCombo >= 100)
            {
                HeroState.State.unlockCG(cgNum, false);
            }
            checkPassLevelAchive();
            // saveGameData runs only when dataSlot is not an empty string; otherwise the results
            // are shown and graded but the save call is skipped.
            if (HeroState.State.dataSlot != "")
            {
                GameManager.Instance.saveGameData();
            }
        }
    }
}
