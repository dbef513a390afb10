using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The small parts where the scenes hold them: the UI camera that tips follow the pointer with, the
/// frame counter on the top canvas, the company link in the credits, and the key tips on each stage's HUD.
/// </summary>
public static partial class Host
{
    static partial void SetupSmallParts()
    {
        var boot = Engine.Scenes["Boot"];
        Engine.Scenes["Boot"] = () =>
        {
            boot();
            var gm = GameObject.FindWithTag("GameManager").transform;
            Engine.Blank("UICamera", gm, typeof(Camera)).tag = "UICamera";
            Engine.Blank("FPS", gm.Find("TopCanvas"), typeof(TextMeshProUGUI), typeof(FPS));
        };
        Preset<Credits>(c => Engine.Blank("Link", c.transform.Find("winPanel"), typeof(Image), typeof(Button), typeof(GetUrl)));
        foreach (var scene in Engine.Scenes.Keys.Where(k => k.StartsWith("Level_")).ToList())
        {
            var build = Engine.Scenes[scene];
            Engine.Scenes[scene] = () =>
            {
                build();
                var hud = GameObject.Find("HEROUI");
                if (hud == null) return;
                Engine.Blank("BerserkKey", hud.transform, typeof(Image), typeof(KeyTip));
                ((KeyTip)Engine.Blank("PauseKey", hud.transform, typeof(Image)).AddComponent<KeyTip>()).ks = KeyTip.keyMap.PAUSE;
            };
        }
    }
}
