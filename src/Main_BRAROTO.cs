/*
 * Starts the main scene. It restarts the audio with the main BGM, reinitializes game values and
 * zeroes lastScore. If a save slot is set, it loads that slot and opens the story panel, unless
 * the previous scene was Level_Survive. It also swaps in the game logo for the current language.
 */
using UnityEngine;
using UnityEngine.UI;

public class Main_BRAROTO : MonoBehaviour {
	public PlayerDataPanel playerDataPanel;
	public GameObject GameLogo;
	
	private void OnEnable() {
		langChange();
		GameManager.LANGSWITCH += langChange;

	}	
	private void OnDisable() {
		GameManager.LANGSWITCH -= langChange;
	}
	private void Start() {
		AudioManager.Instance.StopBGM();
		AudioManager.Instance.StopEA();
		AudioManager.Instance.PlayBGM("bgm_main");
		GameManager.Instance.InitGameValue();

		HeroState.State.lastScore = 0;
		if(HeroState.State.dataSlot != "") {
			playerDataPanel.loadSaveDatas(HeroState.State.dataSlot);
			if(GameManager.Instance.lastSceneName != "Level_Survive")
				GameManager.Instance.OP_Panel("Btn_Story");
		}
	}
	/// <summary>
	/// Destroys the current logo and loads "UI/GameLogo" plus nowLangName from Resources. If no
	/// such prefab exists, it falls back to GameLogoCN_S. The new logo is parented under the object
	/// named Back.
	/// </summary>
	void langChange() {
		Destroy(GameLogo);
		string mySuffix = GameManager.Instance.nowLangName;
		var _res = Resources.Load<GameObject>("UI/GameLogo" + mySuffix);
		if(_res != null) {
			GameLogo = Instantiate(_res, GameObject.Find("Back").transform);
			return;
		}
		GameLogo = Instantiate(Resources.Load<GameObject>("UI/GameLogoCN_S"), GameObject.Find("Back").transform);
	}
	void Update() {

	}
}
