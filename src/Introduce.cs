/*
 * Runs a detail panel for one skill or item on an upgrade screen. showMe copies the identity of a
 * SkillShow into the in* fields and picks its DescribeThing from skillList or itemList by inID. It
 * fills the title, a key-bound description and the experience cost, then calls checkConditionToTip
 * to set the tip and decide whether the learn or buy button stays visible. The learn and buy
 * handlers read those same in* fields, so showMe must run before either button is clicked. The
 * handlers spend inNeedExp from HeroState.State, refresh the UpgradePanel, save when no level data
 * is present, and hide the panel.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Introduce : MonoBehaviour
{
    public Button learnBtn;//解鎖按鈕 
    public Button buyBtn;//購買按鈕 
    public Button backBtn;//返回按鈕 
    public TextMeshProUGUI titTxt;//簡介標題
    public TextMeshProUGUI desTxt;//簡介文字
    public TextMeshProUGUI needTxt;//所需經驗值
    public TextMeshProUGUI tipTxt;//提示
    public Image exhibitionImage;//展示圖片 
    public Image titleBG;//標題背景
    public UpgradePanel upgradePanel;
    public DescribeThing[] skillList;
    public DescribeThing[] itemList;


    /// <summary>
    /// Holds "SK" or "ITEM", which selects the list and the action button; any other value falls
    /// back to skillList and leaves the buttons as they were.
    /// </summary>
    private string inType = "";
    /// <summary>
    /// Index into the chosen list and the case key in checkConditionToTip and getItem; it stays -1
    /// until showMe runs.
    /// </summary>
    private int inID = -1;

    /// <summary>
    /// Used as a case key for item costs and, for skills, as the name of a bool field on
    /// HeroState.State read by reflection.
    /// </summary>
    private string inName = "";
    private string inTitle;
    private string inDes;
    /// <summary>
    /// Cost charged by getSkill and getItem; for levelled items showMe replaces it with the entry
    /// for the current level.
    /// </summary>
    private int inNeedExp;
    private int inMaxLv;
    private GameObject inGameObj = null;

    /// <summary>
    /// Refreshed on each enable; when it evaluates false the purchase handlers save the game,
    /// otherwise getItem counts the item use on it.
    /// </summary>
    LevelBase lvData;

    LangPack lang;
    void Awake()
    {
        // The panel starts hidden; showMe never activates it, so whoever calls showMe must also
        // show the panel.
        gameObject.SetActive(false);
    }
    void OnEnable()
    {
        // Listeners are added on every enable and removed in OnDisable, so repeated showing never
        // stacks duplicate click handlers.
        backBtn.onClick.AddListener(hideMe);
        learnBtn.onClick.AddListener(getSkill);
        buyBtn.onClick.AddListener(getItem);

        lvData = GameManager.Instance.getLevelData();


        // Applies the current language at once, then follows later switches until the panel is
        // disabled.
        langChange();
        GameManager.LANGSWITCH += langChange;
    }
    void OnDisable()
    {
        backBtn.onClick.RemoveListener(hideMe);
        learnBtn.onClick.RemoveListener(getSkill);
        buyBtn.onClick.RemoveListener(getItem);

        GameManager.LANGSWITCH -= langChange;
    }
    /// <summary>
    /// Swaps the three button sprites for the current language pack and resets each to its native
    /// size, since sprite dimensions can differ between languages. The children are found by the
    /// names "learnBtn", "buyBtn" and "backBtn", so renaming them makes Find return null and this
    /// throws.
    /// </summary>
    void langChange()
    {
        lang = GameManager.Instance.myLangPack;
        var learnImage = transform.Find("learnBtn").GetComponent<Image>();
        var buyImage = transform.Find("buyBtn").GetComponent<Image>();
        var backImage = transform.Find("backBtn").GetComponent<Image>();
        learnImage.sprite = lang.upgrade_learn;
        learnImage.SetNativeSize();
        buyImage.sprite = lang.upgrade_buy;
        buyImage.SetNativeSize();
        backImage.sprite = lang.upgrade_back;
        backImage.SetNativeSize();

        // The chained assignment gives all four text fields the same language font.
        titTxt.font = tipTxt.font = desTxt.font = needTxt.font = lang.lang_Font;
    }
    /// <summary>
    /// Fills every field from the clicked entry, so it must run before any button click uses the
    /// in* fields.
    /// </summary>
    public void showMe(SkillShow _skillShow)
    {

        inGameObj = _skillShow.gameObject;
        inType = _skillShow.inType;
        inID = _skillShow.inID;
        inName = _skillShow.inName;


        // The default applies when inType matches neither case.
        DescribeThing[] thingList = skillList;
        switch (inType)
        {
            case "SK":
                thingList = skillList;
                showBtn(learnBtn);

                break;
            case "ITEM":
                thingList = itemList;
                showBtn(buyBtn);

                break;
        }
        // inID must be a valid index into the chosen list, or this throws.
        DescribeThing viewThing = thingList[inID];


        exhibitionImage.sprite = viewThing.sprite;

        string langName = GameManager.Instance.nowLangName;
        // "CN_S" uses the plain title and des fields; any other language reads fields named
        // "title_" plus langName and "des_" plus langName through reflection. If no such field
        // exists, GetField returns null and the GetValue call throws.
        if (langName == "CN_S")
        {
            inTitle = viewThing.title;
            inDes = viewThing.des;
        }
        else
        {
            inTitle = (string)viewThing.GetType().GetField("title_" + langName).GetValue(viewThing);
            inDes = (string)viewThing.GetType().GetField("des_" + langName).GetValue(viewThing);
        }
        inNeedExp = viewThing.needExp;
        inMaxLv = viewThing.maxLv;

        KType keymap = GameManager.Instance.myKeymap;
        // Swaps each placeholder for the player's current binding, shown in yellow. Movement keys
        // pass through parseKeyArrow, while action keys use their plain ToString. "{LH}" shows two
        // keys joined by "+", and its closing brace keeps "{L}" from matching inside it.
        inDes = inDes.Replace("{S}", "<color=yellow>" + GameManager.Instance.parseKeyArrow(keymap.Crouch.ToString()) + "</color>");
        inDes = inDes.Replace("{W}", "<color=yellow>" + GameManager.Instance.parseKeyArrow(keymap.Jump.ToString()) + "</color>");
        inDes = inDes.Replace("{A}", "<color=yellow>" + GameManager.Instance.parseKeyArrow(keymap.Left.ToString()) + "</color>");
        inDes = inDes.Replace("{D}", "<color=yellow>" + GameManager.Instance.parseKeyArrow(keymap.Right.ToString()) + "</color>");
        inDes = inDes.Replace("{J}", "<color=yellow>" + keymap.LightAtk.ToString() + "</color>");
        inDes = inDes.Replace("{K}", "<color=yellow>" + keymap.HeavyAtk.ToString() + "</color>");
        inDes = inDes.Replace("{O}", "<color=yellow>" + keymap.Call.ToString() + "</color>");
        inDes = inDes.Replace("{L}", "<color=yellow>" + keymap.Dash.ToString() + "</color>");
        inDes = inDes.Replace("{I}", "<color=yellow>" + keymap.Defence.ToString() + "</color>");
        inDes = inDes.Replace("{SPACE}", "<color=yellow>" + keymap.Berserk.ToString() + "</color>");
        inDes = inDes.Replace("{LH}", "<color=yellow>" + keymap.LightAtk + "+" + keymap.HeavyAtk + "</color>");

        titTxt.text = inTitle;
        desTxt.text = inDes;
        // Passing a level pair of (0, 0) gives the plain cost line with no level part.
        string needTipText = needTip(0, 0, inNeedExp);
        // Levelled items take their cost from a table at the current level; for example,
        // hpGemLevel 2 gives gemNeedExp[2]. This lookup runs even at the maximum level, so each
        // table needs an entry at that index. ITEM10 and ITEM11 use flat prices that rise after
        // each purchase.
        switch (inName)
        {
            case "ITEM0":
                inNeedExp = HeroState.State.gemNeedExp[HeroState.State.hpGemLevel];
                needTipText = needTip(HeroState.State.hpGemLevel, inMaxLv, inNeedExp);
                break;
            case "ITEM1":
                inNeedExp = HeroState.State.gemNeedExp[HeroState.State.mpGemLevel];
                needTipText = needTip(HeroState.State.mpGemLevel, inMaxLv, inNeedExp);
                break;
            case "ITEM2":
                inNeedExp = HeroState.State.gemNeedExp[HeroState.State.mpConsumeGemLevel];
                needTipText = needTip(HeroState.State.mpConsumeGemLevel, inMaxLv, inNeedExp);
                break;
            case "ITEM7":
                inNeedExp = HeroState.State.powNeedExp[HeroState.State.powSlotLevel];
                needTipText = needTip(HeroState.State.powSlotLevel, inMaxLv, inNeedExp);
                break;
            case "ITEM8":
                inNeedExp = HeroState.State.armNeedExp[HeroState.State.armLevel];
                needTipText = needTip(HeroState.State.armLevel, inMaxLv, inNeedExp);
                break;
            case "ITEM9":
                inNeedExp = HeroState.State.armNeedExp[HeroState.State.gunLevel];
                needTipText = needTip(HeroState.State.gunLevel, inMaxLv, inNeedExp);
                break;
            case "ITEM10":
                inNeedExp = HeroState.State.buyHpExp;
                needTipText = needTip(0, 0, inNeedExp);
                break;
            case "ITEM11":
                inNeedExp = HeroState.State.buyMpExp;
                needTipText = needTip(0, 0, inNeedExp);
                break;
        }
        needTxt.text = needTipText;

        exhibitionImage.SetNativeSize();



        // Must follow the cost calculation, because the checks compare HeroState.State.exp with
        // inNeedExp.
        checkConditionToTip(inType);
        // Waits until the end of the frame so TextMeshPro has laid out the new title. The
        // background is then set to the text width plus 40, keeping its height.
        StartCoroutine(setFontBGSize(titTxt, titleBG));
    }

    IEnumerator setFontBGSize(TextMeshProUGUI tex, Image BG)
    {
        yield return new WaitForEndOfFrame();
        titleBG.rectTransform.sizeDelta = new Vector2(tex.textBounds.size.x + 40, BG.rectTransform.sizeDelta.y);
    }
    /// <summary>
    /// Deactivating fires OnDisable, which detaches the button and language handlers.
    /// </summary>
    public void hideMe()
    {
        gameObject.SetActive(false);

    }
    /// <summary>
    /// Hides both action buttons and then shows _btn. With hiedAll true, _btn is hidden too and the
    /// back button is centred at x 0; otherwise the back button sits at x 109 beside the action
    /// button.
    /// </summary>
    private void showBtn(Button _btn, bool hiedAll = false)
    {
        buyBtn.gameObject.SetActive(false);
        learnBtn.gameObject.SetActive(false);

        _btn.gameObject.SetActive(true);

        if (hiedAll)
        {
            _btn.gameObject.SetActive(false);
            backBtn.transform.localPosition = new Vector2(0, backBtn.transform.localPosition.y);
            return;
        }
        _btn.gameObject.SetActive(true);
        backBtn.transform.localPosition = new Vector2(109, backBtn.transform.localPosition.y);
    }
    /// <summary>
    /// Each failed check writes its own tip, hides the action button and returns early. Only a
    /// passing entry keeps its button visible with the "can learn" or "can purchase" tip.
    /// </summary>
    private void checkConditionToTip(string _inType)
    {
        switch (_inType)
        {
            case "SK":
                // An already learned skill is detected through a bool field named exactly like
                // inName; a missing or non-bool field throws.
                if ((bool)HeroState.State.GetType().GetField(inName).GetValue(HeroState.State))
                {
                    tipTxt.text = lang.upgrade_learned;
                    showBtn(learnBtn, true);
                    return;
                }
                // Prerequisites by skill index: 4 needs 0, 6 needs 2, 7 needs 3, 10 needs 6, 11
                // needs 7, and 17 needs 10 or 11. Skills 14 and 15 need at least
                // GameManager.LevelMount easy or normal level reports.
                switch (inID)
                {
                    case 4:
                        if (!HeroState.State.SK0)
                        {
                            tipTxt.text = lang.upgrade_needPrepose + " <color=#ffcc00>[" + getSkillName(0) + "]</color>";
                            showBtn(learnBtn, true);
                            return;
                        }
                        break;

                    case 6:
                        if (!HeroState.State.SK2)
                        {
                            tipTxt.text = lang.upgrade_needPrepose + " <color=#ffcc00>[" + getSkillName(2) + "]</color>";
                            showBtn(learnBtn, true);
                            return;
                        }
                        break;
                    case 7:
                        if (!HeroState.State.SK3)
                        {
                            tipTxt.text = lang.upgrade_needPrepose + " <color=#ffcc00>[" + getSkillName(3) + "]</color>";
                            showBtn(learnBtn, true);
                            return;
                        }
                        break;
                    case 10:
                        if (!HeroState.State.SK6)
                        {
                            tipTxt.text = lang.upgrade_needPrepose + " <color=#ffcc00>[" + getSkillName(6) + "]</color>";
                            showBtn(learnBtn, true);
                            return;
                        }
                        break;
                    case 11:
                        if (!HeroState.State.SK7)
                        {
                            tipTxt.text = lang.upgrade_needPrepose + " <color=#ffcc00>[" + getSkillName(7) + "]</color>";
                            showBtn(learnBtn, true);
                            return;
                        }
                        break;
                    case 14:
						if (HeroState.State.easyReport.Count < GameManager.LevelMount)
						{
                            tipTxt.text = lang.upgrade_passEasy;
                            showBtn(learnBtn, true);
                            return;
                        }
                        break;
                    case 15:
                        if (HeroState.State.normalReport.Count < GameManager.LevelMount)
                        {
                            tipTxt.text = lang.upgrade_passNormal;
                            showBtn(learnBtn, true);
                            return;
                        }
                        break;
                    case 17:
                        // Skill 17 is blocked only when both are missing; either one suffices.
                        if (!HeroState.State.SK10 && !HeroState.State.SK11)
                        {
                            tipTxt.text = lang.upgrade_needPrepose + " <color=#ffcc00>[" + getSkillName(10) + "]</color>" + " / " + "<color=#ffcc00>[" + getSkillName(11) + "]</color>";
                            showBtn(learnBtn, true);
                            return;
                        }
                        break;
                }
                // The experience check comes last, so a missing prerequisite takes priority over a
                // lack of experience in the tip.
                if (HeroState.State.exp < inNeedExp)
                {
                    tipTxt.text = lang.upgrade_notEnoughExp;
                    showBtn(learnBtn, true);
                    return;
                }
                tipTxt.text = lang.upgrade_canLearn;


                break;
            case "ITEM":
                switch (inID)
                {
                    case 0:
                        // Gem, energy, armour and gun upgrades share checkExpLv, which tests the
                        // level cap before the cost.
                        if (!checkExpLv(HeroState.State.hpGemLevel, HeroState.State.gemNeedExp, lang.upgrade_exceedLimitLv, lang.upgrade_notEnoughExp)) return;
                        break;
                    case 1:
                        if (!checkExpLv(HeroState.State.mpGemLevel, HeroState.State.gemNeedExp, lang.upgrade_exceedLimitLv, lang.upgrade_notEnoughExp)) return;
                        break;
                    case 2:
                        if (!checkExpLv(HeroState.State.mpConsumeGemLevel, HeroState.State.gemNeedExp, lang.upgrade_exceedLimitLv, lang.upgrade_notEnoughExp)) return;
                        break;
                    // Items 3 to 6 all set swordLevel, so buying any one of them blocks the other
                    // three.
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        if (HeroState.State.swordLevel > 0)
                        {
                            tipTxt.text = lang.upgrade_alreadyPurchase;
                            showBtn(buyBtn, true);
                            return;
                        }
                        if (HeroState.State.exp < inNeedExp)
                        {
                            tipTxt.text = lang.upgrade_notEnoughExp;
                            showBtn(buyBtn, true);
                            return;
                        }
                        break;
                    case 7:
                        if (!checkExpLv(HeroState.State.powSlotLevel, HeroState.State.powNeedExp, lang.upgrade_exceedLimitLv, lang.upgrade_notEnoughExp)) return;

                        break;
                    case 8:
                        if (!checkExpLv(HeroState.State.armLevel, HeroState.State.armNeedExp, lang.upgrade_exceedLimitLv, lang.upgrade_notEnoughExp)) return;
                        break;
                    case 9:
                        if (!checkExpLv(HeroState.State.gunLevel, HeroState.State.armNeedExp, lang.upgrade_exceedLimitLv, lang.upgrade_notEnoughExp)) return;
                        break;
                    // These refills have no cap here, only a cost check; their fullness is tested
                    // at purchase time in getItem.
                    case 10:
                    case 11:
                        if (HeroState.State.exp < inNeedExp)
                        {
                            tipTxt.text = lang.upgrade_notEnoughExp;
                            showBtn(buyBtn, true);
                            return;
                        }
                        break;
                    case 12:
                        // The necklace is a one-time purchase tracked by a flag.
                        if (HeroState.State.isActiveNecklace)
                        {
                            tipTxt.text = lang.upgrade_alreadyPurchase;
                            showBtn(buyBtn, true);
                            return;
                        }
                        if (HeroState.State.exp < inNeedExp)
                        {
                            tipTxt.text = lang.upgrade_notEnoughExp;
                            showBtn(buyBtn, true);
                            return;
                        }
                        break;

                }
                // Item ids with no case skip every check and are offered for purchase.
                tipTxt.text = lang.upgrade_canPurchase;
                break;
        }

    }
    /// <summary>
    /// Returns true only when the level is below inMaxLv and experience covers _expBox[_gemLv]. For
    /// example, with inMaxLv 3 and level 3 it shows the limit tip; with level 1, exp 50 and a table
    /// entry of 80 it shows the experience tip. The cap test comes first, so the table is never
    /// indexed at the max level.
    /// </summary>
    private bool checkExpLv(int _gemLv, int[] _expBox, string _exceedLimitLv, string noExp)
    {
        if (_gemLv >= inMaxLv)
        {
            tipTxt.text = _exceedLimitLv;
            showBtn(buyBtn, true);
            return false;
        }
        if (HeroState.State.exp < _expBox[_gemLv])
        {
            tipTxt.text = noExp;
            showBtn(buyBtn, true);
            return false;
        }
        return true;
    }


    /// <summary>
    /// Plays the sound, announces the skill, deducts inNeedExp, marks the skill learned and
    /// refreshes the skill area of the upgrade panel. It saves only outside a level and when
    /// dataSlot is not empty.
    /// </summary>
    void getSkill()
    {
        AudioManager.Instance.PlaySE("s_getSkill");
        GameManager.Instance.alertMsg(lang.upgrade_getSkill + ": <color=#ffcc00>" + inTitle + "</font>");
        HeroState.State.addExp(-inNeedExp);
        GameManager.Instance.setHeroStat(inName, true);
        upgradePanel.showSIPanel(upgradePanel.skillArea);
        if (!lvData)
        {
            HeroState.State.checkAllSkills();
            if (HeroState.State.dataSlot != "") GameManager.Instance.saveGameData();
        }
        hideMe();
    }
    /// <summary>
    /// Applies the item's effect by inID, then shares one tail that announces it, deducts
    /// inNeedExp, refreshes the item area and saves or counts the use. levelLine adds a
    /// "[level/max]" suffix for levelled items.
    /// </summary>
    void getItem()
    {
        string levelLine = "";
        switch (inID)
        {
            case 0:
                // The level only rises below inMaxLv, but the tail still runs and charges
                // inNeedExp either way.
                if (HeroState.State.hpGemLevel < inMaxLv)
                {
                    HeroState.State.hpGemLevel++;
                    HeroState.State.refreshHeroValue("hp");
                }
                levelLine = "\n" + lang.upgrade_greenUp + "[" + HeroState.State.hpGemLevel + "/" + inMaxLv + "]";
                break;
            case 1:
                if (HeroState.State.mpGemLevel < inMaxLv)
                {
                    HeroState.State.mpGemLevel++;
                    HeroState.State.refreshHeroValue("mp");
                }
                levelLine = "\n" + lang.upgrade_blueUp + "[" + HeroState.State.mpGemLevel + "/" + inMaxLv + "]";
                break;
            case 2:
                if (HeroState.State.mpConsumeGemLevel < inMaxLv)
                {
                    HeroState.State.mpConsumeGemLevel++;
                    HeroState.State.refreshHeroValue("mpConsume");
                }
                levelLine = "\n" + lang.upgrade_purpleUp + "[" + HeroState.State.mpConsumeGemLevel + "/" + inMaxLv + "]";
                break;
            case 3:
                // Items 3 to 6 set an absolute sword level of 1 to 4 rather than adding to it.
                HeroState.State.swordLevel = 1;
                HeroState.State.refreshHeroValue("sword");
                break;
            case 4:
                HeroState.State.swordLevel = 2;
                HeroState.State.refreshHeroValue("sword");
                break;
            case 5:
                HeroState.State.swordLevel = 3;
                HeroState.State.refreshHeroValue("sword");
                break;
            case 6:
                HeroState.State.swordLevel = 4;
                HeroState.State.refreshHeroValue("sword");
                break;
            case 7:
                if (HeroState.State.powSlotLevel < inMaxLv)
                {
                    HeroState.State.powSlotLevel++;
                    HeroState.State.refreshHeroValue("pow");
                }
                levelLine = "\n" + lang.upgrade_energyUp + "[" + HeroState.State.powSlotLevel + "/" + inMaxLv + "]";
                break;
            case 8:
                // Unlike the gem cases, the refresh here runs even when the level is already at
                // the cap.
                if (HeroState.State.armLevel < inMaxLv)
                    HeroState.State.armLevel++;
                HeroState.State.refreshHeroValue("arm");
                levelLine = "\n" + lang.upgrade_armUp + "[" + HeroState.State.armLevel + "/" + inMaxLv + "]";

                break;
            case 9:
                if (HeroState.State.gunLevel < inMaxLv)
                    HeroState.State.gunLevel++;
                HeroState.State.refreshHeroValue("gun");
                levelLine = "\n" + lang.upgrade_gunUp + "[" + HeroState.State.gunLevel + "/" + inMaxLv + "]";

                break;
            case 10:
                // Both early returns leave before the shared tail, so a dead or full-health hero
                // is not charged.
                if (HeroState.State.hp <= 0)
                {
                    GameManager.Instance.alertMsg(lang.upgrade_die);
                    return;
                }
                if (HeroState.State.hp >= HeroState.State.maxHp)
                {
                    AudioManager.Instance.PlaySE2(AudioManager.Instance.s_error);
                    GameManager.Instance.alertMsg(lang.upgrade_hpmax);
                    return;
                }
                HeroState.State.startSetUI("hp", HeroState.State.maxHp);
                // Each purchase raises the next price by 100; for example, 300 becomes 400. This
                // charge still uses the inNeedExp read in showMe.
                HeroState.State.buyHpExp += 100;
                levelLine = "\n" + lang.upgrade_hpmax ?? "";
                break;
            case 11:
                if (HeroState.State.hp <= 0)
                {
                    GameManager.Instance.alertMsg(lang.upgrade_die);
                    return;
                }
                // The mana refill is refused only when mana and power are both full.
                if (HeroState.State.mp >= HeroState.State.maxMp && HeroState.State.pow >= HeroState.State.maxPow)
                {
                    AudioManager.Instance.PlaySE2(AudioManager.Instance.s_error);
                    GameManager.Instance.alertMsg(lang.upgrade_mpmax);
                    return;
                }
                HeroState.State.startSetUI("mp", HeroState.State.maxMp);
                HeroState.State.buyMpExp += 100;
                levelLine = "\n" + lang.upgrade_mpmax ?? "";
                break;
            case 12:
                HeroState.State.isActiveNecklace = true;
                HeroState.State.refreshHeroValue("neckLace");
                break;
        }
        AudioManager.Instance.PlaySE("s_getSkill");
        GameManager.Instance.alertMsg("<color=#ffcc00>" + lang.lang_get + ": " + inTitle + "</color>" + levelLine, 3f);
        // Charges the cost captured by showMe, after the effect has been applied.
        HeroState.State.addExp(-inNeedExp);
        upgradePanel.showSIPanel(upgradePanel.itemArea);

        // Outside a level this saves, as in getSkill; inside a level it increments the level's
        // item-use counter instead.
        if (!lvData)
        {
            HeroState.State.checkAllEquipment();
            if (HeroState.State.dataSlot != "") GameManager.Instance.saveGameData();
        }
        else
        {
            lvData._useItemTime++;
        }
        hideMe();
    }
    /// <summary>
    /// Uses the same language lookup as showMe to name prerequisite skills in tips.
    /// </summary>
    private string getSkillName(int ID)
    {
        string langName = GameManager.Instance.nowLangName;
        DescribeThing viewThing = skillList[ID];
        if (langName == "CN_S")
        {
            return viewThing.title;
        }
        else
        {
            return (string)viewThing.GetType().GetField("title_" + langName).GetValue(viewThing);
        }
    }
    /// <summary>
    /// With (0, 0) it prints only the cost, taken from the inNeedExp field, which every caller also
    /// passes as needExp. Otherwise it appends the level; for example, (2, 5, 120) gives a cost of
    /// 120 and level 2/5, while (5, 5, x) shows "--" for the cost and level 5/5.
    /// </summary>
    private string needTip(int nowLv, int maxLv, int needExp)
    {
        string g;
        if (nowLv == 0 && maxLv == 0)
        {
            g = lang.upgrade_needExp + ": <color=#ffcc00>" + inNeedExp + "</color>";
            return g;
        }
        g = nowLv >= maxLv ? 
            lang.upgrade_needExp + ": <color=#ffcc00>--</color>" :
            lang.upgrade_needExp + ": <color=#ffcc00>" + needExp + "</color>";
        g += "  " + lang.upgrade_lv + ": <color=#ffcc00>" + nowLv + "/" + maxLv + "</color>";
        return g;
    }
}
