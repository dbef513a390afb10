/*
 * Drives the Options, How to play and Credits panels with Host clicks and checks their live effect
 * on the mixer, the key scheme, the language and the screen mode. The first two tests boot twice
 * on the same data folder, so the second boot must start with what the options saved. OpenOptions
 * and Close wait 30 frames after their click so that the panel's animation can finish before the
 * next step.
 */
using UnityEngine;
using Xunit;

/// <summary>Options, How to play and Credits, from the title and from the pause menu.</summary>
public class OptionsTests
{
    static OptionPanel Options => GameManager.Instance.optionPanel;
    /// <summary>
    /// Reads an exposed parameter of the game's audio mixer; the bool that GetFloat returns is
    /// ignored.
    /// </summary>
    static float Mixer(string param) { AudioManager.Instance.audioMixer.GetFloat(param, out var v); return v; }

    static void OpenOptions() { Host.Click("Menu_1/Btn_Option"); Host.Frames(30); }
    static void Close(PanelBase panel) { Host.Click(panel.backBtn.gameObject); Host.Frames(30); }
    /// <summary>A player's drag of a slider: pointer down on it, then the new value.</summary>
    static void Drag(UnityEngine.UI.Slider s, float to) { Host.Click(s.gameObject); s.value = to; }

    [Fact]
    public void OptionsChangeLiveAndTheNextBootStartsWithThem()
    {
        // The same folder is booted again below, so the second boot starts with whatever the
        // options saved here.
        var data = Fresh.Folder();
        Host.Boot(data);
        Host.Click("Menu_1/Btn_Option");
        Host.Click(Options.backBtn.gameObject);                 // too early: the panel is still flying in
        Assert.True(Options.gameObject.activeSelf);
        Host.Frames(30);
        // Picking CN_S swaps the shown texts at once, without a reboot.
        Host.Click(Options.transform.Find("winPanel/LangGroup/CN_S").gameObject);
        Assert.True(Host.Shows("游戏设置"));
        // The second key scheme moves Jump to the up arrow and rewrites the key guide. It is
        // stored as nowKeyType 1.
        Host.Click(Options.type2Toggle.gameObject);
        Assert.Equal(KeyCode.UpArrow, GameManager.Instance.myKeymap.Jump);
        Assert.StartsWith("<b>↑</b>\n", Options.keyIntroduce.text);
        Drag(Options.mainSlider, -20);
        Drag(Options.bgmSlider, -40);                             // the bottom of the slider is silence
        Host.Click(Options.muteToggle.gameObject);
        Host.Click(Options.fullScreenToggle.gameObject);
        // Main reads -80 even though its slider is at -20, because mute is on. Music reads -80
        // because -40 is the bottom of its slider.
        Assert.Equal((-80f, -80f, FullScreenMode.Windowed), (Mixer("MainVolume"), Mixer("BgmVolume"), Screen.fullScreenMode));
        Close(Options);

        Host.Boot(data);
        Assert.Equal(("CN_S", 1, true), (GameManager.Instance.nowLangName, GameManager.Instance.nowKeyType, AudioManager.Instance.isMute));
        Assert.Equal((-80f, -80f, FullScreenMode.Windowed), (Mixer("MainVolume"), Mixer("BgmVolume"), Screen.fullScreenMode));
        OpenOptions();
        // Unmuting brings main back to the slider's -20, which was saved before the reboot.
        Host.Click(Options.muteToggle.gameObject);
        Assert.Equal(-20f, Mixer("MainVolume"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MainVolumeAtTheBottomStaysSilentAfterTheNextBoot()
    {
        var data = Fresh.Folder();
        Host.Boot(data);
        OpenOptions();
        Drag(Options.mainSlider, Options.mainSlider.minValue);
        Host.Click(Options.muteToggle.gameObject);
        Host.Click(Options.mainSlider.gameObject);              // pressed at its bottom while muted: unmuted to silence
        // The slider sits at its minimum, so clearing mute leaves the mixer at -80, and that value
        // survives the reboot.
        Assert.Equal((false, -80f), (AudioManager.Instance.isMute, Mixer("MainVolume")));
        Close(Options);
        Host.Boot(data);
        Assert.Equal(-80f, Mixer("MainVolume"));
    }

    [Fact]
    public void HowToPlayFromThePauseMenuLoopsTheDemoWithTheSchemeKeys()
    {
        Host.Boot(Fresh.Folder());
        Host.Enter("Level_2", gameMode.Normal);
        Host.Tap(KeyCode.P);
        Host.Click(GameManager.Instance.pauseMenuPanel.controlBtn.gameObject);
        var how = GameManager.Instance.howToPlayPanel;
        var model = how.playerModel.GetComponent<Animator>();
        // After 1.2 seconds the looping demo is on its move-left step, and the tip names A, the
        // key from the current scheme.
        Host.Seconds(1.2f);
        Assert.Equal("MoveL", model.CurrentState);
        Assert.Equal("Move Left: <b><color=white>A</color></b>", how.tips.text);
        Host.Click(how.actGroup.Find("act_9").gameObject);     // a chosen action holds: the loop stops
        Host.Seconds(2);
        // Two seconds after the pick, the heavy attack is still playing, which shows the loop has
        // stopped.
        Assert.Equal(("Attack_heavy", "Heavy Attack: <b><color=white>K</color></b>"), (model.CurrentState, how.tips.text));
        Host.Click(how.actGroup.Find("act_21").gameObject);
        Assert.Equal("Combo: <color=white><b>J.J.K.J.K.J.K</b></color>", how.tips.text);
        Close(how);
        // Closing returns to the pause menu, which stays paused with time scale 0.
        Assert.Equal((false, true, 0f), (how.gameObject.activeSelf, GameManager.Instance.isPauseMenu, Time.timeScale));
    }

    [Fact]
    public void CreditsShowTheCurrentLanguagePack()
    {
        Host.Boot(Fresh.Folder());
        OpenOptions();
        Host.Click(Options.transform.Find("winPanel/LangGroup/CN_T").gameObject);
        Close(Options);
        Host.Click("Menu_1/Btn_Credits");
        // The expected texts come from the CN_T pack itself: jobs are joined by ": " and a line
        // break, names by " / ".
        var lang = Resources.Load<LangPack>("CN_T");
        Assert.True(Host.Shows(lang.credits_title));
        Assert.True(Host.Shows(lang.credits_jobs[0] + ": \n" + lang.credits_jobs[1]));
        Assert.True(Host.Shows(lang.credits_names[0] + " / " + lang.credits_names[1]));
    }
}
