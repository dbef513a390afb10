using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Options, How to play and Credits as the prefabs hold them: the named toggles, texts and groups
/// that the panels find by name, the volume sliders' dB range, the demo model and the action button.
/// </summary>
public static partial class Host
{
    static partial void SetupOptions()
    {
        Preset<OptionPanel>(p =>
        {
            var win = WinPanel(p);
            var langs = Group(Engine.Blank("LangGroup", win.transform));
            foreach (var lang in new[] { "EN", "CN_S", "CN_T" })
                Engine.Blank(lang, langs.transform, typeof(Toggle)).GetComponent<Toggle>().group = langs;
            var types = Group(Engine.Blank("KeyTypeGroup", win.transform));
            p.type1Toggle = Engine.Blank("Type1", types.transform, typeof(Toggle)).GetComponent<Toggle>();
            p.type2Toggle = Engine.Blank("Type2", types.transform, typeof(Toggle)).GetComponent<Toggle>();
            p.type1Toggle.group = p.type2Toggle.group = types;
            TextsUnder(Engine.Blank("StaticText", win.transform), "Title", "MainText", "BgmText", "SeText");
            p.mainSlider = VolumeSlider(win, "MainSlider");
            p.bgmSlider = VolumeSlider(win, "BgmSlider");
            p.seSlider = VolumeSlider(win, "SeSlider");
        });
        Preset<HowToPlayPanel>(h =>
        {
            var win = WinPanel(h);
            TextsUnder(Engine.Blank("HelpImg", win.transform), "Title", "HP", "SP", "BT", "ES", "GUN", "BLADE");
            h.actGroup = Engine.Blank("ActGroup", win.transform).transform;
            var btn = Engine.Prefab("ActBtn", typeof(Image), typeof(Button));
            Engine.Blank("Text", btn.transform, typeof(TextMeshProUGUI));
            h.actBtn = btn.GetComponent<Button>();
            // The demo plays while the panel pauses the game, so the model's Animator runs on unscaled time.
            h.playerModel = Engine.Blank("PlayerModel", win.transform, typeof(Animator), typeof(SpriteRenderer));
            h.playerModel.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
        });
        // Credits' own preset belongs to SmallParts (the link); its texts go in with the boot scene.
        var boot = Engine.Scenes["Boot"];
        Engine.Scenes["Boot"] = () =>
        {
            boot();
            TextsUnder(GameObject.FindWithTag("GameManager").GetComponent<GameManager>().creditsPanel.transform.Find("winPanel").gameObject, "Title", "Job", "Name");
        };
    }

    static winPanelMove WinPanel(PanelBase p) => p.winPanel = Engine.Blank("winPanel", p.transform, typeof(winPanelMove)).GetComponent<winPanelMove>();

    static ToggleGroup Group(GameObject go) => go.AddComponent<ToggleGroup>();

    static void TextsUnder(GameObject parent, params string[] names)
    {
        foreach (var n in names) Engine.Blank(n, parent.transform, typeof(TextMeshProUGUI));
    }

    /// <summary>A volume slider in mixer decibels; its bottom stands for silence (-80 dB).</summary>
    static Slider VolumeSlider(winPanelMove win, string name)
    {
        var s = Engine.Blank(name, win.transform, typeof(Slider)).GetComponent<Slider>();
        s.minValue = -40;
        s.maxValue = 0;
        return s;
    }
}
