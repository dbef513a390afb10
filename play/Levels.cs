using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The scene list's levels and stories.</summary>
public static partial class Host
{
    static void RegisterLevels()
    {
        Stage("Level_1_1", typeof(Level01_1_BRAROTO), 1);
        for (int n = 2; n <= 14; n++)
        {
            if (n == 9 || n == 12) continue;    // below, with what they alone find
            var cls = Type.GetType("Level" + n.ToString("00") + "_BRAROTO, Assembly-CSharp");
            if (n == 5) cls = typeof(Level05_1_BRAROTO);
            int stage = n;
            if (n == 5 || n == 11) Stage("Level_" + n + "_1", cls, stage);
            else Stage("Level_" + n, cls, stage);
        }
        // Stage 9 runs down a factory passage: its enemies come in lower than the other stages'
        // floor, so its floor lies lower and the camera follows the hero down.
        Stage("Level_9", typeof(Level09_BRAROTO), 9, () =>
        {
            Engine.Blank("CameraFocus");
            GameObject.Find("MainGround").transform.position = new Vector3(100, -15.5f);
            GameObject.Find("Main Camera").GetComponent<CameraMove>().min = new Vector2(0, -16);
        });
        Stage("Level_12", typeof(Level12_BRAROTO), 12, () => Engine.Blank("CameraFocus"));
        Stage("Level_Survive", typeof(Level_Survive), -1);
    }

    /// <summary>A stage scene: the shared stage objects, then what this stage alone finds.</summary>
    static void Stage(string scene, Type cls, int stageNumber, System.Action more = null) => Engine.Scenes[scene] = () => { BuildStage(cls, stageNumber); more?.Invoke(); };

    /// <summary>A stage: its level script on CurrentManager, the hero, the HUD, the canvases, the camera, the ground and, along a story stage's way, its props.</summary>
    static void BuildStage(Type cls, int stageNumber)
    {
        var manager = Engine.Blank("CurrentManager", cls);
        ((LevelBase)manager.GetComponent(cls))._stageNumber = stageNumber;
        var hero = Fighter("Hero", typeof(PlayerControl), true);
        hero.transform.position = new Vector3(-4, -4);
        var heroUi = Engine.Blank("HEROUI", typeof(Canvas));
        Engine.Blank("HeroStateUI", heroUi.transform, typeof(HeroStateUI));
        Engine.Blank("AnyCanvas", typeof(Canvas)).tag = "AnyCanvas";
        var cam = Camera();
        cam.GetComponent<CameraMove>().follow = hero.transform;
        Ground();
        if (stageNumber < 0) return;
        OilDrum(new Vector2(0, -5));
        OilDrum(new Vector2(3, -5));
        GasTank(new Vector2(20, -5));
    }

    /// <summary>The floor the fighters stand on: a wide collider on the Ground layer, its top at y = -5.</summary>
    static GameObject Ground()
    {
        var g = Engine.Blank("MainGround");
        g.tag = "Floor";
        g.layer = LayerMask.NameToLayer("Ground");
        g.transform.position = new Vector3(100, -6);
        g.AddComponent<BoxCollider2D>().size = new Vector2(400, 2);
        return g;
    }
}
