using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The survival arena's extra parts: what Level_Survive finds beyond a stage, and the report it opens.</summary>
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
        Preset<StageClear>(s =>
        {
            // The two intro animations sit two levels below the container that checkReport hides.
            var holder = Engine.Blank("Anims", Engine.Blank("ClearAnim", s.transform).transform);
            s.anim = Engine.Blank("anim", holder.transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
            s.finalanim = Engine.Blank("finalanim", holder.transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
            s.anim.gameObject.SetActive(false);
            s.finalanim.gameObject.SetActive(false);
            // The buttons carry their labels.
            Button Btn(string name) => Engine.Blank(name, s.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
            TextMeshProUGUI Label(Button b) => Engine.Blank("Text", b.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            s.continueBtnText = Label(s.continueBtn = Btn("continueBtn"));
            s.upgradeBtnText = Label(s.upgradeBtn = Btn("upgradeBtn"));
            s.quitBtnText = Label(s.quitBtn = Btn("quitBtn"));
            s.tryBtnText = Label(s.tryBtn = Btn("tryBtn"));
            s.submitBtnText = Label(s.submitBtn = Btn("submitBtn"));
            // The grade sprites, in GameManager.evaluateStr's order C..SSS.
            s.evaluateArr = Art<Sprite>(6);
        });
        // A leaderboard row (Resources "LBItem") marks the local user's row with its own flag.
        Preset<LBitem>(row => row.flag = Engine.Blank("flag", row.transform));
    }
}
