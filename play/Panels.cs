using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The upgrade panel's two tab areas with their SkillShow buttons ("SK_n" under skillArea/ShowBox,
/// "ITEM_n" under itemArea), each pointing at the panel's Introduce, and their names' inspector
/// values (the panel reads them on its first opening, before the buttons' own Awake).
/// </summary>
public static partial class Host
{
    static partial void SetupPanels()
    {
        Preset<UpgradePanel>(u => Engine.Build(() =>
        {
            u.skillArea = Engine.Blank("skillArea", u.transform);
            var box = Engine.Blank("ShowBox", u.skillArea.transform);
            for (int i = 0; i < 19; i++) UpgradeButton(box, "SK", i, u.introduce);
            u.itemArea = Engine.Blank("itemArea", u.transform);
            for (int i = 0; i < 13; i++) UpgradeButton(u.itemArea, "ITEM", i, u.introduce);
        }));
    }

    static void UpgradeButton(GameObject parent, string type, int id, Introduce introduce)
    {
        var show = Engine.Blank(type + "_" + id, parent.transform, typeof(Image), typeof(Button), typeof(SkillShow)).GetComponent<SkillShow>();
        show.inType = type; show.inID = id; show.inName = type + id;
        show.introduce = introduce;
    }

    /// <summary>The pointer resting on a UI object (enter only): its hover tip shows.</summary>
    public static void Hover(GameObject go)
    {
        foreach (var h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData { pointerId = -1 });
        Frames(1);
    }
}
