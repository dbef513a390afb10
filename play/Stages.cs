using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage map (SelectLevel), the stage clear report, the pause menu and the game over screen as
/// their scene and prefab objects hold them: the named children and arrays the scripts find.
/// </summary>
public static partial class Host
{
    static partial void SetupStages()
    {
        Preset<SelectLevel>(s =>
        {
            // Tier and side buttons under winPanel, named as langChange and goTips read them.
            var win = Engine.Blank("winPanel", s.transform, typeof(winPanelMove));
            s.winPanel = win.GetComponent<winPanelMove>();
            Button Tier(string name) => Engine.Blank(name, win.transform, typeof(Image), typeof(Button), typeof(ButtonBase)).GetComponent<Button>();
            s.easyBtn = Tier("easy"); s.normalBtn = Tier("normal"); s.hardBtn = Tier("hard"); s.expertBtn = Tier("expert");
            s.upBtn = Tier("upBtn"); s.backBtn = Tier("backBtn");
            // The map: one point per stage, "Stage_0".."Stage_13", in the focus mask.
            s.focusMask = Engine.Blank("focusMask", s.transform);
            for (int i = 0; i < GameManager.LevelMount; i++)
                Engine.Blank("Stage_" + i, s.focusMask.transform, typeof(Image), typeof(Button), typeof(LevelPoint));
            // The stage popup; its image animates in real time, as the map is shown while paused.
            s.stageEntry = Engine.Blank("stageEntry", s.transform);
            s.stageImg = Engine.Blank("stageImg", s.stageEntry.transform, typeof(Image), typeof(Animator)).GetComponent<Image>();
            s.stageImg.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
            s.stageEntryBtn = Engine.Blank("stageEntryBtn", s.stageEntry.transform, typeof(Image), typeof(Button), typeof(ButtonBase)).GetComponent<Button>();
            s.stageBackBtn = Engine.Blank("stageBackBtn", s.stageEntry.transform, typeof(Image), typeof(Button), typeof(ButtonBase)).GetComponent<Button>();
            s.stageName = Engine.Blank("stageName", s.stageEntry.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            s.stageEntry.SetActive(false);
            s.stageImgArr = Art<Sprite>(GameManager.LevelMount);
        });

        Preset<StageClear>(c =>
        {
            // The intro animations sit two levels below a common container that checkReport hides.
            var intro = Engine.Blank("Intro", c.transform);
            c.anim = Engine.Blank("StageClearAnim", Engine.Blank("ClearA", intro.transform).transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
            c.finalanim = Engine.Blank("FinalAnim", Engine.Blank("ClearB", intro.transform).transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
            c.anim.gameObject.SetActive(false);
            c.finalanim.gameObject.SetActive(false);
            // The report (values, labels, buttons) fades in after the intro.
            c.report = Engine.Blank("Report", c.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            c.itemList = Engine.Blank("ItemList", c.report.transform).transform;
            c.valueList = Engine.Blank("ValueList", c.report.transform).transform;
            TextMeshProUGUI Value(string name) => Engine.Blank(name, c.valueList, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            c.leftLife = Value("leftLife"); c.clearTime = Value("clearTime"); c.score = Value("score"); c.useItem = Value("useItem");
            c.destroyItem = Value("destroyItem"); c.hurtTime = Value("hurtTime"); c.maxCombo = Value("maxCombo"); c.PDefence = Value("PDefence");
            Button Btn(string name) => Engine.Blank(name, c.report.transform, typeof(Image), typeof(Button), typeof(ButtonBase)).GetComponent<Button>();
            c.continueBtn = Btn("continueBtn"); c.upgradeBtn = Btn("upgradeBtn"); c.quitBtn = Btn("quitBtn"); c.tryBtn = Btn("tryBtn"); c.submitBtn = Btn("submitBtn");
            TextMeshProUGUI Label(Button b) => Engine.Blank("Text", Engine.Blank("Contant", b.transform).transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            c.continueBtnText = Label(c.continueBtn); c.upgradeBtnText = Label(c.upgradeBtn); c.quitBtnText = Label(c.quitBtn); c.tryBtnText = Label(c.tryBtn); c.submitBtnText = Label(c.submitBtn);
            c.submitScoreTxt = Engine.Blank("submitScoreTxt", c.submitBtn.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            c.report.gameObject.SetActive(false);
            // One grade sprite per entry of GameManager.evaluateStr, C..SSS.
            c.evaluateArr = Art<Sprite>(GameManager.evaluateStr.Count);
        });

        Preset<PauseMenu>(m =>
        {
            // The menu button stays on screen; the list it opens holds the title and the choices.
            Button Btn(string name, Transform parent, out TextMeshProUGUI label)
            {
                var b = Engine.Blank(name, parent, typeof(Image), typeof(Button), typeof(ButtonBase));
                label = Engine.Blank("Text", Engine.Blank("Contant", b.transform).transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
                return b.GetComponent<Button>();
            }
            m.menuBtn = Btn("menuBtn", m.transform, out m.menuBtnText);
            m.menuList = Engine.Blank("menuList", m.transform);
            m.menuTitleText = Engine.Blank("menuTitleText", m.menuList.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            m.continueBtn = Btn("continueBtn", m.menuList.transform, out m.continueBtnText);
            m.upgradeBtn = Btn("upgradeBtn", m.menuList.transform, out m.upgradeBtnText);
            m.controlBtn = Btn("controlBtn", m.menuList.transform, out m.howBtnText);
            m.optionBtn = Btn("optionBtn", m.menuList.transform, out m.optionBtnText);
            m.quitBtn = Btn("quitBtn", m.menuList.transform, out m.quitBtnText);
        });
    }
}
