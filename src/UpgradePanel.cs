/*
 * Drives an upgrade panel with two tabs, skills and items, switched by two buttons through
 * showSIPanel. showSIPanel shows one area and remembers it, and for the skill tab it greys out
 * skills the hero lacks. The remembered tab reopens on each enable, and the exp text follows
 * HeroState's setUI event. A language switch swaps the title text, the fonts, and the sprites for
 * the exp area and the tab and back buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class UpgradePanel : PanelBase {

    public TextMeshProUGUI expTxt;
    public Button skillBtn;
    public Button itemBtn;
    public GameObject skillArea;
    public GameObject itemArea;
    public Introduce introduce;
    public SkillShow[] skillBox;

    LangPack lang;

    [HideInInspector] public Image image;
    [HideInInspector] public GameObject nowSelectObj;

    Material ma;

    void Awake() {
        image = GetComponent<Image>();
        // The SkillShow entries under ShowBox are collected once, here in Awake.
        skillBox = skillArea.transform.Find("ShowBox").gameObject.GetComponentsInChildren<SkillShow>();
    }

    protected override void OnEnable() {
        base.OnEnable();
        langChange();
        GameManager.LANGSWITCH += langChange;
        HeroState.setUI += setExpTxt;

        // These lambdas are cleared in OnDisable by RemoveAllListeners, which also removes any
        // other listeners on these buttons.
        skillBtn.onClick.AddListener(() => {
            showSIPanel(skillArea);
        });

        itemBtn.onClick.AddListener(() => {
            showSIPanel(itemArea);
        });

        if (HeroState.State != null) {
            setExpTxt("", HeroState.State.exp);
        }

        if (nowSelectObj != null) {
            showSIPanel(nowSelectObj);
        } else {
            showSIPanel(skillArea);
        }
    }

    protected override void OnDisable() {
        base.OnDisable();
        HeroState.setUI -= setExpTxt;
        skillBtn.onClick.RemoveAllListeners();
        itemBtn.onClick.RemoveAllListeners();
        GameManager.LANGSWITCH -= langChange;
    }

    void langChange() {
        lang = GameManager.Instance.myLangPack;

        TextMeshProUGUI title = transform.Find("winPanel/Universal/Title").GetComponent<TextMeshProUGUI>();
        title.text = lang.upgrade_title;
        title.font = lang.lang_Font;
        expTxt.font = lang.lang_Font;
        Image exp = transform.Find("winPanel/Universal/ExpArea").GetComponent<Image>();
        // Each SetNativeSize call resizes the Image to match the new sprite from the language
        // pack.
        exp.sprite = lang.upgrade_exp;
        exp.SetNativeSize();

        Image skill = skillBtn.GetComponent<Image>();
        skill.sprite = lang.upgrade_skill;
        skill.SetNativeSize();

        Image item = itemBtn.GetComponent<Image>();
        item.sprite = lang.upgrade_item;
        item.SetNativeSize();

        Image back = backBtn.GetComponent<Image>();
        back.sprite = lang.upgrade_exit;
        back.SetNativeSize();

    }

    void setExpTxt(string type, int n) {
        expTxt.text = n.ToString();
    }

    public void showSIPanel(GameObject _panel) {
        skillArea.SetActive(false);
        itemArea.SetActive(false);

        _panel.SetActive(true);
        nowSelectObj = _panel;

        if (_panel != skillArea) return;
        // The skill icons are only refreshed while HeroState.State exists; otherwise the tab still
        // opens.
        if (!HeroState.State) return;

        foreach (var item in skillBox) {
            // This reads the HeroState field named by item.inName through reflection. The field
            // must exist and hold a bool, or the lookup or cast throws.
            var value = HeroState.State.GetType().GetField(item.inName).GetValue(HeroState.State);
            if (!(bool)value) {
                // A missing skill shows its inableImg over the icon, looked up by inID.
                item.grayPic.sprite = introduce.skillList[item.inID].inableImg;
                item.grayPic.gameObject.SetActive(true);
            } else {
                item.grayPic.gameObject.SetActive(false);
            }
        }
    }

}
