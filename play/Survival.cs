using UnityEngine;

/// <summary>The survival arena's extra parts: the banner and report prefabs it spawns, and the leaderboard rows.</summary>
public static partial class Host
{
    static partial void SetupSurvival()
    {
        // The prefabs carry their scripts (the wave counter is found as it is: a text with a child "Text").
        Preset<EffectManager>(em =>
        {
            em.SurviveStart = Engine.Prefab("SurviveStart", typeof(SurviveStart));
            em.StageClear = Engine.Prefab("StageClear", typeof(StageClear));
        });
        // A leaderboard row (Resources "LBItem") marks the local user's row with its own flag.
        Preset<LBitem>(row => row.flag = Engine.Blank("flag", row.transform));
    }
}
