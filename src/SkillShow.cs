/*
 * Draws one slot in the upgrade screen: its GameObject name, such as "ITEM_3", gives its type and
 * numeric ID. Each enable resets the slot, then for "ITEM" slots shows either a level out of the
 * item's maximum or an equipped mark, read from `HeroState.State`. Hovering shows a highlight
 * board, and clicking opens the `introduce` panel for this slot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SkillShow : ButtonBase
{
    public GameObject selectBoard;
    public Introduce introduce;
    public Transform upgradePanel;
    public Image grayPic;
    public Image equipedPic;
    public GameObject txtObj;
    public TextMeshProUGUI lvTxt;
    public string inType;
    public string inName;
    public int inID;
    Button btn;

    protected override void Awake()
    {
        base.Awake();
        // Name is split on underscores: "ITEM_3" gives type "ITEM", ID 3 and `inName` "ITEM3". The
        // part after the first underscore must parse as an integer.
        string[] names = this.name.Split('_');
        inType = names[0];
        inID = int.Parse(names[1]);
        inName = inType + inID;
        btn = GetComponent<Button>();
    }
    void OnEnable()
    {
        // Hides the level text and equipped mark before rechecking state, so a slot never keeps a
        // stale mark from a previous showing.
        txtObj.SetActive(false);
        equipedPic.gameObject.SetActive(false);
        // Added here and removed in `OnDisable`, so each enable holds exactly one click listener.
        btn.onClick.AddListener(clickMe);
        if (inType == "ITEM")
        {
            switch (inID)
            {
                case 0:
                    showLv<int>(HeroState.State.hpGemLevel);
                    break;
                case 1:
                    showLv<int>(HeroState.State.mpGemLevel);
                    break;
                case 2:
                    showLv<int>(HeroState.State.mpConsumeGemLevel);
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                    // IDs 3 to 6 are equipment tiers; each is marked equipped when it matches
                    // `swordLevel`.
                    showEquip(inID);
                    break;
                case 7:
                    showLv<int>(HeroState.State.powSlotLevel);
                    break;
                case 8:
                    showLv<int>(HeroState.State.armLevel);
                    break;
                case 9:
                    showLv<int>(HeroState.State.gunLevel);
                    break;
                case 10:
                case 11:
                    break;
                case 12:
                    if (HeroState.State.isActiveNecklace)
                    {
                        equipedPic.gameObject.SetActive(true);
                    }
                    break;
                default:
                    break;
            }
        }
    }
    void OnDisable()
    {
        btn.onClick.RemoveListener(clickMe);
    }
    void showLv<T>(T _val)
    {
        txtObj.gameObject.SetActive(true);
        // `inID` also indexes `introduce.itemList` to get the maximum level, giving text such as
        // "2/5".
        lvTxt.text = _val + "/" + introduce.itemList[inID].maxLv;
    }
    void showEquip(int _id)
    {
        // Slot ID minus 2 is compared with the sword level, so slot 3 is marked when `swordLevel`
        // is 1 and slot 6 when it is 4.
        if (HeroState.State.swordLevel == _id - 2)
        {
            equipedPic.gameObject.SetActive(true);
        }
    }
    void clickMe()
    {
        selectBoard.SetActive(false);
        AudioManager.Instance.PlaySE("s_MouseClick_02");
        // Moving the panel to the last sibling makes the UI draw it on top of the other slots.
        introduce.transform.SetAsLastSibling();
        introduce.gameObject.SetActive(true);
        introduce.showMe(this);
    }
    public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        selectBoard.SetActive(true);
    }

    public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        selectBoard.SetActive(false);
    }
}
