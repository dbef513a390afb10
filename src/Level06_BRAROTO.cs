/*
 * Runs the sixth stage: Start sets the battle bounds, music and pause menu, then launches a chain
 * of wave coroutines that share the enemyWave counter with the base class. Each createWave call
 * spawns its wave's enemies for the selected game mode and waits for the enemy list to empty. It
 * then advances enemyWave and the move area, waits for the player to pass that wave's x trigger,
 * and starts the next call. After the last of the nine wave indices it waits for captures, landing
 * and falling to finish. It then fills a stage-clear panel with time, health, score and item
 * figures, rates the run per difficulty, may unlock a gallery entry, and saves when a data slot is
 * set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 第六关逻辑
/// </summary>
public class Level06_BRAROTO : LevelBase
{
	/// <summary>
	/// Stage number handed to the clear panel as the next stage; nothing in this class changes it.
	/// </summary>
	int nextLV = 7;
	/// <summary>
	/// Runs base.Start first so the base setup comes before the level's own; area must be filled
	/// before enemyMaxWave is taken from its length and before setMoveArea reads index 0.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		defaultArea = new Vector2(-8.9f, 99f);	//战斗区域
		// One entry per wave index, 0 to 8; after wave k is cleared, createWave switches to entry
		// k+1, so entry 0 covers the opening stretch and entry 8 the final wave. Repeated entries
		// keep the bounds unchanged across those wave changes.
		area = new Vector2[] {
			new Vector2(-8.9f, 30.6f),
			new Vector2(-8.9f, 30.6f),
			new Vector2(-8.9f, 44.7f),
			new Vector2(21f, 28.2f), //安东尼奥
			new Vector2(35f, 28f),
			new Vector2(35f, 41.5f), //堂吉柯德
			new Vector2(48.7f, 28f),  //狮鹫
			new Vector2(48.7f, 28f),
			new Vector2(48.7f, 41.5f),   //鹩哥
		};
		enemyWave = 0;
		// Nine entries give enemyMaxWave 9, so waves 0 through 8 run and the clear sequence begins
		// once the counter reaches 9.
		enemyMaxWave = area.Length;
		isWatchClear = true;
		AudioManager.Instance.StopBGM();
		AudioManager.Instance.StopEA();
		AudioManager.Instance.PlayBGM("bgm_05", true);
		GameManager.Instance.closeAllPanel();
		pauseMenu.SetActive(true);
		// Applies area[0] before the first wave coroutine starts, so the opening bounds hold while
		// wave 0 waits for the player.
		setMoveArea(enemyWave);
		StartCoroutine(createWave(enemyWave));
		showStageTxt();

		// Stage start time; at clear, _clearTime is Time.time minus this, e.g. starting at 12.0 s
		// and clearing at 192.5 s gives 180.5 s.
		_stageTimer = Time.time;
		// Item count at stage start, kept as the denominator of the destroyed-item percentage on
		// the clear panel.
		_totalItems = GameManager.ItemBox.Count;
	}

	/// <summary>
	/// Spawns one wave and then hands off to the next call instead of looping, so wave k's
	/// coroutine starts wave k+1's and then ends; only the final call reaches the stage-clear code
	/// below.
	/// </summary>
	IEnumerator createWave(int _wave)
	{
		//出下一批怪物的触发区域
		float triggerPoint = 0;
		// Each case sets the x position the player must reach before the next wave, then spawns by
		// game mode. The inner switches have no default, so any other mode spawns nothing, and an
		// index outside 0 to 8 spawns nothing with trigger 0.
		switch (_wave)
		{
			// Wave 0 spawns no enemies; it only holds wave 1 back until the player reaches x = -4.
			case 0:
				triggerPoint = -4f;
				break;
			case 1:
				triggerPoint = 14f;
				switch (GameManager.Instance.selectGameMode)
				{
					case gameMode.Easy:
					case gameMode.Normal:
					case gameMode.Hard:
						Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-11, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(10, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(12, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_03, new Vector2(15, -3), Quaternion.identity);
						break;
					case gameMode.Expert:
						Instantiate(EffectManager.Instance.Enemy_04, new Vector2(-11, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_05, new Vector2(10, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(12, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(13, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_03, new Vector2(15, -3), Quaternion.identity);
						break;
				}
				break;
			case 2:
				triggerPoint = 32f;
				switch (GameManager.Instance.selectGameMode)
				{
					case gameMode.Easy:
					case gameMode.Normal:
					case gameMode.Hard:
						Instantiate(EffectManager.Instance.Enemy_05, new Vector2(3, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(26, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_11, new Vector2(28, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(30, -3), Quaternion.identity);
						break;
					case gameMode.Expert:
						Instantiate(EffectManager.Instance.Enemy_05, new Vector2(3, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(27, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(26, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_11, new Vector2(28, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(30, -3), Quaternion.identity);
						break;
				}
				break;
			case 3:
				triggerPoint = 54.5f;
				switch (GameManager.Instance.selectGameMode)
				{
					case gameMode.Easy:
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(21f, -2), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(19, -2), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(50, -2), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(50, -2), Quaternion.identity);
						break;
					case gameMode.Normal:
					case gameMode.Hard:
						Instantiate(EffectManager.Instance.Enemy_11, new Vector2(21, -2), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(19, -2), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(50, -2), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(50, -2), Quaternion.identity);
						break;
					case gameMode.Expert:
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(21, -2), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(19, -2), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_05, new Vector2(52, -2), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(50, -2), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(50, -2), Quaternion.identity);
						break;
				}
				break;
			case 4:
				triggerPoint = 60;
				switch (GameManager.Instance.selectGameMode)
				{
					case gameMode.Easy:
						Instantiate(EffectManager.Instance.Enemy_11, new Vector2(44, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(43, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_03, new Vector2(42, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(41, -3), Quaternion.identity);
						break;
					case gameMode.Normal:
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(44, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(43, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_03, new Vector2(42, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(41, -3), Quaternion.identity);
						break;
					case gameMode.Hard:
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(44, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(43, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_04, new Vector2(42, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(41, -3), Quaternion.identity);
						break;
					case gameMode.Expert:
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(44, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(44, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(43, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_04, new Vector2(42, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(41, -3), Quaternion.identity);
						break;
				}
				break;
			case 5:
				triggerPoint = 69;
				switch (GameManager.Instance.selectGameMode)
				{
					case gameMode.Easy:
					case gameMode.Normal:
					case gameMode.Hard:
						Instantiate(EffectManager.Instance.Enemy_11, new Vector2(47.6f, 0), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(45f, 0), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(44, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(75, -3), Quaternion.identity);
						break;
					case gameMode.Expert:
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(47.6f, 0), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(45f, 0), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(44, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(75, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_05, new Vector2(75, -3), Quaternion.identity);
						break;
				}
				break;
			case 6:
				triggerPoint = 70;
				switch (GameManager.Instance.selectGameMode)
				{
					case gameMode.Easy:
						Instantiate(EffectManager.Instance.Enemy_01, new Vector2(54, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(71, 7), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_04, new Vector2(73, 7), Quaternion.identity);
						break;
					case gameMode.Normal:
						Instantiate(EffectManager.Instance.Enemy_01, new Vector2(54, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_11, new Vector2(71, 7), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_04, new Vector2(73, 7), Quaternion.identity);
						break;
					case gameMode.Hard:
						Instantiate(EffectManager.Instance.Enemy_01, new Vector2(54, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_11, new Vector2(71, 7), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_05, new Vector2(73, 7), Quaternion.identity);
						break;
					case gameMode.Expert:
						Instantiate(EffectManager.Instance.Enemy_01, new Vector2(54, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(71, 7), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_05, new Vector2(73, 7), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(73, 7), Quaternion.identity);
						break;
				}
				break;
			case 7:
				triggerPoint = 73;
				switch (GameManager.Instance.selectGameMode)
				{
					case gameMode.Easy:
					case gameMode.Normal:
						Instantiate(EffectManager.Instance.Enemy_02, new Vector2(55, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(53, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_05, new Vector2(73, 7), Quaternion.identity);
						break;
					case gameMode.Hard:
						Instantiate(EffectManager.Instance.Enemy_03, new Vector2(55, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(53, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_05, new Vector2(73, 7), Quaternion.identity);
						break;
					case gameMode.Expert:
						Instantiate(EffectManager.Instance.Enemy_03, new Vector2(55, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(53, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_05, new Vector2(73, 7), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(81, -3), Quaternion.identity);
						break;
				}
				break;
			// Last wave; trigger 0 means that once it is cleared, any player at x ≥ 0 goes
			// straight on to the clear sequence.
			case 8:
				triggerPoint = 0;
				switch (GameManager.Instance.selectGameMode)
				{
					case gameMode.Easy:
						Instantiate(EffectManager.Instance.Enemy_03, new Vector2(55, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(53, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(73, 7), Quaternion.identity);
						break;
					case gameMode.Normal:
						Instantiate(EffectManager.Instance.Enemy_03, new Vector2(55, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_11, new Vector2(53, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(73, 7), Quaternion.identity);
						break;
					case gameMode.Hard:
						Instantiate(EffectManager.Instance.Enemy_02, new Vector2(55, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(53, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_11, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(73, 7), Quaternion.identity);
						break;
					case gameMode.Expert:
						Instantiate(EffectManager.Instance.Enemy_02, new Vector2(55, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_08, new Vector2(53, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_09, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_10, new Vector2(51, -3), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(73, 7), Quaternion.identity);
						Instantiate(EffectManager.Instance.Enemy_06, new Vector2(81, -3), Quaternion.identity);
						break;
				}
				break;
		}
		// Polls once per frame until the shared enemy list is empty; the wave counts as cleared
		// only at that point.
		while (GameManager.EnemyBox.Count > 0) { yield return null; }
		// Advances the shared counter, not the _wave parameter; after wave k it holds k+1, which
		// is both the next wave index and the next area index.
		enemyWave++;
		// After wave 8 the counter is 9 and there is no area[9], so the final bounds are left in
		// place.
		if (enemyWave < enemyMaxWave)
		{
			setMoveArea(enemyWave);
		}

		// Holds the next wave until the player's x reaches this wave's trigger, e.g. after wave 2
		// the player must reach x = 32 before wave 3 spawns.
		while (player.transform.position.x < triggerPoint)
		{
			yield return null;
		}
		if (enemyWave < enemyMaxWave)
		{
			// Starts the next wave's coroutine and ends this one, so only one wave coroutine runs
			// at a time.
			StartCoroutine(createWave(enemyWave));
			yield break;
		}
		// Only the final call gets here; it waits for the capture list to empty before the clear
		// sequence.
		while (GameManager.CaptureBox.Count > 0)
		{
			yield return null;
		}
		// Fixed one-second pause after the last capture ends, before the landing checks.
		yield return new WaitForSeconds(1);

		//判定通关动作是否播完
		while (player.inAir)
		{
			yield return null;
		}
		while (player.ThisAction == Action.FallDown)
		{
			yield return null;
		}

		// 过关页面的加载项目添加处
		pauseMenu.SetActive(false);
		// Clear music replaces the stage music once the pause menu is hidden, so the menu cannot
		// be opened over the clear panel.
		AudioManager.Instance.PlayBGM("bgm_stageClear", false);
		player.setAnim("SetPose", true);
		// The clear panel is created under topCanvas and all statistics below are written into its
		// StageClear component.
		GameObject g = Instantiate(EffectManager.Instance.StageClear, topCanvas);
		// Takes the index that the "Upgrade" child has under the TopCanvas-tagged object; when
		// that is the panel's parent too, the panel sits just before Upgrade, so Upgrade and later
		// siblings draw over it.
		g.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
		StageClear _sc = g.GetComponent<StageClear>();

		//过关总览页内容
		_sc.nowStageNum = _stageNumber;
		_sc.nextStageNum = nextLV;
		// Remaining health as a fraction; hp 75 of maxHp 100 gives 0.75, which P0 formats as a
		// whole-number percentage such as 75% under an English culture.
		_leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
		_sc._leftLife = string.Format("{0:P0}", _leftHP);
		_clearTime = Time.time - _stageTimer;
		_sc._clearTime = GameManager.Instance.timeExchange(_clearTime);
		// Points earned in this stage only: total score minus the baseline kept from the previous
		// clear, e.g. 5400 − 3200 = 2200.
		_score = HeroState.State.score - HeroState.State.lastScore;
		_sc._score = _score.ToString();
		_sc._useItem = _useItemTime.ToString();
		// Destroyed items over the count taken in Start; 3 of 12 gives 0.25, shown as "3(25%)".
		_destroyItemPer = (float)_destroyItems / (float)_totalItems;
		_sc._destroyItem = string.Format("{0}({1:P0})", _destroyItems, _destroyItemPer);
		_sc._hurtTime = _hurtTime.ToString();
		_sc._dieTime = _dieTime;
		_sc._maxCombo = _totalCombo.ToString();
		_sc._comboLv = comboLv;
		_sc._PDefence = _PDefenceTime.ToString();

		//评级
		string reportRank = "";
		// Easy and Normal share the 230 value passed to reportScore, Hard uses 260 and Expert 320;
		// each mode's rank is written into that mode's own report store for this stage number.
		switch (GameManager.Instance.selectGameMode)
		{
			case gameMode.Easy:
				reportRank = reportScore(230f, _sc);
				_sc._evaluate = reportRank;
				GameManager.Instance.writeEvlauate(reportRank, HeroState.State.easyReport, _stageNumber);
				break;
			case gameMode.Normal:
				reportRank = reportScore(230f, _sc);
				_sc._evaluate = reportRank;
				GameManager.Instance.writeEvlauate(reportRank, HeroState.State.normalReport, _stageNumber);
				break;
			case gameMode.Hard:
				reportRank = reportScore(260f, _sc);
				_sc._evaluate = reportRank;
				GameManager.Instance.writeEvlauate(reportRank, HeroState.State.hardReport, _stageNumber);
				break;
			case gameMode.Expert:
				reportRank = reportScore(320f, _sc);
				_sc._evaluate = reportRank;
				GameManager.Instance.writeEvlauate(reportRank, HeroState.State.expertReport, _stageNumber);
				break;
			// An unknown mode gets a fixed "C" on the panel and nothing is written to any report.
			default:
				_sc._evaluate = "C";
				Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
				break;

		}
		// Moves the score baseline up only after _score has been computed, so the next stage's
		// difference starts from this total.
		HeroState.State.lastScore = HeroState.State.score;

		//解锁画廊
		int illID = 5;
		if (!HeroState.State.illustrate[illID] && HeroState.State.hp >= HeroState.State.maxHp) { HeroState.State.unlockCG(illID, false); }
		//通关成就
		checkPassLevelAchive();
		// Saves only when a data slot string is set; an empty slot skips saving, leaving the
		// rating and unlock in memory.
		if (HeroState.State.dataSlot != "") { GameManager.Instance.saveGameData(); }
	}
}
