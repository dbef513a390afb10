using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The stage map, a wave stage to its clear, the pause menu, game over.</summary>
public class StageTests
{
    /// <summary>A fresh player makes a profile in Slot_0 (title clicks), has the progress given, and opens the story map.</summary>
    static void OpenMap(Action<HeroState> progress)
    {
        Host.Boot(Fresh.Folder());
        UnityEngine.Random.InitState(7);
        Host.Click("UI_Main/Menu_1/Btn_Play");
        Host.Seconds(0.5f);
        Host.Click(Host.Find("Slot_0"));
        Host.Click(GameManager.Instance.playerDataPanel.confirmBtn.gameObject);
        Host.Click(Host.Find("Slot_0"));
        progress(HeroState.State);
        Host.Click("UI_Main/Menu_2/Btn_Story");
        Host.Seconds(0.5f);
    }

    /// <summary>Picks a stage point and waits until its title is typed.</summary>
    static void PickStage(int id, string title)
    {
        Host.Click("Stage_" + id);
        Assert.True(Host.Until(() => Host.Shows(title), 300), "typed " + title);
        Host.Frames(3);
    }

    static PlayerControl Hero => Host.Find("Hero").GetComponent<PlayerControl>();
    static SelectLevel Map => GameManager.Instance.levelPanel;

    [Fact]
    public void StageMapUnlocksTiersByGradesAndEntersTheChosenStage()
    {
        OpenMap(hs => { hs.normalReport.AddRange(Enumerable.Repeat("A", 14)); hs.hardReport.AddRange(new[] { "S", "B" }); });
        Assert.Equal(gameMode.Easy, GameManager.Instance.selectGameMode);
        Assert.True(Map.hardBtn.enabled);
        Assert.False(Map.expertBtn.enabled);

        // A locked tier: clicking does nothing, hovering tells what unlocks it.
        Host.Click(Map.expertBtn.gameObject);
        Assert.Equal(gameMode.Easy, GameManager.Instance.selectGameMode);
        Host.Hover(Map.expertBtn.gameObject);
        Host.Frames(1);
        Assert.True(Host.Shows("Clear [Hard] difficulty"));

        Host.Click(Map.hardBtn.gameObject);
        Assert.Equal(gameMode.Hard, GameManager.Instance.selectGameMode);
        Assert.Equal("B", Host.Find("Stage_1").GetComponent<LevelPoint>().reportTxt.text);
        Assert.False(Map.focusMask.transform.Find("Stage_3").gameObject.activeSelf);
        PickStage(2, "Stage 3 (Hard): Docks");
        Assert.Equal(2, GameManager.Instance.selectStageID);

        Host.Click(Map.stageEntryBtn.gameObject);
        Assert.True(Host.WaitScene("Level_3"));
        Assert.Equal(gameMode.Hard, GameManager.Instance.selectGameMode);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Plays the stage on until its report shows, walking right between waves. A lone enemy is
    /// fought with keys (heavy attacks, facing it); a crowd is struck down through the game's own
    /// hit (checkEnemyHit with the hero as the attacker). Returns how many fell to the keys.
    /// </summary>
    static int PlayToClear(int maxFrames = 3000)
    {
        var hero = Hero;
        int byKeys = 0;
        CharacterBase fought = null;
        for (int f = 0; f < maxFrames && Host.Find("StageClear(Clone)") == null; f++)
        {
            if (fought != null && fought.isDead) { byKeys++; fought = null; }
            var foes = GameManager.EnemyBox.Where(e => e != null && !e.isDead && Engine.HasStarted(e)).ToList();
            Host.Release(KeyCode.A); Host.Release(KeyCode.D);
            if (foes.Count == 0) Host.Hold(KeyCode.D);
            else if (GameManager.EnemyBox.Count > 1) foes.ForEach(Strike);
            else
            {
                fought = foes[0];
                float dx = fought.transform.position.x - hero.transform.position.x;
                var toward = dx > 0 ? KeyCode.D : KeyCode.A;
                if (Mathf.Abs(dx) > 2f) Host.Hold(toward);
                else if (Mathf.Sign(dx) != hero.facing) Host.Tap(toward);
                else Host.Tap(KeyCode.K);
            }
            Host.Frames(1);
        }
        Host.Release(KeyCode.A); Host.Release(KeyCode.D);
        return byKeys;
    }

    static void Strike(CharacterBase e) => e.checkEnemyHit(new AttackInfo { atkObj = Hero.gameObject, atkIC = Hero, damageNumer = -9999 });

    /// <summary>A profile with the given easy grades enters the next stage from the map (Berserk key on the typed title).</summary>
    static void EnterNextEasyStage(params string[] grades)
    {
        OpenMap(hs => hs.easyReport.AddRange(grades));
        int id = grades.Length;
        PickStage(id, "Stage " + (id + 1) + " (Easy): " + GameManager.StageName[id]);
        Host.Tap(KeyCode.Space);
        Assert.True(Host.WaitScene(GameManager.StageSceneIndex[id]));
    }

    [Fact]
    public void AWaveStagePlayedToItsClearIsGradedSavedAndLeadsOn()
    {
        EnterNextEasyStage("B");

        // Walking on while a wave stands: the hero is held inside its move area.
        Host.Hold(KeyCode.D);
        Host.Until(() => GameManager.EnemyBox.Count > 0, 600);
        Host.Seconds(1);
        Assert.InRange(Hero.transform.position.x, 28f, 31.5f);   // (a worker's long pipe may knock him back from the edge)
        Assert.Equal(4, GameManager.EnemyBox.Count);

        Assert.Equal(1, PlayToClear());
        var report = Host.Find("StageClear(Clone)").GetComponent<StageClear>();
        Assert.True(Host.Until(() => report.report.gameObject.activeInHierarchy && report.report.alpha >= 1, 300));
        Host.Frames(2);
        var hs = HeroState.State;
        Assert.Equal(2, hs.easyReport.Count);
        Assert.Equal(report._evaluate, hs.easyReport[1]);
        Assert.Equal(hs.score.ToString(), report._score);
        Assert.Equal(hs.score, hs.lastScore);
        Assert.Equal("bgm_stageClear", AudioManager.Instance.bgmSource.clip.name);
        var saved = JsonUtility.FromJson<saveDatas>(GameManager.Instance.ReadGameFile("Slot_0"));
        Assert.Equal(hs.easyReport, saved.easyReport);

        // Continue: the map in auto mode focuses the next stage, and the Berserk key enters it.
        Host.Tap(KeyCode.Space);
        Assert.True(Host.Until(() => Host.Shows("Stage 3 (Easy): Docks"), 600));
        Host.Frames(3);
        Host.Tap(KeyCode.Space);
        Assert.True(Host.WaitScene("Level_3"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Stage 3's picture is the third of the collection (its condition: every object destroyed); the report counts the props broken (the percentage as the culture writes it).</summary>
    [Theory]
    [InlineData(3, "3(100", true)]
    [InlineData(2, "2(67", false)]
    public void ClearingStageThreeWithEveryPropBrokenUnlocksTheThirdPicture(int broken, string line, bool unlocked)
    {
        EnterNextEasyStage("B", "A");
        GameManager.ItemBox.Take(broken).Select(g => g.GetComponent<CharacterBase>()).ToList().ForEach(Strike);
        for (int f = 0; f < 1500 && Host.Find("StageClear(Clone)") == null; f++)
        {
            GameManager.EnemyBox.Where(e => e != null && !e.isDead && Engine.HasStarted(e)).ToList().ForEach(Strike);
            Host.Hold(KeyCode.D);
            Host.Frames(1);
        }
        Assert.StartsWith(line, Host.Find("StageClear(Clone)").GetComponent<StageClear>()._destroyItem);
        Assert.Equal(new[] { false, false, unlocked, false }, HeroState.State.illustrate.Take(4));
    }

    [Fact]
    public void PauseKeyTogglesTheMenuWhoseQuitAsksBeforeLeaving()
    {
        EnterNextEasyStage("B");
        var gm = GameManager.Instance;
        var menu = gm.pauseMenuPanel;
        Host.Tap(KeyCode.P);
        Assert.True(gm.isGamePause && gm.isPauseMenu);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Host.Shows("Paused"));
        Host.Tap(KeyCode.P);
        Assert.False(gm.isGamePause || menu.menuList.activeSelf);
        Assert.Equal(1, Time.timeScale);

        Host.Click(menu.menuBtn.gameObject);
        Host.Click(menu.controlBtn.gameObject);
        Assert.True(gm.howToPlayPanel.gameObject.activeSelf);
        Host.Seconds(0.5f);
        Host.Click(gm.howToPlayPanel.backBtn.gameObject);
        Host.Seconds(0.5f);
        Assert.True(gm.isGamePause);        // the menu keeps the game paused under a closed panel
        Host.Click(menu.continueBtn.gameObject);
        Assert.False(gm.isGamePause);

        // Quit asks first: cancel stays in the stage, OK goes to the title.
        Host.Tap(KeyCode.P);
        Host.Click(menu.quitBtn.gameObject);
        Assert.True(Host.Shows("Are you sure you want to leave this battle?"));
        Host.Click(gm.alertWin.cancelBtn.gameObject);
        Assert.Equal("Level_2", Host.Scene);
        Host.Click(menu.quitBtn.gameObject);
        Host.Click(gm.alertWin.confirmeBtn.gameObject);
        Assert.True(Host.WaitScene("Main"));
        Assert.Equal("Level_2", gm.lastSceneName);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>The hero, standing still, is struck down through the game's hit (once the revive's guard is over).</summary>
    static void StrikeHeroDown()
    {
        Assert.True(Host.Until(() => Hero.ThisAction == Action.Idle && !Hero.isLockHP, 400));
        Hero.checkEnemyHit(new AttackInfo { atkObj = Hero.gameObject, damageNumer = -9999, animName = "FallFly", atkRepulse = new Vector2(2, 6) });
    }

    [Fact]
    public void AtNoHpTheNecklaceRevivesOnceThenGameOverRetriesTheSlotOrExits()
    {
        EnterNextEasyStage("B");
        var hs = HeroState.State;
        hs.isActiveNecklace = true;             // bought before: the save has it
        GameManager.Instance.saveGameData();
        var hero = Hero;
        Host.Hold(KeyCode.D);
        Host.Until(() => GameManager.EnemyBox.Count > 0, 600);
        Host.Release(KeyCode.D);

        // The wave beats the hero, who stands still: the necklace revives him once at 80 %.
        Assert.True(Host.Until(() => hero.isDead, 1500));
        Assert.True(Host.Until(() => !hero.isDead, 300));
        Assert.Equal((int)(hero.maxHp * 0.8f), hero.hp);
        Assert.True(hs.isRevived);
        var over = GameManager.Instance.gameOverPanel;
        StrikeHeroDown();
        Assert.True(Host.Until(() => over.gameObject.activeSelf, 300));
        Assert.True(hero.isDead);
        Assert.Equal("bgm_over", AudioManager.Instance.bgmSource.clip.name);
        Assert.Equal(hs.score.ToString(), over.scoreTxt.text);
        Host.Seconds(0.5f);
        Host.Tap(KeyCode.P);                    // no pause menu over the game over screen
        Assert.False(GameManager.Instance.pauseMenuPanel.gameObject.activeSelf);

        // Retry: the slot and the stage again, the necklace ready again.
        Host.Click(over.replayBtn.gameObject);
        Assert.True(Host.Until(() => hero == null, 300));
        Assert.True(Host.WaitScene("Level_2"));
        Assert.False(hs.isRevived);
        Assert.True(hs.isActiveNecklace);
        Assert.Equal(hs.maxHp, Hero.hp);
        Assert.False(over.gameObject.activeSelf);

        // Down twice more, and exit to the title.
        StrikeHeroDown();
        StrikeHeroDown();
        Assert.True(Host.Until(() => over.gameObject.activeSelf, 300));
        Host.Click(over.exitBtn.gameObject);
        Assert.True(Host.WaitScene("Main"));
        Assert.Equal("Level_2", GameManager.Instance.lastSceneName);   // the title reopens the story map
        Assert.Empty(Engine.Errors);
    }
}
