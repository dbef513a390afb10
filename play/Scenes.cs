using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene list: for each scene the root objects (name, tag, the game's components) and the few
/// inspector values without which the scripts can't run. Everything else is a blank placeholder.
/// </summary>
public static partial class Host
{
    static void RegisterScenes()
    {
        Engine.Scenes["Boot"] = BuildBoot;
        Engine.Scenes["Main"] = BuildMain;
        RegisterLevels();
        // Art arrays that the code indexes, as the prefabs hold them.
        Preset<NumberArt>(n => n.numArr = Art<Sprite>(10));
        Preset<HeroStateUI>(h =>
        {
            h.hpBG = Art<Sprite>(6); h.hpBarImg = Art<Sprite>(6); h.hpBarMidImg = Art<Sprite>(6);
            h.mpBG = Art<Sprite>(6); h.mpBarImg = Art<Sprite>(6); h.mpBarMidImg = Art<Sprite>(6);
            h.berserkBG = Art<Sprite>(6);
        });
        Preset<PowAction>(p => p.powBGArr = Art<Sprite>(4));
        SetupTitle(); SetupOptions(); SetupStages(); SetupHero(); SetupEnemies(); SetupSurvival(); SetupPanels(); SetupStories(); SetupSmallParts();
    }

    // Each area of the game adds its scenes and inspector values in its own file.
    static partial void SetupTitle();
    static partial void SetupOptions();
    static partial void SetupStages();
    static partial void SetupHero();
    static partial void SetupEnemies();
    static partial void SetupSurvival();
    static partial void SetupPanels();
    static partial void SetupStories();
    static partial void SetupSmallParts();

    /// <summary>Inspector values for every scene and prefab object of the class (added to any given before).</summary>
    static void Preset<T>(Action<T> set) where T : Component
    {
        Engine.Presets.TryGetValue(typeof(T), out var before);
        Engine.Presets[typeof(T)] = c => { before?.Invoke(c); set((T)c); };
    }

    /// <summary>The first scene: the persistent managers, the top canvas with its panels, and the start script.</summary>
    static void BuildBoot()
    {
        Application.targetFrameRate = 30;
        var gm = Engine.Blank("GameManager", typeof(GameManager), typeof(HeroState), typeof(AudioManager), typeof(EffectManager),
            typeof(PoolManager), typeof(LeaderBoardManager), typeof(SteamManager));
        gm.tag = "GameManager";
        var game = gm.GetComponent<GameManager>();
        game.KTypes = new[] { Resources.Load<KType>("KType_0"), Resources.Load<KType>("KType_1") };
        game.isShowDmg = true;
        EnemyPrefabsInto(gm.GetComponent<EffectManager>());

        var top = Engine.Blank("TopCanvas", gm.transform, typeof(Canvas));
        top.tag = "TopCanvas";
        game.topCanvas = top.transform;
        game.optionPanel = Panel<OptionPanel>(top, "Option");
        game.howToPlayPanel = Panel<HowToPlayPanel>(top, "HowToPlay");
        game.achiveMentPanel = Panel<AchiveMentPanel>(top, "AchiveMent");
        game.collectionPanel = Panel<CollectionPanel>(top, "Collection");
        game.creditsPanel = Panel<Credits>(top, "Credits");
        game.playerDataPanel = Panel<PlayerDataPanel>(top, "PlayerData");
        game.upgradePanel = Panel<UpgradePanel>(top, "Upgrade");
        game.leaderBoardPanel = Panel<LeaderBoardC>(top, "LeaderBoard");
        game.levelPanel = Panel<SelectLevel>(top, "SelectLevel");
        game.gameOverPanel = Engine.Blank("GameOver", top.transform, typeof(GameOver)).GetComponent<GameOver>();
        game.gameOverPanel.gameObject.SetActive(false);
        game.collectionPanel.itemImg = Art<Sprite>(13);
        game.collectionPanel.artImg = Art<Sprite>(13);
        game.pauseMenuPanel = Engine.Blank("PauseMenu", top.transform, typeof(PauseMenu)).GetComponent<PauseMenu>();
        game.pauseMenuPanel.gameObject.SetActive(false);
        game.flashScreen = Engine.Blank("FlashScreen", top.transform, typeof(Image)).GetComponent<Image>();

        var intro = Engine.Blank("Introduce", game.upgradePanel.transform, typeof(Introduce)).GetComponent<Introduce>();
        intro.skillList = Enumerable.Range(0, 19).Select(i => Resources.Load<DescribeThing>("Upgrade/SK_" + i)).ToArray();
        intro.itemList = Enumerable.Range(0, 13).Select(i => Resources.Load<DescribeThing>("Upgrade/ITEM_" + i)).ToArray();
        game.upgradePanel.introduce = intro;

        Engine.Blank("InitScene", typeof(InitScene_BRAROTO));
    }

    /// <summary>An art array of n blank entries, as the inspector would fill it.</summary>
    static T[] Art<T>(int n) where T : UnityEngine.Object, new() => Enumerable.Range(0, n).Select(i => new T { name = typeof(T).Name + "_" + i }).ToArray();

    /// <summary>A panel under the top canvas, hidden until the game shows it.</summary>
    static T Panel<T>(GameObject top, string name) where T : PanelBase
    {
        var panel = Engine.Blank(name, top.transform, typeof(T), typeof(Image));
        panel.SetActive(false);
        return panel.GetComponent<T>();
    }

    /// <summary>The title: the logo's parent, the two menus (Menu_2 hidden until a slot is loaded).</summary>
    static void BuildMain()
    {
        var main = Engine.Blank("Main", typeof(Main_BRAROTO));
        main.GetComponent<Main_BRAROTO>().playerDataPanel = GameManager.Instance.playerDataPanel;
        Engine.Blank("Back");
        var ui = Engine.Blank("UI_Main");
        var m1 = Engine.Blank("Menu_1", ui.transform, typeof(MainButtonEvent));
        foreach (var b in new[] { "Btn_Play", "Btn_HowToPlay", "Btn_Option", "Btn_Credits", "Btn_LeaderBoard", "Btn_HighScores" }) MenuButton(m1, b);
        var m2 = Engine.Blank("Menu_2", ui.transform, typeof(MainButtonEvent_2));
        m2.SetActive(false);
        foreach (var b in new[] { "Btn_Story", "Btn_Survive", "Btn_Upgrade", "Btn_Achivement", "Btn_Collection", "Btn_Back" }) MenuButton(m2, b);
        Camera();
    }

    static GameObject MenuButton(GameObject menu, string name) => Engine.Blank(name, menu.transform, typeof(Image), typeof(Button), typeof(ButtonBase));

    /// <summary>The main camera (tag MainCamera) with CameraMove.</summary>
    static Camera Camera()
    {
        var cam = Engine.Blank("Main Camera", typeof(Camera), typeof(CameraMove));
        cam.tag = "MainCamera";
        return cam.GetComponent<Camera>();
    }
}
