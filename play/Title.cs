using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The title's panels: the save-slot row that PlayerDataPanel copies for each slot.</summary>
public static partial class Host
{
    static partial void SetupTitle()
    {
        Preset<PlayerDataPanel>(p => p.dateSlot = SlotRow());
    }

    /// <summary>A save-slot row: the texts and the delete button PlayerDataPanel finds by name.</summary>
    static GameObject SlotRow()
    {
        var row = Engine.Prefab("dateSlot", typeof(Image), typeof(Button));
        var contant = Engine.Blank("Contant", row.transform);
        Engine.Blank("name", contant.transform, typeof(Text));
        Engine.Blank("delBtn", contant.transform, typeof(Image), typeof(Button));
        foreach (var t in new[] { "exp", "maxCombo", "topScore", "playedTime", "create" }) Engine.Blank(t, contant.transform, typeof(TextMeshProUGUI));
        return row;
    }
}
