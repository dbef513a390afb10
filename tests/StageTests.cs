using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Jobs 5, 8, 13–15: the stage map, a wave stage to its clear, the pause menu, game over.</summary>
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
    }

    static void Hover(GameObject go)
    {
        foreach (var h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData { pointerId = -1 });
        Host.Frames(2);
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
        Hover(Map.expertBtn.gameObject);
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
}
