/*
 * Drives the survival arena through the test host. The first test enters from the mode menu with a
 * profile holding eight Normal grades, lets the standing hero be beaten, then checks the report, a
 * retry and the quit back to the title. The second test locks the hero's HP and moves the wave
 * counter forward. It then checks wave sizes, bosses, the private enemy pool, an achievement and
 * the switch to Hard. All helpers read the GameManager singleton and its static enemy box, so each
 * test boots on a fresh folder first.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The survival arena, from the mode menu to its report.</summary>
public class SurvivalTests
{
    static GameManager GM => GameManager.Instance;

    /// <summary>A profile in Slot_0 with this many stages cleared on Normal, picked from the title.</summary>
    static void PickProfile(int normalClears)
    {
        // One "A" per cleared Normal stage. The title tests show that eight grades on one
        // difficulty are what opens survival.
        var save = new saveDatas { playerName = "Ann", normalReport = Enumerable.Repeat("A", normalClears).ToList() };
        GM.WriteGameFile("Slot_0", JsonUtility.ToJson(save));
        Host.Click("Btn_Play");
        Host.Click("Slot_0");
        Host.Seconds(0.5f);
    }

    /// <summary>Waits, the hero standing still, until the enemies have beaten him and the report is up.</summary>
    internal static StageClear BeatenToTheReport()
    {
        // The hero never moves, so the enemies wear him down until StageClear appears. The extra
        // second lets the report fill its texts before they are read.
        Assert.True(Host.Until(() => Host.Get<StageClear>() != null, 3000));
        Host.Seconds(1);
        return Host.Get<StageClear>();
    }

    [Fact]
    public void SurvivalFromTheModeMenuEndsInItsReportAndBackOnTheTitle()
    {
        // Seeding Random makes the spawns repeat between runs, and the five-enemy first wave below
        // relies on that.
        Random.InitState(1);
        Host.Boot(Fresh.Folder());
        PickProfile(8);
        Host.Click("UI_Main/Menu_2/Btn_Survive");
        Assert.True(Host.WaitScene("Level_Survive"));

        Host.Seconds(0.5f);
        var level = Host.Get<Level_Survive>();
        Assert.Equal(gameMode.Normal, GM.selectGameMode);
        Assert.Equal("1", level.waveTxt.text);
        Assert.NotNull(Host.Get<SurviveStart>());
        Assert.Equal(5, GameManager.EnemyBox.Count);

        var report = BeatenToTheReport();
        // The report here carries -1 as its stage number and shows retry but not continue.
        Assert.Equal(-1, report.nowStageNum);
        Assert.Equal("1", report.leftLife.text);
        // The run ends within a minute, so only the seconds field varies in the hh:mm:ss text.
        Assert.Matches(@"^00:00:\d\d$", report.clearTime.text);
        Assert.Equal(level._killEnemys.ToString(), report.destroyItem.text);
        Assert.Equal(HeroState.State.score.ToString(), report.score.text);
        // The played time has already been written into Slot_0 by the time the report is up.
        Assert.True(JsonUtility.FromJson<saveDatas>(GM.ReadGameFile("Slot_0")).playedTime > 0);
        Assert.True(report.tryBtn.gameObject.activeSelf);
        Assert.False(report.continueBtn.gameObject.activeSelf);

        Host.Click(report.tryBtn.gameObject);
        // Retry reloads the scene, so the wait needs a Level_Survive that differs from the old
        // instance as well as being non-null.
        Assert.True(Host.Until(() => Host.Get<Level_Survive>() != level && Host.Get<Level_Survive>() != null, 300));
        Host.Frames(2);
        Assert.Equal("1", Host.Get<Level_Survive>().waveTxt.text);
        Assert.Equal(0, HeroState.State.score);

        Host.Click(BeatenToTheReport().quitBtn.gameObject);
        Assert.True(Host.WaitScene("Main"));
        Host.Seconds(0.5f);
        Assert.Equal(gameMode.NULL, GM.selectGameMode);
        Assert.True(Host.Find("UI_Main/Menu_2").activeSelf);
        Assert.False(GM.levelPanel.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Brings the arena to this wave: the counter set to the wave before, whose enemies then fall.</summary>
    static string[] ClearUpTo(Level_Survive level, int wave)
    {
        // Setting the counter to the wave before and then killing its enemies makes the arena
        // advance to exactly this wave. For example, for wave 11 the counter is set to 10, wave 10
        // falls, and the arena moves on to 11.
        level._surWave = wave - 1;
        // Fall always returns false, so every poll zeroes the enemies' hp again until the counter
        // reaches the wave or 900 steps pass.
        Assert.True(Host.Until(() => level._surWave == wave || Fall(), 900));
        Host.Seconds(0.5f);
        return GameManager.EnemyBox.Select(e => e.GetType().Name).ToArray();
    }
    /// <summary>
    /// Used only for its side effect inside Until.
    /// </summary>
    static bool Fall() { foreach (var e in GameManager.EnemyBox) e.hp = 0; return false; }
    /// <summary>
    /// Reads the private enemyBox field by reflection. It counts the level's pooled enemies, which
    /// is separate from the live GameManager.EnemyBox.
    /// </summary>
    static int Pool(Level_Survive level) => ((System.Collections.IList)typeof(Level_Survive).GetField("enemyBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(level)).Count;

    [Fact]
    public void WavesGrowWithBossesEveryTenthAndAchievementsOnTheWay()
    {
        Random.InitState(1);
        Host.Boot(Fresh.Folder());
        GM.GoLevel("Level_Survive");
        Assert.True(Host.WaitScene("Level_Survive"));
        var level = Host.Get<Level_Survive>();
        // Locked HP keeps the hero alive, so no report interrupts the wave jumps.
        Host.Get<PlayerControl>().isLockHP = true;

        var wave10 = ClearUpTo(level, 10);
        Assert.Equal("10", level.waveTxt.text);
        Assert.Equal(5, wave10.Length);
        Assert.Contains("E_FatBob", wave10);
        Assert.Equal(5, Pool(level));
        // Achievement 25 is still unset while wave 10 is running and is set only once wave 10 is
        // cleared.
        Assert.False(HeroState.State.achiveMent[25]);

        ClearUpTo(level, 11);
        Assert.True(HeroState.State.achiveMent[25]);
        Assert.True(Steamworks.SteamUserStats.GetAchievement("achieve_25", out bool steam) && steam);
        // The pool doubles from 5 to 10 after the step past wave 10.
        Assert.Equal(10, Pool(level));

        var wave30 = ClearUpTo(level, 30);
        // Wave 30 holds six enemies, and a boss is among them.
        Assert.Equal(6, wave30.Length);
        Assert.Contains("BOSS_SteelFortress", wave30);

        ClearUpTo(level, 50);
        // Reaching wave 50 switches the selected mode from Normal to Hard.
        Assert.Equal(gameMode.Hard, GM.selectGameMode);
    }
}
