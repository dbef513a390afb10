/*
 * Drives one stage from start to clear. Start sets the camera and move areas, music, UI and the
 * stage timer, then starts the createWave coroutine for wave 0. Each run of createWave spawns that
 * wave's enemies for the chosen difficulty and waits until EnemyBox is empty. It then advances
 * enemyWave, applies the next move area, and waits for the player to pass that wave's trigger x
 * before starting a new coroutine for the next wave. After the final wave it waits for captures to
 * clear and the player to land, fills the stage-clear panel from the LevelBase counters, grades
 * and records the result, and saves.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

public class Level05_1_BRAROTO : LevelBase
{
	/// <summary>
	/// Passed to the stage-clear panel as nextStageNum.
	/// </summary>
	private int nextLV = 6;

	/// <summary>
	/// Sets up the area table and wave counters before setMoveArea and createWave read them, so
	/// that assignment order matters.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		// area holds one entry per wave and is indexed by enemyWave. Paired entries give two
		// consecutive waves the same bounds.
		this.defaultArea = new Vector2(-8.9f, 82f);
		this.area = new Vector2[] {
			new Vector2(-8.9f, 41f),
			new Vector2(-8.9f, 41f),
			new Vector2(18f, 28f),
			new Vector2(18f, 28f),
			new Vector2(31.8f, 28.3f),
			new Vector2(31.8f, 28.3f),
			new Vector2(48f, 25f)
		};
		this.enemyWave = 0;
		// Seven entries give waves 0 to 6. A wave number with no case in createWave's switch
		// spawns nothing and keeps a trigger of 0, so area and that switch must grow together.
		this.enemyMaxWave = this.area.Length;
		this.isWatchClear = true;
		AudioManager.Instance.StopBGM();
		AudioManager.Instance.StopEA();
		AudioManager.Instance.PlayBGM("bgm_05", true);
		GameManager.Instance.closeAllPanel();
		this.pauseMenu.SetActive(true);
		this.setMoveArea(this.enemyWave);
		base.StartCoroutine(this.createWave(this.enemyWave));
		this.showStageTxt();
		// Start time and item total are the baselines for the clear report. If ItemBox is empty,
		// the float ratio at clear gives NaN (0/0) or infinity, and the all-items CG test passes.
		this._stageTimer = Time.time;
		this._totalItems = GameManager.ItemBox.Count;
	}

	/// <summary>
	/// triggerPoint is the x position the player must reach after this wave is cleared before the
	/// next wave spawns. Wave 0 spawns nothing, so it waits only on what EnemyBox already holds,
	/// then on x ≥ 13.
	/// </summary>
	private IEnumerator createWave(int _wave)
	{
		float triggerPoint = 0f;
		switch (_wave)
		{
		case 0:
			triggerPoint = 13f;
			break;
		case 1:
			triggerPoint = 27f;
			// Only Easy, Normal, Hard and Expert spawn enemies. Any other mode leaves the wave
			// empty while its trigger still applies.
			switch (GameManager.Instance.selectGameMode)
			{
			case gameMode.Hard:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(1.5f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(24.5f, -2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_03, new Vector2(25f, -2f), Quaternion.identity);
				break;
			case gameMode.Expert:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(1.5f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(24.5f, -2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_03, new Vector2(25f, -2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_05, new Vector2(25f, -2f), Quaternion.identity);
				break;
			case gameMode.Easy:
			case gameMode.Normal:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(1.5f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(24.5f, -2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_02, new Vector2(25f, -2f), Quaternion.identity);
				break;
			}
			break;
		case 2:
			triggerPoint = 41f;
			switch (GameManager.Instance.selectGameMode)
			{
			case gameMode.Hard:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_09, new Vector2(17f, -1f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(40f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_04, new Vector2(41f, -3f), Quaternion.identity);
				break;
			case gameMode.Expert:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_09, new Vector2(17f, -1f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_05, new Vector2(17f, -1f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(40f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_04, new Vector2(41f, -3f), Quaternion.identity);
				break;
			case gameMode.Easy:
			case gameMode.Normal:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_09, new Vector2(17f, -1f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(40f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_03, new Vector2(41f, -3f), Quaternion.identity);
				break;
			}
			break;
		case 3:
			triggerPoint = 42f;
			switch (GameManager.Instance.selectGameMode)
			{
			case gameMode.Hard:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_09, new Vector2(29f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(30f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_09, new Vector2(49f, -1.5f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_10, new Vector2(50f, -1.5f), Quaternion.identity);
				break;
			case gameMode.Expert:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_11, new Vector2(29f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_09, new Vector2(29f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_05, new Vector2(28f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(30f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_09, new Vector2(49f, -1.5f), Quaternion.identity);
				break;
			case gameMode.Easy:
			case gameMode.Normal:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_09, new Vector2(29f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(30f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_02, new Vector2(49f, -1.5f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_03, new Vector2(50f, -1.5f), Quaternion.identity);
				break;
			}
			break;
		case 4:
			triggerPoint = 54f;
			switch (GameManager.Instance.selectGameMode)
			{
			case gameMode.Hard:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_03, new Vector2(56.5f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(57f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_05, new Vector2(57.5f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_11, new Vector2(58f, 2f), Quaternion.identity);
				break;
			case gameMode.Expert:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(56.5f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_05, new Vector2(57f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_05, new Vector2(57.5f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_03, new Vector2(58f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_10, new Vector2(58f, 2f), Quaternion.identity);
				break;
			case gameMode.Easy:
			case gameMode.Normal:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_02, new Vector2(56.5f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(57f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_03, new Vector2(57.5f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_10, new Vector2(58f, 2f), Quaternion.identity);
				break;
			}
			break;
		case 5:
			triggerPoint = 68f;
			switch (GameManager.Instance.selectGameMode)
			{
			case gameMode.Hard:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_09, new Vector2(61.5f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_11, new Vector2(62f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_06, new Vector2(64f, 2f), Quaternion.identity);
				break;
			case gameMode.Expert:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_09, new Vector2(61.5f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_11, new Vector2(62f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_06, new Vector2(64f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_05, new Vector2(64f, 2f), Quaternion.identity);
				break;
			case gameMode.Easy:
			case gameMode.Normal:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(61.5f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_09, new Vector2(62f, 2f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_04, new Vector2(64f, 2f), Quaternion.identity);
				break;
			}
			break;
		// Last wave. With trigger 0, the position wait below ends as soon as the player's x is not
		// negative.
		case 6:
			triggerPoint = 0f;
			switch (GameManager.Instance.selectGameMode)
			{
			case gameMode.Hard:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(77f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_04, new Vector2(78f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(79f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_05, new Vector2(80f, -3f), Quaternion.identity);
				break;
			case gameMode.Expert:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(77f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(78f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_05, new Vector2(79f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_05, new Vector2(80f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_04, new Vector2(80f, -3f), Quaternion.identity);
				break;
			case gameMode.Easy:
			case gameMode.Normal:
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(77f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_08, new Vector2(78f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_03, new Vector2(79f, -3f), Quaternion.identity);
				Instantiate<GameObject>(EffectManager.Instance.Enemy_02, new Vector2(80f, -3f), Quaternion.identity);
				break;
			}
			break;
		}
		// Polled once per frame. The wave counts as cleared only when the shared EnemyBox is
		// empty, including enemies not spawned here.
		while (GameManager.EnemyBox.Count > 0)
		{
			yield return null;
		}
		// Incremented before the guard so that after wave 6 it equals enemyMaxWave (7). That skips
		// setMoveArea, which would otherwise index past the end of area.
		this.enemyWave++;
		if (this.enemyWave < this.enemyMaxWave)
		{
			this.setMoveArea(this.enemyWave);
		}
		// Uses the trigger of the wave just cleared. For example, after wave 2 clears, the player
		// must reach x = 41 before wave 3 spawns.
		while (this.player.transform.position.x < triggerPoint)
		{
			yield return null;
		}
		// Each wave runs in a fresh coroutine and this one ends at once, so only one wave
		// coroutine is active at a time. Only the run for the final wave falls through to the
		// clear sequence.
		if (this.enemyWave < this.enemyMaxWave)
		{
			base.StartCoroutine(this.createWave(this.enemyWave));
			yield break;
		}
		// Waits until CaptureBox is empty, then a further second.
		while (GameManager.CaptureBox.Count > 0)
		{
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		// Both waits keep the clear pose and panel from starting while the player is airborne or
		// in the FallDown action.
		while (this.player.inAir)
		{
			yield return null;
		}
		while (this.player.ThisAction == Action.FallDown)
		{
			yield return null;
		}
		// Hides the pause menu before the clear panel appears.
		this.pauseMenu.SetActive(false);
		AudioManager.Instance.PlayBGM("bgm_stageClear", false);
		this.player.setAnim("SetPose", true);
		GameObject canvas = Instantiate<GameObject>(EffectManager.Instance.StageClear, this.topCanvas);
		// Moves the panel to the sibling index of the Upgrade child of the TopCanvas-tagged
		// object. Later siblings draw on top, so when topCanvas is that same object, Upgrade stays
		// drawn over the panel.
		canvas.transform.SetSiblingIndex(GameObject.FindWithTag("TopCanvas").transform.Find("Upgrade").GetSiblingIndex());
		StageClear sc = canvas.GetComponent<StageClear>();
		sc.nowStageNum = this._stageNumber;
		sc.nextStageNum = this.nextLV;
		// Health left as a fraction. For example, 45 of 60 hp gives 0.75, which P0 formats as 75%
		// under an en-US culture.
		this._leftHP = (float)HeroState.State.hp / (float)HeroState.State.maxHp;
		sc._leftLife = string.Format("{0:P0}", this._leftHP);
		// Seconds since Start recorded _stageTimer, converted for display by timeExchange.
		this._clearTime = Time.time - this._stageTimer;
		sc._clearTime = GameManager.Instance.timeExchange(this._clearTime);
		// Stage score is the gain since lastScore, which is reset below once the report is built.
		this._score = HeroState.State.score - HeroState.State.lastScore;
		sc._score = this._score.ToString();
		sc._useItem = this._useItemTime.ToString();
		// For example, 6 of 8 items destroyed gives 0.75, shown as "6(75%)".
		this._destroyItemPer = (float)this._destroyItems / (float)this._totalItems;
		sc._destroyItem = string.Format("{0}({1:P0})", this._destroyItems, this._destroyItemPer);
		sc._hurtTime = this._hurtTime.ToString();
		sc._dieTime = this._dieTime;
		sc._maxCombo = this._totalCombo.ToString();
		sc._comboLv = this.comboLv;
		sc._PDefence = this._PDefenceTime.ToString();
		string evaluate = "";
		// reportScore gets a different number per difficulty (150, 150, 180 or 240). Its grade is
		// written into that mode's report for this stage number.
		switch (GameManager.Instance.selectGameMode)
		{
		case gameMode.Easy:
			evaluate = this.reportScore(150f, sc);
			sc._evaluate = evaluate;
			GameManager.Instance.writeEvlauate(evaluate, HeroState.State.easyReport, this._stageNumber);
			break;
		case gameMode.Normal:
			evaluate = this.reportScore(150f, sc);
			sc._evaluate = evaluate;
			GameManager.Instance.writeEvlauate(evaluate, HeroState.State.normalReport, this._stageNumber);
			break;
		case gameMode.Hard:
			evaluate = this.reportScore(180f, sc);
			sc._evaluate = evaluate;
			GameManager.Instance.writeEvlauate(evaluate, HeroState.State.hardReport, this._stageNumber);
			break;
		case gameMode.Expert:
			evaluate = this.reportScore(240f, sc);
			sc._evaluate = evaluate;
			GameManager.Instance.writeEvlauate(evaluate, HeroState.State.expertReport, this._stageNumber);
			break;
		// An unmatched mode shows a C grade and writes nothing to any report.
		default:
			sc._evaluate = "C";
			Debug.Log("<color=red>游戏难度为NULL,无法进行真实评价！</color>");
			break;
		}
		// Must run after the score difference above, so the next stage's score counts from here.
		HeroState.State.lastScore = HeroState.State.score;
		// Unlocks illustration 4 only when it is still locked and every item counted at Start has
		// been destroyed.
		int cgIndex = 4;
		if (!HeroState.State.illustrate[cgIndex] && this._destroyItems >= this._totalItems)
		{
			HeroState.State.unlockCG(cgIndex, false);
		}
		this.checkPassLevelAchive();
		// Saves only when dataSlot is not the empty string.
		if (HeroState.State.dataSlot != "")
		{
			GameManager.Instance.saveGameData();
		}
		yield break;
	}
}
