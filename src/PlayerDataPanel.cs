/*
 * Shows a fixed number of save slots, reading each slot's stored JSON to display its stats, an
 * error marker or a "new profile" prompt. Clicking an empty slot opens a name-entry sub-panel, and
 * confirming writes a new save into the remembered slot, then rebuilds the list. Clicking a filled
 * slot copies its data onto HeroState.State by reflection and hands control to the main menu.
 * Deleting asks for confirmation through an alert window, then deletes and rebuilds. Listeners and
 * the language-switch subscription are added on enable and removed on disable, so each stays
 * registered once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerDataPanel : PanelBase
{
    /// <summary>
    /// Number of slots built by createSaveList, named Slot_0 up to Slot_2 with the value 3.
    /// </summary>
    int maxSlot = 3;
    public GameObject dateSlot;

    public Transform slotLay;

    public GameObject typePanel;

    Image typeBackImg;

    public Button confirmBtn;
    public Button cancelBtn;

    public TMP_InputField nameArea;

    public List<GameObject> slotPool;

    /// <summary>
    /// Set only when an empty slot is clicked in loadSaveDatas, and read by createSaveDatas as the
    /// file to write; cancelling leaves it unchanged.
    /// </summary>
    string selectedSlotName;

    protected override void OnEnable()
    {
        base.OnEnable();

        typePanel.SetActive(false);
        createSaveList();

        // Added here and removed in OnDisable, so re-enabling the panel does not stack duplicate
        // handlers.
        confirmBtn.onClick.AddListener(createSaveListBefore);
        cancelBtn.onClick.AddListener(cancelWin);

        langChange();
        GameManager.LANGSWITCH += langChange;
    }


    protected override void OnDisable()
    {
        base.OnDisable();

        confirmBtn.onClick.RemoveListener(createSaveListBefore);
        cancelBtn.onClick.RemoveListener(cancelWin);

        GameManager.LANGSWITCH -= langChange;
    }
    /// <summary>
    /// Reapplies localized text, font and button sprites; it runs once on enable and again on every
    /// LANGSWITCH event while enabled.
    /// </summary>
    void langChange()
    {
        LangPack lang = GameManager.Instance.myLangPack;

        var title = winPanel.transform.Find("Title").GetComponent<TextMeshProUGUI>();
        title.text = lang.playerData_title;
        title.font = lang.lang_Font;

        var noticeTxt = typePanel.transform.Find("Tips").GetComponent<TextMeshProUGUI>();
        noticeTxt.text = lang.playerData_typeName;
        noticeTxt.font = lang.lang_Font;

        var typeTxt = typePanel.transform.Find("TypeName/Text Area/Placeholder").GetComponent<TextMeshProUGUI>();
        typeTxt.text = lang.playerData_typeName;
        typeTxt.font = lang.lang_Font;

        var backImg = backBtn.GetComponent<Image>();
        backImg.sprite = lang.backS;
        // SetNativeSize resizes the button to the new sprite, since sprites for different
        // languages may differ in size.
        backImg.SetNativeSize();

        var okImg = confirmBtn.GetComponent<Image>();
        okImg.sprite = lang.okS;
        okImg.SetNativeSize();

        var cancelImg = cancelBtn.GetComponent<Image>();
        cancelImg.sprite = lang.cancelS;
        cancelImg.SetNativeSize();
    }
    protected override void InitData()
    {
        backBtn.onClick.AddListener(() => {
            // Closes the panel only when isPanelAlready is true, so clicks before that are
            // ignored.
            if (isPanelAlready)
            {
                hideMe("v");
            }
        });
        // Cached so an empty-name submission can flash the input's background.
        typeBackImg = typePanel.transform.Find("TypeName").GetComponent<Image>();

        base.InitData();
    }
    
    void createSaveListBefore()
    {
        createSaveDatas(nameArea.text);
    }

    void createSaveList()//ResetSaveInfo
    {
        // Slot objects from the previous build are destroyed first, so rebuilding after a create
        // or delete never leaves stale or doubled slots.
        foreach (GameObject go in slotPool)//清除一波
        {
            Destroy(go);
        }
        slotPool = new List<GameObject>();

        var langPack = GameManager.Instance.myLangPack;

        for (int a = 0; a < maxSlot; a++)
        {
            GameObject slotObj = Instantiate(dateSlot, slotLay);

            // slotName is declared inside the loop, so each delete and click lambda captures its
            // own slot's name rather than the last one.
            string slotName = "Slot_" + a;
            slotObj.name = slotName;
            slotPool.Add(slotObj);

            TextMeshProUGUI[] childTexts = slotObj.GetComponentsInChildren<TextMeshProUGUI>();

            Text playerNameTxt = slotObj.transform.Find("Contant/name").GetComponent<Text>();

            Button delBtn = slotObj.transform.Find("Contant/delBtn").gameObject.GetComponent<Button>();
            delBtn.onClick.AddListener(() => { deleteDate(slotName); });

            Button slotBtn = slotObj.GetComponent<Button>();
            slotBtn.onClick.AddListener(() => {
                // slotBtn sits on slotObj, so its name becomes "errorSlot" when the saved maxCombo
                // is -1; such slots only play an error sound and cannot be loaded.
                if(slotBtn.name == "errorSlot")
                {
                    AudioManager.Instance.PlaySE2(AudioManager.Instance.s_error);
                    return;
                }
                AudioManager.Instance.PlaySE("s_MouseClick_Heavy");
                loadSaveDatas(slotName);
            });

            bool hasFile = GameManager.Instance.HasGameFile(slotName);
            if (!hasFile)
            {
                // Empty slot: every TMP text is hidden except the one named "create", which shows
                // the new-profile label.
                foreach (TextMeshProUGUI go in childTexts)
                {
                    go.font = langPack.lang_Font;
                    if (go.name != "create")
                        go.gameObject.SetActive(false);
                    else
                        go.text = langPack.playerData_newProfile;
                }
                playerNameTxt.gameObject.SetActive(false);
                delBtn.gameObject.SetActive(false);
            }
            else if (hasFile)
            {
                string saveDataStr = GameManager.Instance.ReadGameFile(slotName);
                saveDatas saveData = JsonUtility.FromJson<saveDatas>(saveDataStr);

                // A maxCombo of -1 is treated as a corrupted save, and the displayed values are
                // replaced with an error name and placeholder numbers.
                if(saveData.maxCombo == -1)
                {
                    slotObj.name = "errorSlot";
                    saveData.playerName = "<color=red>Player data Error!</color>";
                    saveData.playedTime = 0;
                    saveData.exp = -1;
                    saveData.topScore = -1;
                }


                foreach (TextMeshProUGUI go in childTexts)
                {
                    go.font = langPack.lang_Font;
                    switch (go.name)
                    {
                        case "exp":
                            {
                                go.text = langPack.playerData_currentExp + "<color=#ffcc00>" + saveData.exp + "</color>";
                            }
                            break;
                        case "maxCombo":
                            {
                                go.text = langPack.playerData_highestCombo + "<color=#ffcc00>" + saveData.maxCombo + "</color>";
                            }
                            break;
                        case "topScore":
                            {
                                go.text = langPack.playerData_highestScore + "<color=#ffcc00>" + saveData.topScore + "</color>";
                            }
                            break;
                        case "playedTime":
                            {
                                go.text = langPack.playerData_playedTime + "<color=#ffcc00>" + GameManager.Instance.timeExchange(saveData.playedTime) + "</color>";
                            }
                            break;
                        case "create":
                            {
                                go.gameObject.SetActive(false);
                            }
                            break;
                        default:
                            {
                            }
                            break;
                    }
                }

                // The name uses a legacy Text component, so it is set separately from the TMP
                // texts above.
                playerNameTxt.text = langPack.playerData_playerName + "<color=#ffcc00>" + saveData.playerName + "</color>";

            }

        }

    }
    void deleteDate(string slotName)
    {
        // The file is read only to fill the player's name into the {0} placeholder of the
        // confirmation message.
        string saveDataStr = GameManager.Instance.ReadGameFile(slotName);
        saveDatas saveData = JsonUtility.FromJson<saveDatas>(saveDataStr);

        string alert = GameManager.Instance.myLangPack.playerData_delData;
        alert = alert.Replace("{0}", saveData.playerName);
        var newWin = GameManager.Instance.openAlertWin(this.transform, alert);
        // Deletion happens only if the alert's action fires; the list is then rebuilt so the slot
        // shows as empty.
        newWin.doAction = delegate
        {
            AudioManager.Instance.PlaySE("s_MouseClick_Heavy");
            GameManager.Instance.DelGameFile(slotName);
            createSaveList();
            newWin.closePanel();
        };
    }

    void createSaveDatas(string _playerName)
    {
        // An empty name is rejected with an error sound and a flash on the input; nothing is
        // written.
        if(_playerName == "")
        {
            AudioManager.Instance.PlaySE("s_error");

            GameManager.Instance.flashImage(typeBackImg);

            return;
        }
        
        AudioManager.Instance.PlaySE("s_MouseClick_Heavy");
        
        // Only playerName is set; every other field keeps the default from saveDatas.
        saveDatas _saveData = new saveDatas
        {
            playerName = _playerName
        };

        string saveDataStr = JsonUtility.ToJson(_saveData);

        // Relies on loadSaveDatas having stored selectedSlotName when the empty slot was clicked.
        GameManager.Instance.WriteGameFile(selectedSlotName, saveDataStr);

        createSaveList();

        typePanel.SetActive(false);
    }

    public void loadSaveDatas(string _slotName)
    {

        // Empty slot: opens name entry, remembers the slot, and pre-fills "Player", or the Steam
        // persona name when Steam is initialized.
        if (!GameManager.Instance.HasGameFile(_slotName))
        {
            typePanel.SetActive(true);
            selectedSlotName = _slotName;
            string typeName = "Player";
            if (SteamManager.Initialized)
            {
                typeName = Steamworks.SteamFriends.GetPersonaName();
            }
            nameArea.text = typeName;

            return;
        }

        string saveDataStr = GameManager.Instance.ReadGameFile(_slotName);
        saveDatas _saveData = JsonUtility.FromJson<saveDatas>(saveDataStr);

        // Copies each public field of saveDatas onto HeroState.State by matching name; any
        // saveDatas field missing from the state's type makes GetField return null and throws.
        foreach (var saveField in _saveData.GetType().GetFields())
        {
            HeroState.State.GetType().GetField(saveField.Name).SetValue(HeroState.State, saveField.GetValue(_saveData));
        }
        HeroState.State.dataSlot = _slotName;
        // Deactivating the panel runs OnDisable, which removes this panel's button listeners and
        // language subscription.
        this.gameObject.SetActive(false);
        HeroState.State.initVal();


        // The main menu is located by object names, so renaming UI_Main, Menu_1 or Menu_2 in the
        // scene breaks loading.
        Transform UImain = GameObject.Find("UI_Main").transform;

        var menu01 = UImain.Find("Menu_1").GetComponent<MainMenuBase>();
        var menu02 = UImain.Find("Menu_2").GetComponent<MainMenuBase>();

        menu01.gameObject.SetActive(false);
        menu02.tmpTxt = _saveData.playerName;

        menu02.displayMenu(1, 0.1f);

    }

    void cancelWin()
    {
        AudioManager.Instance.PlaySE("s_MouseClick_03");
        // Closes name entry only; selectedSlotName keeps its value until another empty slot is
        // clicked.
        typePanel.SetActive(false);
    }
}
