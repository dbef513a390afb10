/*
 * Boots the title scene on throwaway data folders and checks each title and mode-menu button, the
 * save-slot panel and the survival unlock rule. Folder seeds ArmData/Slot_N.sav files before
 * Host.Boot so the slot panel lists them. Save writes JSON encrypted with DES under Key, and Read
 * reverses it, so the tests can both feed the game saves and inspect what it wrote back. Open
 * waits one second after a click because clicks during a panel's fly-in are ignored.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The title menu, the save slots and the mode menu.</summary>
public class TitleTests
{
    /// <summary>
    /// Save and Read both use this key, and the tests expect the game to load and write files under
    /// the same key.
    /// </summary>
    const string Key = "CHANGEME";

    /// <summary>A data folder holding the given save files (text as it lies on disk).</summary>
    static string Folder(params (int slot, string text)[] files)
    {
        var dir = Fresh.Folder();
        Directory.CreateDirectory(Path.Combine(dir, "ArmData"));
        // Text goes to disk exactly as given, so a slot can hold a string that is not a save at
        // all.
        foreach (var (slot, text) in files) File.WriteAllText(SlotFile(dir, slot), text);
        return dir;
    }
    static string SlotFile(string dir, int slot) => Path.Combine(dir, "ArmData", "Slot_" + slot + ".sav");
    static string Save(saveDatas d) => EncryptStr.EncryptDES(JsonUtility.ToJson(d), Key);
    static saveDatas Read(string dir, int slot) => JsonUtility.FromJson<saveDatas>(EncryptStr.DecryptDES(File.ReadAllText(SlotFile(dir, slot)), Key));
    /// <summary>
    /// The easy and normal counts set the lengths of the grade lists that the survival unlock
    /// theory varies.
    /// </summary>
    static saveDatas Veteran(int easy = 0, int normal = 0) => new saveDatas
    {
        playerName = "Vet", exp = 1234, maxCombo = 77, topScore = 9000, playedTime = 3725,
        easyReport = Enumerable.Repeat("S", easy).ToList(), normalReport = Enumerable.Repeat("A", normal).ToList(),
    };

    static PlayerDataPanel Slots => GameManager.Instance.playerDataPanel;
    /// <summary>Clicks a button, then waits out a panel's fly-in (clicks during it are ignored).</summary>
    static void Open(string path) { Host.Click(path); Host.Seconds(1); }
    /// <summary>Boots on the folder and loads slot 1 from the save-slot panel.</summary>
    static void BootAndLoad(string dir)
    {
        Host.Boot(dir);
        Open("UI_Main/Menu_1/Btn_Play");
        Host.Click("Slot_1");
        Host.Seconds(1);
    }
    static void Hover(GameObject go)
    {
        var data = new PointerEventData { pointerId = -1 };
        // Calls the enter handlers directly rather than going through the event system. The two
        // frames that follow let any tooltip appear before it is checked.
        foreach (var h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
        Host.Frames(2);
    }

    [Theory]
    [InlineData("Btn_Play", typeof(PlayerDataPanel))]
    [InlineData("Btn_HowToPlay", typeof(HowToPlayPanel))]
    [InlineData("Btn_Option", typeof(OptionPanel))]
    [InlineData("Btn_Credits", typeof(Credits))]
    [InlineData("Btn_LeaderBoard", typeof(LeaderBoardC))]
    public void TitleButtonOpensItsPanel(string button, System.Type panel)
    {
        Host.Boot(Fresh.Folder());
        Open("UI_Main/Menu_1/" + button);
        // The last entry in UIList is the most recently opened panel. The zero timeScale asserted
        // below shows that an open panel pauses game time.
        var top = GameManager.Instance.UIList.Last();
        Assert.NotNull(top.GetComponent(panel));
        Assert.True(top.activeInHierarchy);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void QuitAsksFirstAndCancelKeepsPlaying()
    {
        Host.Boot(Fresh.Folder());
        // This button raises the shutdown prompt, as the language string checked next shows.
        // Cancel must close the prompt without requesting quit.
        Host.Click("UI_Main/Menu_1/Btn_HighScores");
        Assert.True(Host.Shows(GameManager.Instance.myLangPack.lang_shutdownGame));
        Host.Click(GameManager.Instance.alertWin.cancelBtn.gameObject);
        Assert.False(Engine.QuitRequested);
        Assert.False(Host.Shows(GameManager.Instance.myLangPack.lang_shutdownGame));

        Host.Click("UI_Main/Menu_1/Btn_HighScores");
        Host.Click(GameManager.Instance.alertWin.confirmeBtn.gameObject);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void NewProfileRefusesAnEmptyNameThenIsSavedAndLoaded()
    {
        var dir = Folder();
        Host.Boot(dir);
        Open("UI_Main/Menu_1/Btn_Play");
        Host.Click("Slot_0");
        Assert.True(Slots.typePanel.activeSelf);
        // A new profile's name field starts filled with the platform persona name.
        Assert.Equal(Steamworks.SteamFriends.GetPersonaName(), Slots.nameArea.text);

        // An empty name plays the error sound, writes no file and leaves the name panel open.
        Slots.nameArea.text = "";
        Host.Click(Slots.confirmBtn.gameObject);
        Assert.Equal("s_error", AudioSource.Played.Last());
        Assert.False(File.Exists(SlotFile(dir, 0)));
        Assert.True(Slots.typePanel.activeSelf);

        Slots.nameArea.text = "Ann";
        Host.Click(Slots.confirmBtn.gameObject);
        Assert.Equal("Ann", Read(dir, 0).playerName);
        Assert.False(Slots.typePanel.activeSelf);
        Assert.True(Host.Shows("Ann"));

        // Clicking the slot a second time, now that its file exists, loads it. The slot is
        // recorded, Menu_1 is hidden and Menu_2 shows the profile name.
        Host.Click("Slot_0");
        Host.Seconds(1);
        Assert.Equal("Slot_0", HeroState.State.dataSlot);
        Assert.Equal("Ann", HeroState.State.playerName);
        Assert.False(Host.Find("UI_Main/Menu_1").activeSelf);
        Assert.Equal("Ann", Host.Find("UI_Main/Menu_2").GetComponent<MainButtonEvent_2>().nameTxt.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SlotsShowTheirRecordsRefuseABrokenFileAndDeleteAfterAsking()
    {
        // Slot 1 holds a proper save, and slot 2 holds text that cannot be decrypted.
        var dir = Folder((1, Save(Veteran())), (2, "not a save"));
        Host.Boot(dir);
        Open("UI_Main/Menu_1/Btn_Play");
        var row = Host.Find("Slot_1").GetComponentsInChildren<TMPro.TextMeshProUGUI>().ToDictionary(t => t.name, t => t.text);
        Assert.Contains(">1234<", row["exp"]);
        Assert.Contains(">77<", row["maxCombo"]);
        Assert.Contains(">9000<", row["topScore"]);
        // The 3725 seconds of playedTime display as 01:02:05, because 3725 = 3600 + 120 + 5.
        Assert.Contains(">01:02:05<", row["playedTime"]);
        Assert.Contains("Vet", Host.Find("Slot_1/Contant/name").GetComponent<UnityEngine.UI.Text>().text);

        // The broken file gets no Slot_2 row but an errorSlot instead. Clicking it only plays the
        // error sound, so the panel stays open and no slot is loaded.
        Assert.Null(Host.Find("Slot_2"));
        Host.Click("errorSlot");
        Assert.Equal(AudioManager.Instance.s_error.name, AudioSource.Played.Last());
        Assert.True(Slots.gameObject.activeSelf);
        Assert.Equal("", HeroState.State.dataSlot);

        // Deleting asks first, so the file survives until the alert is confirmed. Afterwards the
        // delete button is hidden.
        Host.Click("Slot_1/Contant/delBtn");
        Assert.True(File.Exists(SlotFile(dir, 1)));
        Host.Click(GameManager.Instance.alertWin.confirmeBtn.gameObject);
        Assert.False(File.Exists(SlotFile(dir, 1)));
        Assert.False(Host.Find("Slot_1/Contant/delBtn").activeSelf);
    }

    [Fact]
    public void LoadedSlotFillsTheHeroAndIsSavedBackInto()
    {
        var vet = Veteran();
        // 21600 seconds, exactly six hours.
        vet.playedTime = 6 * 60 * 60;
        var dir = Folder((1, Save(vet)));
        BootAndLoad(dir);
        Assert.Equal("Vet", Host.Find("UI_Main/Menu_2").GetComponent<MainButtonEvent_2>().nameTxt.text);
        Assert.Equal(9000, HeroState.State.topScore);
        Assert.Equal(77, HeroState.State.maxCombo);
        // Menu_2 checks the played time: six hours unlock achievement 31, saved into Slot_1.
        Assert.True(HeroState.State.achiveMent[31]);
        var saved = Read(dir, 1);
        Assert.True(saved.achiveMent[31]);
        // The equal exp shows that the whole hero state was saved back into the slot on load.
        Assert.Equal(HeroState.State.exp, saved.exp);
    }

    [Fact]
    public void ModeMenuOpensTheStoryMapAndGoesBack()
    {
        BootAndLoad(Folder((1, Save(Veteran()))));
        Open("UI_Main/Menu_2/Btn_Story");
        Assert.True(GameManager.Instance.levelPanel.gameObject.activeSelf);
        // The level panel has its own back button, and it closes the story map without leaving
        // Menu_2.
        Open("SelectLevel/winPanel/backBtn");
        Assert.False(GameManager.Instance.levelPanel.gameObject.activeSelf);

        Host.Click("UI_Main/Menu_2/Btn_Back");
        Assert.False(Host.Find("UI_Main/Menu_2").activeSelf);
        Assert.True(Host.Find("UI_Main/Menu_1").activeSelf);
    }

    [Theory]
    [InlineData("Btn_Upgrade", typeof(UpgradePanel))]
    [InlineData("Btn_Achivement", typeof(AchiveMentPanel))]
    [InlineData("Btn_Collection", typeof(CollectionPanel))]
    public void ModeButtonOpensItsPanel(string button, System.Type panel)
    {
        BootAndLoad(Folder((1, Save(Veteran()))));
        Open("UI_Main/Menu_2/" + button);
        Assert.NotNull(GameManager.Instance.UIList.Last().GetComponent(panel));
    }

    [Theory]
    [InlineData(7, 7, false)]
    [InlineData(8, 0, true)]
    [InlineData(0, 8, true)]
    public void SurvivalOpensOnlyAfterEightGrades(int easy, int normal, bool open)
    {
        BootAndLoad(Folder((1, Save(Veteran(easy, normal)))));
        var survive = Host.Find("UI_Main/Menu_2/Btn_Survive");
        Hover(survive);
        // Hovering shows the unlock hint only while survival is still locked.
        Assert.Equal(!open, Host.Shows(GameManager.Instance.myLangPack.unlockSurvive));
        Assert.Empty(Engine.Errors);
        Host.Click(survive);
        Host.Seconds(1);
        // A locked click stays on Main, while an open one loads the arena.
        Assert.Equal(open ? "Level_Survive" : "Main", Host.Scene);
    }
}
