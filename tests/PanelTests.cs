/*
 * Tests the upgrade, achievement and collection panels that open from the mode menu. Profile boots
 * the game, writes a saveDatas as JSON into Slot_0, then clicks Play and the slot, so each test
 * starts from chosen values. Saved reads Slot_0 back from disk, so the tests check what the game
 * itself wrote, not only its live HeroState. Purchases and unlocks are checked in HeroState, on
 * screen, in the saved file and, for achievements, in Steam.
 */
using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The upgrade panel, the achievements and the collection, from the mode menu.</summary>
public class PanelTests
{
    /// <summary>A player whose profile (Slot_0) holds the given values picks it at the title: Menu_2 is up.</summary>
    static void Profile(Action<saveDatas> edit)
    {
        Host.Boot(Fresh.Folder());
        var save = new saveDatas { playerName = "Tester" };
        edit(save);
        // Written after boot and before Play is pressed, so picking Slot_0 loads these values.
        GameManager.Instance.WriteGameFile("Slot_0", JsonUtility.ToJson(save));
        Host.Click("UI_Main/Menu_1/Btn_Play");
        Host.Seconds(1);
        Host.Click("Slot_0");
        Host.Seconds(1);
    }

    static LangPack Lang => GameManager.Instance.myLangPack;
    static Introduce Intro => GameManager.Instance.upgradePanel.introduce;
    static saveDatas Saved => JsonUtility.FromJson<saveDatas>(GameManager.Instance.ReadGameFile("Slot_0"));
    static void ItemTab() => Host.Click(GameManager.Instance.upgradePanel.itemBtn.gameObject);

    [Fact]
    public void UpgradeLearnsASkillBuysAGemSavesAndRefusesWhatExpCannotPay()
    {
        Profile(s => s.exp = 1000);
        Host.Click("UI_Main/Menu_2/Btn_Upgrade");
        Host.Seconds(1);
        // The grey picture is shown while the skill is not learned.
        Assert.True(Host.Find("SK_0").GetComponent<SkillShow>().grayPic.gameObject.activeSelf);

        Host.Click("SK_0");
        Assert.Equal("Combo Boost", Intro.titTxt.text);
        Assert.Contains("300", Intro.needTxt.text);
        Host.Click("Introduce/learnBtn");
        Assert.True(HeroState.State.SK0);
        // Learning the skill costs 300, so 1000 exp leaves 700.
        Assert.Equal(700, HeroState.State.exp);
        Assert.False(Host.Find("SK_0").GetComponent<SkillShow>().grayPic.gameObject.activeSelf);

        ItemTab();
        Host.Click("ITEM_0");
        Host.Click("Introduce/buyBtn");
        // The first hp gem costs 400, so 700 exp leaves 300. It also raises max hp to 150 and the
        // item's level text to 1/5.
        Assert.Equal((1, 150, 300), (HeroState.State.hpGemLevel, HeroState.State.maxHp, HeroState.State.exp));
        Assert.Equal("1/5", Host.Find("ITEM_0").GetComponent<SkillShow>().lvTxt.text);
        var saved = Saved;
        Assert.True(saved.SK0);
        // The file already holds the skill, the gem and 300 exp, so each purchase is saved at
        // once.
        Assert.Equal((1, 300), (saved.hpGemLevel, saved.exp));

        // The next gem costs 400: the tip says so and there is no buy button to press.
        Host.Click("ITEM_1");
        Assert.Equal(Lang.upgrade_notEnoughExp, Intro.tipTxt.text);
        Assert.False(Intro.buyBtn.gameObject.activeSelf);
        Host.Click(Intro.buyBtn.gameObject);
        // Clicking the hidden button changes nothing: mp gem level stays 0 and exp stays 300.
        Assert.Equal((0, 300), (HeroState.State.mpGemLevel, HeroState.State.exp));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HpRefillFromThePauseMenuFillsHpCountsAnItemAndRaisesThePrice()
    {
        // Hp gem level 5 gives the 350 max hp that the next comment counts on.
        Profile(s => { s.exp = 1000; s.hpGemLevel = 5; });
        Host.Enter("Level_2", gameMode.Easy);
        Host.Seconds(3);
        var hero = Host.Get<PlayerControl>();
        hero.setValue("hp", -300);                       // a beating: 50 of 350 left
        Host.Tap(Host.Keys.Pause);
        Host.Click(GameManager.Instance.pauseMenuPanel.upgradeBtn.gameObject);
        Host.Seconds(1);
        ItemTab();
        Host.Click("ITEM_10");
        Host.Click("Introduce/buyBtn");
        Assert.Equal((350, 350), (hero.hp, HeroState.State.hp));
        // The refill costs 100 of the 1000 exp and doubles the next refill price to 200. It fills
        // both the hero's hp and the state's hp to 350.
        Assert.Equal((900, 200), (HeroState.State.exp, HeroState.State.buyHpExp));
        // The refill also counts as one item used in the level.
        Assert.Equal(1, Host.Get<LevelBase>()._useItemTime);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AchievementsListWithProgressTipsAndUnlockingGivesExpPopupsAndSteam()
    {
        Profile(s =>
        {
            s.exp = 2000; s.PDefenceAmount = 42;
            (s.hpGemLevel, s.mpGemLevel, s.mpConsumeGemLevel, s.powSlotLevel, s.armLevel, s.gunLevel) = (5, 4, 3, 5, 4, 5);
            foreach (var i in new[] { 18, 20, 21, 22 }) s.achiveMent[i] = true;
        });
        Host.Click("UI_Main/Menu_2/Btn_Achivement");
        Host.Seconds(1);
        var box = GameManager.Instance.achiveMentPanel.achiveMentBox;
        // The box holds one entry per achievement name in the language pack.
        Assert.Equal(Lang.achiveNames.Length, box.childCount);
        Assert.NotNull(Host.Find("Achive_18_active"));
        Host.Hover(Host.Find("Achive_13_lock"));
        // Hovering a locked entry shows its progress, here the profile's PDefenceAmount of 42 out
        // of 100.
        Assert.True(Host.Shows(Lang.achive_defense + ": 42/100"));
        Host.Click(GameManager.Instance.achiveMentPanel.backBtn.gameObject);
        Host.Seconds(1);

        // The last blue gem maxes it (19) and everything (23).
        Host.Click("UI_Main/Menu_2/Btn_Upgrade");
        Host.Seconds(1);
        ItemTab();
        Host.Click("ITEM_1");
        Host.Click("Introduce/buyBtn");
        // The gem costs all 2000 exp. The two unlocks pay back 300 and 1000, leaving 1300.
        Assert.Equal(2000 - 2000 + 300 + 1000, HeroState.State.exp);
        // GetAchievement must both succeed and report the achievement as set.
        Assert.All(new[] { "achieve_19", "achieve_23" }, a => Assert.True(SteamUserStats.GetAchievement(a, out bool got) && got));
        Assert.True(Saved.achiveMent[23]);
        // Joins the texts of every live achievement popup, so one check covers all popups on
        // screen.
        Func<string> popup = () => string.Join("|", UnityEngine.Object.FindObjectsOfType<AchiveViewer>().Select(v => v.text.text));
        Host.Frames(1);
        Assert.Contains(Lang.achiveNames[19], popup());
        Host.Click(GameManager.Instance.upgradePanel.backBtn.gameObject);   // the queue waits 2.5 s of game time
        Host.Seconds(2);
        // The second popup is still queued at 2 seconds and is up by 3 seconds.
        Assert.DoesNotContain(Lang.achiveNames[23], popup());
        Host.Seconds(1);
        Assert.Contains(Lang.achiveNames[23], popup());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CollectionGreysLockedArtAndShowsUnlockedArtUntilClicked()
    {
        Profile(s => s.illustrate[2] = true);
        Host.Click("UI_Main/Menu_2/Btn_Collection");
        Host.Seconds(1);
        var panel = GameManager.Instance.collectionPanel;
        // The box holds 13 entries, and only art 2 is unlocked in this profile.
        Assert.Equal(13, panel.collectionBox.childCount);
        var locked = Host.Find("Art_0_lock").GetComponent<Image>();
        // Locked art is greyed through its material, with saturation 0 and value 0.5.
        Assert.Equal((0f, 0.5f), (locked.material.GetFloat("_Saturation"), locked.material.GetFloat("_Value")));
        Host.Click(locked.gameObject);
        // Clicking locked art opens no viewer.
        Assert.Null(Host.Find("artBox(Clone)"));

        Host.Click("Art_2_active");
        var art = Host.Find("artBox(Clone)");
        // Unlocked art opens a copy of artBox showing the panel's sprite for that index, together
        // with the close hint.
        Assert.Same(panel.artImg[2], art.transform.Find("Img").GetComponent<Image>().sprite);
        Assert.True(Host.Shows(Lang.cg_close));
        Host.Click(art);
        Assert.Null(Host.Find("artBox(Clone)"));
        Assert.Empty(Engine.Errors);
    }
}
