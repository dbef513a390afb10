/*
 * Keeps the main menu's button images in the current language and routes their clicks. Clicking
 * most buttons opens a panel through GameManager.OP_Panel, keyed by the button's own name. The
 * button named Btn_HighScores asks for quit confirmation instead. langChange runs on enable and
 * again on each LANGSWITCH event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainButtonEvent : MainMenuBase {
	LangPack lang;
	protected override void OnEnable() {
		base.OnEnable();
		langChange();
		GameManager.LANGSWITCH += langChange;
	}
	protected override void OnDisable() {
		base.OnDisable();
		GameManager.LANGSWITCH -= langChange;
	}
	/// <summary>
	/// Matches child images by GameObject name. Every child image, matched or not, is then resized
	/// to its sprite's native size.
	/// </summary>
	void langChange() {
		// Cached so quitConfirm can read the shutdown prompt text.
		lang = GameManager.Instance.myLangPack;

		foreach(var image in GetComponentsInChildren<Image>()) {
			switch(image.name) {
				case "Btn_Play":
					image.sprite = lang.startS;
					break;
				case "Btn_HowToPlay":
					image.sprite = lang.howS;
					break;
				case "Btn_Option":
					image.sprite = lang.optionS;
					break;
				case "Btn_Credits":
					image.sprite = lang.creditS;
					break;
				case "Btn_HighScores":
					image.sprite = lang.quitGameS;
					break;
				case "Btn_LeaderBoard":
					image.sprite = lang.leaderBoardS;
					break;
				default:
					break;
			}
			image.SetNativeSize();
		}
	}
	protected override void DoClick(Button _thisBtn) {
		base.DoClick(_thisBtn);

		switch(_thisBtn.name) {
			case "Btn_Play":
			case "Btn_HowToPlay":
			case "Btn_Option":
			case "Btn_Credits":
			case "Btn_LeaderBoard":
				GameManager.Instance.OP_Panel(_thisBtn.name, _thisBtn);
				break;
			case "Btn_HighScores":
				quitConfirm();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// The alert's action logs, quits the application and destroys the alert window. In the Unity
	/// editor, Application.Quit has no effect.
	/// </summary>
	void quitConfirm() {
		var _win = GameManager.Instance.openAlertWin(GameManager.Instance.topCanvas, lang.lang_shutdownGame);
		_win.doAction = delegate {
			Debug.Log("Quit the game!");
			Application.Quit();
			Destroy(_win.gameObject);
		};
	}
}
