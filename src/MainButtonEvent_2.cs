/*
 * Drives the second menu page. It localizes the page's button images, fills nameTxt from the
 * inherited tmpTxt and gates the survival button behind a progress check. OnEnable starts the
 * checkSurvive coroutine by name, and OnDisable stops it by that same name. Survival unlocks once
 * either easyReport or normalReport holds at least 8 entries. Until then the button is dimmed, its
 * ButtonBase is disabled and hovering shows the unlock condition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static AlertPanel;
using TMPro;

public class MainButtonEvent_2 : MainMenuBase {
	public TextMeshProUGUI nameTxt;
	bool unLockSurvive;
	Button _surBtn;
	LangPack lang;
	protected override void OnEnable() {
		base.OnEnable();
		langChange();
		GameManager.LANGSWITCH += langChange;
		nameTxt.text = tmpTxt;
		HeroState.State.checkPlayedTime();
		StartCoroutine("checkSurvive");
	}
	protected override void OnDisable() {
		base.OnDisable();
		// Removes the pointer triggers that checkSurvive attaches to the survival button, so a
		// later enable does not stack another pair.
		GameManager.Instance.DelEventTriggerTo(_surBtn.gameObject);
		StopCoroutine("checkSurvive");
		GameManager.LANGSWITCH -= langChange;
	}
	void langChange() {
		lang = GameManager.Instance.myLangPack;

		foreach(var image in GetComponentsInChildren<Image>()) {
			switch(image.name) {
				case "Btn_Story":
					image.sprite = lang.storyS;
					break;
				case "Btn_Survive":
					image.sprite = lang.surviveS;
					break;
				case "Btn_Upgrade":
					image.sprite = lang.upgradeS;
					break;
				case "Btn_Achivement":
					image.sprite = lang.achiveS;
					break;
				case "Btn_Collection":
					image.sprite = lang.cgS;
					break;
				case "Btn_Back":
					image.sprite = lang.backS;
					break;
				default:
					break;
			}
			image.SetNativeSize();
		}
	}
	/// <summary>
	/// Runs at the end of the enabling frame and takes buttonList[1], the second entry, as the
	/// survival button.
	/// </summary>
	IEnumerator checkSurvive() {
		yield return new WaitForEndOfFrame();
		_surBtn = buttonList[1];
		var _surMat = _surBtn.GetComponent<Image>().material;
		var _BtnColorCtr = _surBtn.GetComponent<ButtonBase>();
		// For example, 8 easy entries with 0 normal entries unlocks the button, but 7 and 7 does
		// not.
		if(HeroState.State.easyReport.Count >= 8 || HeroState.State.normalReport.Count >= 8) {
			_surMat.SetFloat("_Value", 1);
			_BtnColorCtr.enabled = true;
			// Clears any hover triggers left from a check made while the button was locked.
			GameManager.Instance.DelEventTriggerTo(_surBtn.gameObject);
			unLockSurvive = true;
		}
		else {
			_surMat.SetFloat("_Value", 0.5f);
			_BtnColorCtr.enabled = false;
			// Pointer enter shows the tip and pointer exit removes it.
			GameManager.Instance.AddEventTriggerTo(_surBtn.gameObject, EventTriggerType.PointerEnter, delegate {
				goTips(_surBtn);
			});
			GameManager.Instance.AddEventTriggerTo(_surBtn.gameObject, EventTriggerType.PointerExit, delegate {
				GameManager.Instance.removeTips();
			});
			unLockSurvive = false;
		}
	}
	/// <summary>
	/// Builds the tip from the unlock-condition label, a colon and a line break, then the condition
	/// itself in yellow rich-text.
	/// </summary>
	void goTips(Button _btn) {
		GameManager.Instance.showTips(GameManager.Instance.myLangPack.lang_unlockCondition + ": \n<color=yellow>" + GameManager.Instance.myLangPack.unlockSurvive + "</color>");
	}
	protected override void DoClick(Button _thisBtn) {
		base.DoClick(_thisBtn);

		switch(_thisBtn.name) {
			case "Btn_Story":
			case "Btn_Upgrade":
			case "Btn_Achivement":
			case "Btn_Collection":
				GameManager.Instance.OP_Panel(_thisBtn.name, _thisBtn);
				break;
			case "Btn_Survive":
				// While locked, a click does nothing beyond base.DoClick.
				if(unLockSurvive)
					GameManager.Instance.GoLevel("Level_Survive", true);
				break;
			// Finds both menus by name under UI_Main, hides Menu_2 and asks Menu_1 to
			// displayMenu(1).
			case "Btn_Back":
				var _Menu_Root = GameObject.Find("UI_Main").transform;
				var _menu1 = _Menu_Root.Find("Menu_1").GetComponent<MainMenuBase>();
				var _menu2 = _Menu_Root.Find("Menu_2").GetComponent<MainMenuBase>();
				_menu2.gameObject.SetActive(false);
				_menu1.displayMenu(1);
				break;
			default:
				break;
		}
	}
}
