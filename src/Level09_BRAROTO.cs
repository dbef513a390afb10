/*
 * Runs one stage as a chain of ten enemy waves. Start sets the camera lock areas, music and stat
 * baselines, then launches createWave for wave 0. Each createWave run spawns its wave's enemies
 * according to difficulty, waits until the shared EnemyBox empties, advances enemyWave, moves the
 * lock area, and waits for the player to pass that wave's x trigger. It then starts the next wave
 * as a fresh coroutine. After the last wave it waits for the hero to settle, fills and grades the
 * stage clear panel, may unlock an illustration, and saves.
 */
using System.Collections;
using UnityEngine;

public class Level09_BRAROTO : LevelBase
{
    /// <summary>
    /// Stage number handed to the clear panel as nextStageNum; it does not affect which waves run
    /// here.
    /// </summary>
    int nextLV = 10;

    protected override void Start()
    {
        // base.Start runs before anything below, so every field set afterwards replaces whatever
        // the base class put there.
        base.Start();
        //地图一区域
        defaultArea = new Vector2(-8.9f, 150.5f);

        //地图一区域
        area = new Vector2[10];
        // Entries are indexed by wave number, and setMoveArea(enemyWave) reads the matching one.
        // Entries 0 and 1 are equal, so the lock area stays the same when wave 0 hands over to
        // wave 1.
        area[0] = new Vector2(-8.9f, 27);
        area[1] = new Vector2(-8.9f, 27);
        area[2] = new Vector2(18.3f, 27.7f);
        area[3] = new Vector2(32, 28);
        area[4] = new Vector2(45.5f, 28);
        area[5] = new Vector2(59.5f, 27);
        area[6] = new Vector2(73.5f, 27);
        area[7] = new Vector2(87.8f, 27);
        area[8] = new Vector2(100, 27);
        area[9] = new Vector2(114.5f, 27);

        //战役总次数
        enemyWave = 0;
        // The wave count comes from the length of area, so there are 10 waves, numbered 0 to 9. A
        // new wave needs both an area entry and a case in createWave. A wave number with no case
        // spawns nothing and leaves triggerPoint at 0.
        enemyMaxWave = area.Length;

        //是否跟随
        isWatchClear = true;

        //播放BGM
        AudioManager.Instance.StopBGM();
        // Both audio channels are stopped before bgm_03 starts, so no sound from a previous scene
        // carries over. The second PlayBGM argument is true here and false for the clear jingle at
        // the end.
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_03", true);

        //关闭空面板
        GameManager.Instance.closeAllPanel();
        // The pause menu stays active for the whole stage and is switched off only just before the
        // clear panel appears.
        pauseMenu.SetActive(true);

        //开始战斗
        setMoveArea(enemyWave);
        // The lock area for wave 0 is set before its coroutine starts, so the first wave already
        // runs inside area[0].
        StartCoroutine(createWave(enemyWave));

        //显示标语
        showStageTxt();

        //关卡统计
        _stageTimer = Time.time;
        // Snapshot of ItemBox taken once at stage start; it is the denominator for the destroy
        // percentage and the bar for the illustration unlock. If it is 0, that ratio becomes a
        // float division by zero, and the unlock condition holds immediately.
        _totalItems = GameManager.ItemBox.Count;
    }

    /// <summary>
    /// 生成第n词敌人
    /// </summary>
    /// <param name="_wave">第n次</param>
    /// <returns></returns>
    IEnumerator createWave(int _wave)
    {
        // The x position the player must reach after this wave is cleared before the next wave
        // spawns. It stays 0 when a case does not set it.
        float triggerPoint = 0;

        switch (_wave)
        {
            // Wave 0 spawns no enemies. It only reparents the CameraFocus object to the player
            // with a (0, 2) offset, so its clear-wait ends as soon as EnemyBox is empty, and the
            // next wave waits for the player to pass x -4.
            case 0: GameObject bubble = GameObject.Find("CameraFocus");    //先聚焦勇者
                    if (bubble != null && player != null)
                    {
                        bubble.transform.SetParent(player.transform);
                        bubble.transform.localPosition = new Vector2(0, 2f);    //气泡对话框位置修正
                    }
                    triggerPoint = -4f;
                    break;
            case 1:
                triggerPoint = 31;

                #region 首波杂兵
                // Easy, Normal and Hard share one spawn list; Expert uses the same list plus an
                // extra Enemy_06. A mode outside these four cases spawns nothing, so the wave ends
                // at once.
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(11f, -1.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(12f, -1.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(13f, -1.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(14f, -1.5f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(11f, -1.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(12f, -1.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(13f, -1.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(14f, -1.5f), Quaternion.identity);
                        // The Expert extra is placed on exactly the same point as the Enemy_04
                        // before it.
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(14f, -1.5f), Quaternion.identity);
                        break;
                }
                #endregion
                break;
            case 2:
                triggerPoint = 47;

                #region 首战
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        // This enemy type is always created through CreateEnemy10 rather than
                        // Instantiate, in every wave and mode that uses it.
                        CreateEnemy10(new Vector2(16f, -1.5f));

                        // The group at x 39 spawns in the same frame as the group at x 16, so both
                        // groups have to be emptied from EnemyBox before the wave counts as
                        // cleared.
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(39f, -5.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(39f, -5.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(39f, -5.5f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        CreateEnemy10(new Vector2(16f, -1.5f));
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(16f, -1.5f), Quaternion.identity);

                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(39f, -5.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(39f, -5.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(39f, -5.5f), Quaternion.identity);
                        break;
                }
                #endregion
                break;
            case 3:
                triggerPoint = 59;
                #region 第二波敌人
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        // Example: after this wave clears, the player must reach x 59 before wave
                        // 4 spawns.
                        CreateEnemy10(new Vector2(36f, -2.2f));

                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(59f, -7f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(59f, -7f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(58f, -4f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        CreateEnemy10(new Vector2(36f, -2.2f));
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(36f, -2.2f), Quaternion.identity);

                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(59f, -7f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(59f, -7f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(58f, -4f), Quaternion.identity);
                        break;
                }
                #endregion
                break;
            case 4:
                triggerPoint = 68;
                #region 第三波敌人
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        CreateEnemy10(new Vector2(68.5f, -11f));

                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(68.5f, -11f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(68.5f, -11f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(68.5f, -11f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        CreateEnemy10(new Vector2(68.5f, -11f));
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(68.5f, -11f), Quaternion.identity);

                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(68.5f, -11f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(68.5f, -11f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(68.5f, -11f), Quaternion.identity);
                        break;
                }
                #endregion
                break;
            case 5:
                // The trigger at 87.5 is the only fractional one and sits between the area[5] and
                // area[6] x values.
                triggerPoint = 87.5f;
                #region 城堡内的敌人
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        CreateEnemy10(new Vector2(57f, -6.5f));

                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(57f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(81.3f, -12.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(81.3f, -12.5f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        CreateEnemy10(new Vector2(57f, -6.5f));

                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(57f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(57f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_04, new Vector2(81.3f, -12.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(81.3f, -12.5f), Quaternion.identity);
                        break;
                }
                #endregion
                break;
            case 6:
                triggerPoint = 97;
                #region 城堡内的敌人
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(76f, -12.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(76f, -12.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(99f, -12.5f), Quaternion.identity);
                        CreateEnemy10(new Vector2(99f, -12.5f));
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_03, new Vector2(76f, -12.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(76f, -12.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(99f, -12.5f), Quaternion.identity);
                        CreateEnemy10(new Vector2(99f, -12.5f));

                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(99f, -12.5f), Quaternion.identity);
                        break;
                }
                #endregion
                break;
            case 7:
                triggerPoint = 110;
                #region 城堡内的敌人
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(107f, -9f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(107f, -9f), Quaternion.identity);
                        CreateEnemy10(new Vector2(107f, -9f));
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(107f, -9f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(107f, -9f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(107f, -9f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(107f, -9f), Quaternion.identity);
                        CreateEnemy10(new Vector2(107f, -9f));
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(107f, -9f), Quaternion.identity);
                        break;
                }
                #endregion
                break;
            case 8:
                triggerPoint = 126;
                #region 城堡内的敌人
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(120f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(120f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(120f, -6.5f), Quaternion.identity);
                        CreateEnemy10(new Vector2(120f, -6.5f));
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(120f, -6.5f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_05, new Vector2(120f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(120f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_08, new Vector2(120f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(120f, -6.5f), Quaternion.identity);
                        CreateEnemy10(new Vector2(120f, -6.5f));
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(120f, -6.5f), Quaternion.identity);
                        break;
                }
                #endregion
                break;
            case 9:
                // The last wave keeps triggerPoint at 0. After it clears, the x-wait passes on the
                // first check unless the player is left of 0, and the code moves on to the clear
                // sequence.
                triggerPoint = 0;
                #region 城堡内的敌人
                switch (GameManager.Instance.selectGameMode)
                {
                    case gameMode.Easy:
                    case gameMode.Normal:
                    case gameMode.Hard:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(139f, -6.5f), Quaternion.identity);
                        CreateEnemy10(new Vector2(139f, -6.5f));
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(139f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(139f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(139f, -6.5f), Quaternion.identity);
                        break;
                    case gameMode.Expert:
                        Instantiate(EffectManager.Instance.Enemy_09, new Vector2(139f, -6.5f), Quaternion.identity);
                        CreateEnemy10(new Vector2(139f, -6.5f));
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(139f, -6.5f), Quaternion.identity);
                        // Expert places two Enemy_06 here, the only wave where it is doubled.
                        Instantiate(EffectManager.Instance.Enemy_06, new Vector2(139f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_13, new Vector2(139f, -6.5f), Quaternion.identity);
                        Instantiate(EffectManager.Instance.Enemy_12, new Vector2(139f, -6.5f), Quaternion.identity);
                        break;
                }
                #endregion
                break;
        }

        //数量>0则一直循环
        while (GameManager.EnemyBox.Count > 0)
        {
            yield return null;
        }

        //回合结束，波数+1
        enemyWave += 1;


        //切换锁定区域
        if (enemyWave < enemyMaxWave)
        {
            setMoveArea(enemyWave);
        }

        //触发下一个战斗波的坐标
        while (player.transform.position.x < triggerPoint)
        {
            yield return null;
        }

        if (enemyWave < enemyMaxWave)
        {
            // Each wave runs as its own coroutine, and this run ends immediately, so the chain
            // does not nest or keep earlier frames waiting.
            StartCoroutine(createWave(enemyWave));
            yield break;
        }

        //检测并等待CG播放完毕
        while (GameManager.CaptureBox.Count > 0)
        {
            yield return null;
        }

        //勇者Pose
        yield return new WaitForSeconds(1f);

        //等待英雄落地
        while (player.inAir)
        {
            // Waits until the hero is grounded, then until the hero is no longer in the FallDown
            // action, so the pose animation below is not cut into a fall.
            yield return null;
        }

        while (player.ThisAction == Action.FallDown)
        {
            yield return null;
        }
        //等待敌人全部被清理后，显示通关面板
        pauseMenu.SetActive(false);
        AudioManager.Instance.PlayBGM("bgm_stageClear", false);
        // The clear jingle is started with false as its second argument, unlike the looping stage
        // BGM call in Start.
        player.setAnim("SetPose", true);


        // The panel is created under topCanvas and then given the sibling index that Upgrade
        // currently holds. Within the same parent, that places it just before Upgrade in draw
        // order.
        GameObject sf = Instantiate(EffectManager.Instance.StageClear, topCanvas);
        sf.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
        StageClear stageClear = sf.GetComponent<StageClear>();
        stageClear.nowStageNum = _stageNumber;
        stageClear.nextStageNum = nextLV;

        //计算剩余血量占比
        _leftHP = (float)HeroState.State.hp / HeroState.State.maxHp;
        stageClear._leftLife = string.Format("{0:P0}", _leftHP);

        //计算通关时间
        _clearTime = Time.time - _stageTimer;   //关卡计时器终止、获取通关所用时间
        // Elapsed seconds since Start; timeExchange turns them into the string the panel shows.
        stageClear._clearTime = GameManager.Instance.timeExchange(_clearTime);  //输出计算后时间

        //计算获得的分数
        _score = HeroState.State.score - HeroState.State.lastScore;
        stageClear._score = _score.ToString();

        //统计使用的药剂次数
        stageClear._useItem = _useItemTime.ToString();

        //统计破坏砂烛次数
        _destroyItemPer = (float)_destroyItems / _totalItems;
        // Example: 3 destroyed out of 4 gives 0.75, shown as "3(75%)".
        stageClear._destroyItem = string.Format("{0}({1:P0})", _destroyItems, _destroyItemPer);

        //受伤次数统计
        stageClear._hurtTime = _hurtTime.ToString();

        //死亡情况
        stageClear._dieTime = _dieTime;

        //最大连击数
        stageClear._maxCombo = _totalCombo.ToString();

        //连击等级变化
        stageClear._comboLv = comboLv;

        //觉醒次数
        stageClear._PDefence = _PDefenceTime.ToString();

        //综合评价
        string reportTemp = "";
        // The difficulty picks the value passed to reportScore: 220 for Easy and Normal, 240 for
        // Hard, 300 for Expert. The grade goes to the panel and is written with the stage number
        // into that difficulty's report list. The default case shows C and writes nothing.
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                reportTemp = reportScore(220f, stageClear);
                stageClear._evaluate = reportTemp;
                GameManager.Instance.writeEvlauate(reportTemp, HeroState.State.easyReport, _stageNumber);
                break;
            case gameMode.Normal:
                reportTemp = reportScore(220f, stageClear);
                stageClear._evaluate = reportTemp;
                GameManager.Instance.writeEvlauate(reportTemp, HeroState.State.normalReport, _stageNumber);
                break;
            case gameMode.Hard:
                reportTemp = reportScore(240f, stageClear);
                stageClear._evaluate = reportTemp;
                GameManager.Instance.writeEvlauate(reportTemp, HeroState.State.hardReport, _stageNumber);
                break;
            case gameMode.Expert:
                reportTemp = reportScore(300f, stageClear);
                stageClear._evaluate = reportTemp;
                GameManager.Instance.writeEvlauate(reportTemp, HeroState.State.expertReport, _stageNumber);
                break;
            default:
                stageClear._evaluate = "C";
                Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
                break;

        }

        //记录本关结算后的分数
        HeroState.State.lastScore = HeroState.State.score;

        //==============script of CG show====================
        int cgIndex = 8;
        // Unlocks only when the entry is still false and every item counted at stage start has
        // been destroyed.
        if (HeroState.State.illustrate[cgIndex] == false && _destroyItems >= _totalItems)
        {
            HeroState.State.unlockCG(cgIndex, false);
        }
        //==============script of CG show====================


        checkPassLevelAchive();

        //保存数据语句
        if (HeroState.State.dataSlot != "")
        {
            // Game data is written only when dataSlot is not empty.
            GameManager.Instance.saveGameData();
        }



    }
}
