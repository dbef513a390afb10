/*
 * Runs stage 11 as a chain of nine scripted enemy waves, followed by its results screen. Start
 * sets the move areas, music and timers, then launches createWave for wave 0. Each createWave call
 * spawns that wave's enemies for the chosen difficulty and waits until GameManager.EnemyBox is
 * empty. It then switches the move area to the next wave's entry, waits for the player to pass the
 * cleared wave's trigger x, and starts a fresh coroutine for the next wave. After the last wave
 * the same coroutine waits for the player to settle, fills a StageClear panel with the stage
 * statistics, records the grade, may unlock a CG, checks achievements and autosaves. The shared
 * counter enemyWave is advanced only inside createWave; the _wave parameter only selects which
 * enemies to spawn and which trigger to use.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using UnityEngine.UI;
using static LocalizationData;

/// <summary>
/// Stage-specific LevelBase subclass that supplies the area table, the wave contents and the
/// follow-up stage number. The counters and helpers it reads, such as enemyWave, player, _hurtTime,
/// setMoveArea and reportScore, are not declared here.
/// </summary>
public class Level11_BRAROTO : LevelBase
{
    /// <summary>
    /// Read only at the end of the final wave, where it is copied into StageClear.nextStageNum.
    /// </summary>
    int nextLV = 12;

    /// <summary>
    /// Calls base.Start before anything else, so this stage's settings below are applied after
    /// whatever the base setup does.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        defaultArea = new Vector2(-8.9f, 91f);
        // Holds one entry per wave, and setMoveArea is called with the wave index. Its length
        // therefore fixes the wave count: nine, indices 0 to 8. Adding a wave means adding an
        // entry here and a case in createWave; an index with no case spawns nothing and keeps
        // trigger point 0.
        area = new Vector2[] { new Vector2(-8.9f, 30f), new Vector2(-8.9f, 30f), new Vector2(-8.9f, 30f), new Vector2(-8.9f, 30f),
        new Vector2(6.5f, 42f), new Vector2(6.5f, 42f), new Vector2(6.5f, 42f), new Vector2(22, 60f),new Vector2(36, 46)};

        enemyWave = 0;
        // createWave compares the advanced enemyWave with this value to choose between starting
        // another wave and running the clear sequence, so it must be set after area is filled.
        enemyMaxWave = area.Length;
        isWatchClear = true; //是否强制动作清理

        // Both audio channels are stopped first so the stage track starts alone; it gets true
        // here, while the clear music later gets false.
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_03", true);
        GameManager.Instance.closeAllPanel();
        // Shown for the whole stage and deactivated again when the clear screen appears.
        pauseMenu.SetActive(true);

        // The wave 0 area must be set here, before the first coroutine starts, because createWave
        // sets only the area of the wave after the one it handles.
        setMoveArea(enemyWave);
        StartCoroutine(createWave(enemyWave));
        showStageTxt();
        // Start reference for the clear time; Time.time is scaled game time, and the value is
        // subtracted once the clear sequence runs.
        _stageTimer = Time.time;
        // The number of items present at stage start becomes the denominator of the destroyed-item
        // percentage on the clear screen.
        _totalItems = GameManager.ItemBox.Count;
    }

    /// <summary>
    /// Handles one wave and then hands off. It spawns _wave's enemies, waits for EnemyBox to empty,
    /// advances enemyWave, waits for the player to reach this wave's trigger x, then either starts
    /// a new createWave or plays the clear sequence. It relies on enemyWave equalling _wave on
    /// entry. The next wave is started with StartCoroutine rather than yielded on, so each wave
    /// runs in its own coroutine, and the handle of the first one does not cover later waves.
    /// </summary>
    IEnumerator createWave(int _wave)
    {
        //玩家碰撞进入区域触发刷怪机制，玩家碰撞器到达后执行操作，执行触发区域后玩家才能向前移动
        float triggerPoint = 0f;
        // Each case sets the x position the player must reach after this wave is cleared before
        // the next wave starts. Spawns depend on selectGameMode, and a mode with no inner case
        // spawns nothing.
        switch (_wave)
        {
            // Spawns nothing, so once EnemyBox is empty this wave only waits for the player to
            // reach x = -4 and then starts wave 1.
            case 0:
                //怪物数量0
                triggerPoint = -4;
                break;
            // Easy, Normal and Hard spawn the same three enemies; Expert adds a second Enemy_14 at
            // the same point.
            case 1:
                triggerPoint = 15;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        //怪物数量3
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(10, -5f), Quaternion.identity);//精锐特战
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(10, -5f), Quaternion.identity);//便携式高压电网
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(13, -5f), Quaternion.identity);//旋翼无人机
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(10, -5f), Quaternion.identity);//精锐特战
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(10, -5f), Quaternion.identity);//便携式高压电网
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(13, -5f), Quaternion.identity);//旋翼无人机
                        break;
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(10, -5f), Quaternion.identity);//精锐特战
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(10, -5f), Quaternion.identity);//便携式高压电网
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(13, -5f), Quaternion.identity);//旋翼无人机
                        break;
                    case gameMode.Expert:
                        //怪物数量4
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(10, -5f), Quaternion.identity);//精锐特战
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(10, -5f), Quaternion.identity);//便携式高压电网
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(13, -5f), Quaternion.identity);//旋翼无人机
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(13, -5f), Quaternion.identity);//旋翼无人机
                        break;
                }
                break;
            // Easy and Normal share one list; Hard adds an Enemy_03 further right at (28, -3), and
            // Expert adds that plus an Enemy_14 at (25, -1).
            case 2:
                //怪物数量3
                triggerPoint = 16;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(0, -5), Quaternion.identity);//猫人杰克
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(2, -5), Quaternion.identity);//FD男刑警
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(23, 1f), Quaternion.identity);//蜂巢指挥官
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(0, -5), Quaternion.identity);//猫人杰克
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(2, -5), Quaternion.identity);//FD男刑警
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(23, 1f), Quaternion.identity);//蜂巢指挥官
                        break;
                    case gameMode.Hard:
                        //怪物数量4
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(0, -5), Quaternion.identity);//猫人杰克
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(2, -5), Quaternion.identity);//FD男刑警
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(23, 1f), Quaternion.identity);//蜂巢指挥官
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(28, -3), Quaternion.identity);//精锐特战
                        break;
                    case gameMode.Expert:
                        //怪物数量5
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(0, -5), Quaternion.identity);//猫人杰克
                        Instantiate(EffectManager.Instance.Enemy_02, new Vector2(2, -5), Quaternion.identity);//FD男刑警
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(23, 1f), Quaternion.identity);//蜂巢指挥官
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(25, -1.0f), Quaternion.identity);//旋翼无人机
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(28, -3), Quaternion.identity);//精锐特战
                        break;
                }
                break;
            // Uses the same layout as wave 2 except that the second unit is an Enemy_03 instead of
            // an Enemy_02, with the same Hard and Expert additions.
            case 3:
                //怪物数量3
                triggerPoint = 30;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(0, -5), Quaternion.identity);//猫人杰克
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(2, -5), Quaternion.identity);//精锐特战
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(23, 1f), Quaternion.identity);//蜂巢指挥官
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(0, -5), Quaternion.identity);//猫人杰克
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(2, -5), Quaternion.identity);//精锐特战
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(23, 1f), Quaternion.identity);//蜂巢指挥官
                        break;
                    case gameMode.Hard:
                        //怪物数量4
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(0, -5), Quaternion.identity);//猫人杰克
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(2, -5), Quaternion.identity);//精锐特战
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(23, 1f), Quaternion.identity);//蜂巢指挥官
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(28, -3), Quaternion.identity);//精锐特战
                        break;
                    case gameMode.Expert:
                        //怪物数量5
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(0, -5), Quaternion.identity);//猫人杰克
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(2, -5), Quaternion.identity);//精锐特战
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(23, 1f), Quaternion.identity);//蜂巢指挥官
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(25, -1.0f), Quaternion.identity);//旋翼无人机
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(28, -3), Quaternion.identity);//精锐特战
                        break;
                }
                break;
            // The first three modes spawn the same four units; Expert adds an Enemy_16 at (13, 1).
            case 4:
                triggerPoint = 35;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        //怪物数量4
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(13, -5f), Quaternion.identity);//携带式检查站
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(15, -5), Quaternion.identity);//便携式高压电网
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(40, -3), Quaternion.identity);//旋翼无人机
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(42, -3), Quaternion.identity);//特战机器人
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(13, -5f), Quaternion.identity);//携带式检查站
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(15, -5), Quaternion.identity);//便携式高压电网
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(40, -3), Quaternion.identity);//旋翼无人机
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(42, -3), Quaternion.identity);//特战机器人
                        break;
                    case gameMode.Hard:
                        //怪物数量4
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(13, -5f), Quaternion.identity);//携带式检查站
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(15, -5), Quaternion.identity);//便携式高压电网
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(40, -3), Quaternion.identity);//旋翼无人机
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(42, -3), Quaternion.identity);//特战机器人
                        break;
                    case gameMode.Expert:
                        //怪物数量5
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(13, 1f), Quaternion.identity);//蜂巢指挥官
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(13, -5f), Quaternion.identity);//携带式检查站
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(15, -5), Quaternion.identity);//便携式高压电网
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(40, -3), Quaternion.identity);//旋翼无人机
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(42, -3), Quaternion.identity);//特战机器人
                        break;
                }
                break;
            // Hard adds one enemy made through the CreateEnemy10 helper instead of Instantiate.
            // Expert adds a second Enemy_09, the CreateEnemy10 unit and an Enemy_18.
            case 5:
                //怪物数量4
                triggerPoint = 40;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        //怪物数量3
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(52, -3), Quaternion.identity);//特战机器人
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(52, -3), Quaternion.identity);//蜂巢女士兵
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(54, 1f), Quaternion.identity);//蜂巢指挥官
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(52, -3), Quaternion.identity);//特战机器人
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(52, -3), Quaternion.identity);//蜂巢女士兵
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(54, 1f), Quaternion.identity);//蜂巢指挥官
                        break;
                    case gameMode.Hard:
                        //怪物数量4
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(52, -3), Quaternion.identity);//特战机器人
                        CreateEnemy10(new Vector2(53, -3));//蜂巢秘书处老干部,微量隐身       
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(52, -3), Quaternion.identity);//蜂巢女士兵
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(54, 1f), Quaternion.identity);//蜂巢指挥官
                        break;
                    case gameMode.Expert:
                        //怪物数量6
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(52, -3), Quaternion.identity);//特战机器人
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(53, -3), Quaternion.identity);//特战机器人
                        CreateEnemy10(new Vector2(53, -3));//蜂巢秘书处老干部,微量隐身  
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(52, -3), Quaternion.identity);//蜂巢女士兵
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(54, 1f), Quaternion.identity);//蜂巢指挥官
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(54, 1f), Quaternion.identity);//蜂巢行政干事
                        break;
                }
                break;
            // Easy and Normal already include one CreateEnemy10 unit. Hard doubles the Enemy_09,
            // and Expert doubles the CreateEnemy10 unit and adds an Enemy_18.
            case 6:
                //怪物数量4
                triggerPoint = 52;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        //怪物数量4
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(53, -3), Quaternion.identity);//特战机器人
                        CreateEnemy10(new Vector2(53, -3));//蜂巢秘书处老干部,微量隐身
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(54, -3), Quaternion.identity);//蜂巢女干事
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(54, 1f), Quaternion.identity);//蜂巢指挥官
                        break;
                    case gameMode.Normal:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(53, -3), Quaternion.identity);//特战机器人
                        CreateEnemy10(new Vector2(53, -3));//蜂巢秘书处老干部,微量隐身
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(54, -3), Quaternion.identity);//蜂巢女干事
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(54, 1f), Quaternion.identity);//蜂巢指挥官
                        break;
                    case gameMode.Hard:
                        //怪物数量5
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(53, -3), Quaternion.identity);//特战机器人
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(53, -3), Quaternion.identity);//特战机器人
                        CreateEnemy10(new Vector2(53, -3));//蜂巢秘书处老干部,微量隐身
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(54, -3), Quaternion.identity);//蜂巢女干事
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(54, 1f), Quaternion.identity);//蜂巢指挥官
                        break;
                    case gameMode.Expert:
                        //怪物数量6
                        CreateEnemy10(new Vector2(53, -3));//蜂巢秘书处老干部,微量隐身
                        CreateEnemy10(new Vector2(53, -3));//蜂巢秘书处老干部,微量隐身
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(53, -3), Quaternion.identity);//特战机器人
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(54, -3), Quaternion.identity);//蜂巢女干事
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(54, 1f), Quaternion.identity);//蜂巢指挥官
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(54, 1f), Quaternion.identity);//蜂巢行政干事
                        break;
                }
                break;
            // Easy and Normal spawn nothing here, so the wave ends once EnemyBox is empty and the
            // player reaches x = 75. Hard and Expert place some units near x = 37 and others near
            // x = 66 to 68.
            case 7:
                triggerPoint = 75;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        //难度未添加怪物
                        break;
                    case gameMode.Normal:
                        //难度未添加怪物
                        break;
                    case gameMode.Hard:
                        //怪物数量5
                        Instantiate(EffectManager.Instance.Enemy_14, new Vector2(37, -3), Quaternion.identity);//旋翼无人机
                        CreateEnemy10(new Vector2(37, -3));//蜂巢秘书处老干部,微量隐身
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(66, 0), Quaternion.identity);//蜂巢指挥官
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(68, -4), Quaternion.identity);//蜂巢女士兵
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(68, -4), Quaternion.identity);//蜂巢女干事
                        break;
                    case gameMode.Expert:
                        //怪物数量6
                        CreateEnemy10(new Vector2(37, -3));//蜂巢秘书处老干部,微量隐身  
                        CreateEnemy10(new Vector2(37, -3));//蜂巢秘书处老干部,微量隐身  
                        Instantiate(EffectManager.Instance.Enemy_16, new Vector2(38, 0), Quaternion.identity);//蜂巢指挥官
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(37, -3), Quaternion.identity);//蜂巢行政干事
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(68, -4), Quaternion.identity);//蜂巢女士兵
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(68, -4), Quaternion.identity);//蜂巢女干事
                        break;
                }
                break;
            // Final wave, index 8. Its trigger point of 0 means the position check passes as soon
            // as the player's x is at least 0, before the clear sequence runs.
            case 8:
                //怪物数量4
                triggerPoint = 0f;
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                        //怪物数量4
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(60, -3.5f), Quaternion.identity);
                        CreateEnemy10(new Vector2(85, -4));//无光源蜂巢特务
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(85, -4), Quaternion.identity);//领主犬/黑色警犬
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(85, -4), Quaternion.identity);//蜂巢女干事
                        break;
                    case gameMode.Normal:
                        //怪物数量4
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(60, -3.5f), Quaternion.identity);
                        CreateEnemy10(new Vector2(85, -4));//无光源蜂巢特务
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(85, -4), Quaternion.identity);//领主犬/黑色警犬
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(85, -4), Quaternion.identity);//蜂巢女干事
                        break;
                    case gameMode.Hard:
                        //怪物数量4
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(60, -3.5f), Quaternion.identity);
                        CreateEnemy10(new Vector2(85, -4));//无光源蜂巢特务
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(85, -4), Quaternion.identity);//领主犬/黑色警犬
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(85, -4), Quaternion.identity);//蜂巢女干事
                        break;
                    case gameMode.Expert:
                        //怪物数量5
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(60, -3.5f), Quaternion.identity);
                        CreateEnemy10(new Vector2(85, -4));//无光源蜂巢特务
                        Instantiate(EffectManager.Instance.Enemy_18, new Vector2(85, -3), Quaternion.identity);//蜂巢行政干事
                        Instantiate(EffectManager.Instance.Enemy_15_1, new Vector2(85, -4), Quaternion.identity);//领主犬/黑色警犬
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(85, -4), Quaternion.identity);//蜂巢女干事
                        break;
                }
                break;
        }

        // Polls once per frame. Any entry in GameManager.EnemyBox holds the wave open, whatever
        // spawned it, so enemies left from earlier waves also delay it.
        while (GameManager.EnemyBox.Count > 0)//等待清怪
        {
            yield return null;
        }

        // enemyWave is advanced here, not at spawn time, so setMoveArea and the next createWave
        // both see the next index. For example, once wave 3 is cleared, enemyWave becomes 4, the
        // area switches to entry 4, and wave 4 spawns when the player passes x = 30.
        enemyWave++;
        //如果还有下一波，则切换区域
        if (enemyWave < enemyMaxWave)
            setMoveArea(enemyWave);

        // Compares against the trigger of the wave just cleared, checked each frame; a player
        // already past it continues at once.
        while (player.transform.position.x < triggerPoint) //玩家到达次区域触发点
            yield return null;

        // After the final wave enemyWave equals enemyMaxWave, so control falls into the clear
        // sequence inside this same coroutine.
        if (enemyWave < enemyMaxWave)
            StartCoroutine(createWave(enemyWave));
        else
        {
            //最终波，关卡胜利
            while (GameManager.CaptureBox.Count > 0)//等待清怪
            {
                // Besides EnemyBox, the clear sequence also waits for GameManager.CaptureBox to be
                // empty.
                yield return null;
            }
            // The one-second pause and the checks for leaving the air and the FallDown action keep
            // the clear screen back until the player is standing. These waits also count toward
            // _clearTime, because that value is computed after them.
            yield return new WaitForSeconds(1f);
            while (player.inAir)
                yield return null;
            while (player.ThisAction==Action.FallDown)
                yield return null;

            // Reverses the activation done in Start, once the results are about to show.
            pauseMenu.SetActive(false);
            AudioManager.Instance.PlayBGM("bgm_stageClear", false);//切换BGM
            player.setAnim("SetPose", true);//玩家回复站立姿势，普通姿势

            // The panel is created as a child of topCanvas and reads its values only from the
            // fields assigned below.
            GameObject g = Instantiate(EffectManager.Instance.StageClear, topCanvas);
            // Takes the index of the Upgrade child of the object tagged TopCanvas. Inserting the
            // panel at that index pushes Upgrade one sibling later, so Upgrade renders above the
            // clear panel.
            g.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());//在升级面板之下
            StageClear _stageClear = g.GetComponent<StageClear>();
            _stageClear.nowStageNum = _stageNumber;//当前关卡
            _stageClear.nextStageNum = nextLV;//下一关关卡

            //计算评估
            _leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
            // The float casts keep the ratio from being integer division. For example, hp 45 of
            // maxHp 60 gives 0.75, which the P0 format shows as a whole-number percentage, 75,
            // with the culture's percent sign.
            _stageClear._leftLife = string.Format("{0:P0}", _leftHP);
            // Example: if the stage started at 12.5 and this point is reached at 200.5, 188
            // seconds is passed to timeExchange for display.
            _clearTime = Time.time - _stageTimer;//计算过关时间秒数
            _stageClear._clearTime = GameManager.Instance.timeExchange(_clearTime);//将过关时间秒数转换为分钟模式
            // The stage's earnings are the growth of score since lastScore. lastScore is moved up
            // to score only after grading, so this difference stays valid through the report.
            _score = HeroState.State.score - HeroState.State.lastScore;//计算本关卡所得经验
            _stageClear._score = _score.ToString();//计算本关卡所得经验
            _stageClear._useItem = _useItemTime.ToString();//使用急救包/光盾的次数
            // Example: 6 destroyed out of 8 items present at start gives 0.75, shown as 6(75%)
            // with the culture's percent formatting.
            _destroyItemPer = (float)_destroyItems / (float)_totalItems;
            _stageClear._destroyItem = string.Format("{0}({1:P0})", _destroyItems, _destroyItemPer);
            _stageClear._hurtTime = _hurtTime.ToString();
            _stageClear._dieTime = _dieTime;
            _stageClear._maxCombo = _totalCombo.ToString();//连击数计算
            _stageClear._comboLv = comboLv;
            _stageClear._PDefence = _PDefenceTime.ToString();
            string grade = "";
            // Each difficulty passes its own number to reportScore and writes the resulting grade
            // into that difficulty's report collection under _stageNumber.
            switch (GameManager.Instance.selectGameMode)
            {
                case gameMode.Easy:
                    grade = reportScore(190, _stageClear);//计算的最终分数
                    _stageClear._evaluate = grade;
                    GameManager.Instance.writeEvlauate(grade, HeroState.State.easyReport,_stageNumber);
                    break;
                case gameMode.Normal:
                    grade = reportScore(200, _stageClear);//计算的最终分数
                    _stageClear._evaluate = grade;
                    GameManager.Instance.writeEvlauate(grade, HeroState.State.normalReport,_stageNumber);
                    break;
                case gameMode.Hard:
                    grade = reportScore(240, _stageClear);//计算的最终分数
                    _stageClear._evaluate = grade;
                    GameManager.Instance.writeEvlauate(grade, HeroState.State.hardReport,_stageNumber);
                    break;
                case gameMode.Expert:
                    grade = reportScore(320, _stageClear);//计算的最终分数
                    _stageClear._evaluate = grade;
                    GameManager.Instance.writeEvlauate(grade, HeroState.State.expertReport,_stageNumber);
                    break;
                // An unrecognized mode still shows C on the panel, but it calls neither
                // reportScore nor writeEvlauate, so nothing is recorded.
                default:
                    _stageClear._evaluate = "C";
                    Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                    break;
            }

            // Must stay after the score difference and grading above; it sets the baseline that
            // the next stage's earnings are measured from.
            HeroState.State.lastScore = HeroState.State.score;//写入最新的本关卡分数

            //彩蛋
            int CGNum = 10;
            // CG index 10 is unlocked only if it is not already unlocked and _PDefenceTime reached
            // at least 10 during this stage. The false argument is passed to unlockCG unchanged.
            if (!HeroState.State.illustrate[CGNum] && _PDefenceTime >= 10)
            {
                HeroState.State.unlockCG(CGNum, false);
            }
            // Runs after the CG check and before the autosave below.
            checkPassLevelAchive();//检查成就

            // The save is skipped when dataSlot is empty, so the results and lastScore are then
            // kept only in memory.
            if (HeroState.State.dataSlot != "")
            {
                GameManager.Instance.saveGameData();//自动存档
            }
        }
    }
}
