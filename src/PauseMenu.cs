/*
 * Runs the in-level pause menu. The menu button opens the list and pauses the game through
 * GameManager, and continue reverses both. Upgrade, controls and options open panels by the main
 * menu's button names, and quit asks for confirmation before loading Main. Button listeners are
 * added in OnEnable and removed in OnDisable, so re-enabling does not register them twice. The
 * pause key toggles the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

public class PauseMenu : MonoBehaviour {
	public Button menuBtn;
	public Button continueBtn;
	public Button upgradeBtn, controlBtn, optionBtn, quitBtn;
	public GameObject menuList;
	public TextMeshProUGUI menuTitleText, menuBtnText, continueBtnText, upgradeBtnText, howBtnText, optionBtnText, quitBtnText;
	LangPack lang;
	private void OnEnable() {
		menuBtn.onClick.AddListener(showMe);
		continueBtn.onClick.AddListener(hiedMe);
        upgradeBtn.onClick.AddListener(openUpgrade);
        controlBtn.onClick.AddListener(openControl);
        optionBtn.onClick.AddListener(openOption);
        quitBtn.onClick.AddListener(quitConfirm);

        langChange();
        GameManager.LANGSWITCH += langChange;
        // Every enable starts with the list closed and the game unpaused.
        hiedMe();
    }
    private void OnDisable()
    {
        menuBtn.onClick.RemoveListener(showMe);
        continueBtn.onClick.RemoveListener(hiedMe);
        upgradeBtn.onClick.RemoveListener(openUpgrade);
        controlBtn.onClick.RemoveListener(openControl);
        optionBtn.onClick.RemoveListener(openOption);
        quitBtn.onClick.RemoveListener(quitConfirm);
        GameManager.LANGSWITCH -= langChange;
    }
	void langChange() {
		lang = GameManager.Instance.myLangPack;
		menuBtnText.text = lang.pause_menuBtn;
		menuTitleText.text = lang.pause_menuTitle;
		continueBtnText.text = lang.pause_continue;
		upgradeBtnText.text = lang.pause_upgrade;
		howBtnText.text = lang.pause_howtoplay;
		optionBtnText.text = lang.pause_option;
		quitBtnText.text = lang.pause_quit;
		// The chained assignment gives all seven texts the language's font.
		menuBtnText.font = menuTitleText.font = continueBtnText.font = upgradeBtnText.font = howBtnText.font = optionBtnText.font = quitBtnText.font = lang.lang_Font;
	}
	/// <summary>
	/// openUI registers the list, so Update's UIList check sees the menu as open.
	/// </summary>
	public void showMe() {
		AudioManager.Instance.PlaySE("s_MouseClick_Heavy");
		menuList.SetActive(true);
		menuBtn.gameObject.SetActive(false);
        GameManager.Instance.setGamePause(true);
        GameManager.Instance.isPauseMenu = true;
        GameManager.Instance.openUI(menuList);
    }
    public void hiedMe() {
        menuList.SetActive(false);
        menuBtn.gameObject.SetActive(true);
        GameManager.Instance.setGamePause(false);
        GameManager.Instance.isPauseMenu = false;
        GameManager.Instance.closeUI(menuList);
    }
    private void openUpgrade()
    {
        GameManager.Instance.OP_Panel("Btn_Upgrade");
    }
     private void openControl()
    {
        GameManager.Instance.OP_Panel("Btn_HowToPlay");
    }
    private void openOption()
    {
        GameManager.Instance.OP_Panel("Btn_Option");
    }

    private void quitConfirm() {
        var _win = GameManager.Instance.openAlertWin(this.transform, lang.pause_confirmQuit);
        _win.doAction = delegate {
            GameManager.Instance.GoLevel("Main", true);
            // Main_BRAROTO.Start reads lastSceneName and skips opening the story panel when it
            // equals Level_Survive.
            GameManager.Instance.lastSceneName = SceneManager.GetActiveScene().name;
            _win.closePanel();
        };
    }
	private void Update() {
		// Acts on key release. If the list is not registered it opens; otherwise keyCloseUI closes
		// it with closeAllPanel passed as the callback.
		if (Input.GetKeyUp(GameManager.Instance.myKeymap.Pause)) {
			if (!GameManager.Instance.UIList.Contains(menuList))
				showMe();
			else
				GameManager.Instance.keyCloseUI(menuList, GameManager.Instance.closeAllPanel);
		}
	}
}
