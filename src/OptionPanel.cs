/*
 * Runs the options window. It covers mixer volumes, mute, full screen, key layout and language.
 * InitData wires the control listeners, showPanel copies the current AudioManager and GameManager
 * state into the controls, and hideMe writes the settings to PlayerPrefs. Slider values are passed
 * straight to the AudioMixer's exposed parameters as levels. A slider at its minimum maps to
 * minVol, and so does mute.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Audio;
using TMPro;

public class OptionPanel : PanelBase {
	public AudioMixer audioMixer;
	public Slider mainSlider, bgmSlider, seSlider;
	private float mainVol, bgmVol, seVol;
	/// <summary>
	/// -80 is the AudioMixer attenuation floor in decibels, which is silence.
	/// </summary>
	private float minVol = -80;

    public Toggle muteToggle, fullScreenToggle, type1Toggle, type2Toggle;
    public TextMeshProUGUI keyIntroduce; 
    Toggle[] langToggles;
    LangPack lang;
    private void Awake()
    {
        GetComponentsInChildren<Toggle>();
        // Each language toggle's GameObject name doubles as the language identifier. It is passed
        // to setLangType and compared with nowLangName in showPanel.
        langToggles = transform.Find("winPanel/LangGroup").GetComponentsInChildren<Toggle>();
        foreach(Toggle tg in langToggles)
        {
            // The off event is ignored, so only the toggle that became selected sets the language.
            tg.onValueChanged.AddListener((bool isOn)=> {
                if(isOn) GameManager.Instance.setLangType(tg.name);
            });
        }

        // Called here as well as subscribed in OnEnable, so the texts are filled before the panel
        // is first shown.
        langChange();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        
        GameManager.LANGSWITCH += langChange;
  
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        GameManager.LANGSWITCH -= langChange;
    }
    /// <summary>
    /// optionStr is read by position: 0 title, 1 main, 2 BGM, 3 SE, 4 mute, 5 full screen, 6 and 7
    /// the two key types. It needs at least 8 entries. Static texts whose names match no case are
    /// left untouched.
    /// </summary>
    void langChange()
    {
        lang = GameManager.Instance.myLangPack;
        var comps = transform.Find("winPanel/StaticText").GetComponentsInChildren<TextMeshProUGUI>();
        foreach(var comp in comps)
        {
            switch (comp.name)
            {
                case "Title":
                comp.text = lang.optionStr[0];
                comp.font = lang.lang_Font;
                break;
                case "MainText":
                comp.text = lang.optionStr[1];
                comp.font = lang.lang_Font;
                break;
                case "BgmText":
                comp.text = lang.optionStr[2];
                comp.font = lang.lang_Font;
                break;
                case "SeText":
                comp.text = lang.optionStr[3];
                comp.font = lang.lang_Font;
                break;
            }
        }
        var mute = muteToggle.transform.Find("Background/MuteText").GetComponent<TextMeshProUGUI>();
        mute.text = lang.optionStr[4];
        mute.font = lang.lang_Font;

        var full = fullScreenToggle.transform.Find("Background/Text").GetComponent<TextMeshProUGUI>();
        full.text = lang.optionStr[5];
        full.font = lang.lang_Font;
        
        var type1 = type1Toggle.transform.Find("Background/Text").GetComponent<TextMeshProUGUI>();
        type1.text = lang.optionStr[6];
        type1.font = lang.lang_Font;

        var type2 = type2Toggle.transform.Find("Background/Text").GetComponent<TextMeshProUGUI>();
        type2.text = lang.optionStr[7];
        type2.font = lang.lang_Font;

        var key = transform.Find("winPanel/KeyDescribe").GetComponent<TextMeshProUGUI>();
        key.text = lang.op_keyDescribe;
        key.font = lang.lang_Font;
        keyIntroduce.font = lang.lang_Font;

        // backBtn comes from PanelBase and gets the language's OK sprite.
        var img = backBtn.GetComponent<Image>();
        img.sprite = lang.okS;
        img.SetNativeSize();

    }
    /// <summary>
    /// Setting isOn or value here fires the listeners from InitData whenever the value actually
    /// changes. Syncing the controls therefore also pushes the values back to the mixer and
    /// AudioManager.
    /// </summary>
    public override void showPanel(Button _callBackBtn, string type = "h")
    {
        base.showPanel(_callBackBtn, type);
        muteToggle.isOn = AudioManager.Instance.isMute;
        // Any mode other than Windowed, such as FullScreenWindow or ExclusiveFullScreen, counts as
        // full screen.
        if(Screen.fullScreenMode == FullScreenMode.Windowed){
            fullScreenToggle.isOn = false;
        }
        else {
           fullScreenToggle.isOn = true; 
        }

        // A nowKeyType other than 0 or 1 leaves both toggles as they were.
        if(GameManager.Instance.nowKeyType == 0){
            type1Toggle.isOn = true;
        }
        if(GameManager.Instance.nowKeyType == 1) {
            type2Toggle.isOn = true;
        }

        foreach(Toggle tg in langToggles){
            if(tg.name == GameManager.Instance.nowLangName)
                tg.isOn = true;
        }
        // While muted, the slider shows silence. Its listener skips SetLastVolume while muted, so
        // the remembered main level survives for unmuting.
        if (AudioManager.Instance.isMute)
            mainSlider.value = minVol;
        else
            mainSlider.value = AudioManager.Instance.GetLastVolume("Main");

        bgmSlider.value = AudioManager.Instance.GetLastVolume("Bgm");
        seSlider.value = AudioManager.Instance.GetLastVolume("Se");

    }
    /// <summary>
    /// Applies the key type, then lists 13 bindings in a fixed order. Arrow keys go through
    /// parseKeyArrow, other keys print as they are, and two lines show Defence combos.
    /// </summary>
    void selectedKeyType(int ID){
        GameManager.Instance.setKeyType(ID);
        var type = GameManager.Instance.myKeymap;

        var keyStr = "";
        keyStr += GameManager.Instance.parseKeyArrow(type.Jump.ToString())+ "\n";
        keyStr += GameManager.Instance.parseKeyArrow(type.Crouch.ToString())+ "\n";
        keyStr += GameManager.Instance.parseKeyArrow(type.Left.ToString())+ "\n";
        keyStr += GameManager.Instance.parseKeyArrow(type.Right.ToString())+ "\n";
        keyStr += type.LightAtk + "\n";
        keyStr += type.HeavyAtk + "\n";
        keyStr += type.Dash + "\n";
        keyStr += type.Defence + "\n";
        keyStr += type.GunSwitch + "\n";
        keyStr += type.Berserk + "\n";
        keyStr +=  type.Defence + " + " + type.Dash+ "\n";
        keyStr +=  type.Defence + " + " + type.LightAtk+ "\n";
        keyStr +=  type.Pause;
        keyIntroduce.text = keyStr;
        keyIntroduce.font = lang.lang_Font;
    }

    /// <summary>
    /// Pressing the main slider first cancels mute so it can be dragged, and pressing the SE slider
    /// plays a sample effect.
    /// </summary>
    protected override void InitData(){
        base.InitData();
        muteToggle.onValueChanged.AddListener((bool isOn) => { MuteSet(isOn); });
        fullScreenToggle.onValueChanged.AddListener((bool isOn) => { FullScreenSet(isOn); });
        type1Toggle.onValueChanged.AddListener((bool isOn)=> {
            if(isOn)
                selectedKeyType(0);
        });
        type2Toggle.onValueChanged.AddListener((bool isOn)=> {
            if(isOn)
                selectedKeyType(1);
        });
        GameManager.Instance.AddEventTriggerTo(mainSlider.gameObject, EventTriggerType.PointerDown, e => { cancleMute(); });
        GameManager.Instance.AddEventTriggerTo(seSlider.gameObject, EventTriggerType.PointerDown, e => { pSE("s_Effect01"); });
        mainSlider.onValueChanged.AddListener(a => {
            // For example, a slider resting at its minimum sends -80 to the mixer, while any
            // higher value is sent unchanged.
            float vol = mainSlider.value <= mainSlider.minValue ? minVol : mainSlider.value;

            audioMixer.SetFloat("MainVolume", vol);
            // Skipped while muted, so mute-driven slider moves do not overwrite the level to
            // restore.
            if (!AudioManager.Instance.isMute) AudioManager.Instance.SetLastVolume("Main", vol);
        });
        bgmSlider.onValueChanged.AddListener(a => {
            float vol = bgmSlider.value <= bgmSlider.minValue ? minVol : bgmSlider.value;

            audioMixer.SetFloat("BgmVolume", vol);
            AudioManager.Instance.SetLastVolume("Bgm", vol);
        });
        seSlider.onValueChanged.AddListener(a => {
            float vol = seSlider.value <= seSlider.minValue ? minVol : seSlider.value;

            audioMixer.SetFloat("SeVolume", vol);
            AudioManager.Instance.SetLastVolume("Se", vol);
        });
    }

    void pSE(string str = "s_MouseClick_01")
    {
        AudioManager.Instance.PlaySE(str);
    }
    /// <summary>
    /// Saves on every hide. isMute is stored as the bool's "True" or "False" text, and the
    /// full-screen state is saved when toggled instead.
    /// </summary>
    public override void hideMe(string type = "h") {
        
        base.hideMe(type);
        PlayerPrefs.SetFloat("MainVolume", AudioManager.Instance.lastMainVolume);
        PlayerPrefs.SetFloat("BgmVolume", AudioManager.Instance.lastBgmVolume);
        PlayerPrefs.SetFloat("SeVolume", AudioManager.Instance.lastSeVolume);
        PlayerPrefs.SetString("isMute", AudioManager.Instance.isMute.ToString());
        PlayerPrefs.SetInt("KeyType", GameManager.Instance.nowKeyType);
        PlayerPrefs.SetString("LangType", GameManager.Instance.nowLangName);
    }
    /// <summary>
    /// Called on pointer down on the main slider, and only acts when the mute toggle is on.
    /// </summary>
    void cancleMute(){
        if(muteToggle.isOn) {
            // The slider's current value, clamped to silence at its bottom as the listener does, is
            // stored as the main volume before unmuting, so MuteSet(false) restores it.
            AudioManager.Instance.SetLastVolume("Main", mainSlider.value <= mainSlider.minValue ? minVol : mainSlider.value);
            MuteSet(false);
        }
    }
    /// <summary>
    /// Stores 1 for full screen and 0 for windowed.
    /// </summary>
    void FullScreenSet(bool isOn){
        GameManager.Instance.SetFullScreen(isOn);
        if(isOn){
            PlayerPrefs.SetInt("FullScreenStat", 1);
        }
        else{
            PlayerPrefs.SetInt("FullScreenStat", 0);
        }
    }
    void MuteSet(bool isOn) {
        if(isOn) {
            // Reads the live mixer level before silencing it, so unmuting can return to it; when
            // already muted (a muted start) the mixer holds -80 and the remembered level is kept.
            if (!AudioManager.Instance.isMute) {
                audioMixer.GetFloat("MainVolume", out mainVol);
                AudioManager.Instance.SetLastVolume("Main", mainVol);
            }
            // isMute is set before the slider moves, so the slider listener on the next lines does
            // not overwrite the remembered volume.
            AudioManager.Instance.isMute = true;
            // Keeps the toggle in step when MuteSet is reached from code. Toggle skips its
            // callback when the value is unchanged, so a repeat call ends there.
            muteToggle.isOn = true;
            float _mute = minVol;
            mainSlider.value = _mute;
            audioMixer.SetFloat("MainVolume", _mute);

            // The BGM and SE sliders stay locked until unmuting.
            bgmSlider.interactable = false;
            seSlider.interactable = false;
        }
        else {
            audioMixer.SetFloat("MainVolume", AudioManager.Instance.lastMainVolume);
            // Runs while isMute is still true, so the slider listener updates the mixer without
            // changing the stored level.
            mainSlider.value = AudioManager.Instance.GetLastVolume("Main");
            AudioManager.Instance.isMute = false;
            muteToggle.isOn = false;

            bgmSlider.interactable = true;
            seSlider.interactable = true;
        }
    }
}
