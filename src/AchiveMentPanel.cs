/*
 * Lists one achievement entry per name in the current language pack, coloured and named by whether
 * HeroState marks it earned, and shows a hover tip for each. OnEnable must load the language pack
 * before listAchiveMent runs, because listing reads lang and achiveNames. OnDisable destroys the
 * entries, so each enable rebuilds them from current state. Each entry's object name encodes its
 * index and state, and goTips parses it back rather than storing per-item data. A language switch
 * refreshes the title, back button and tip arrays, but labels already built keep their old text
 * and font.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class AchiveMentPanel : PanelBase
{

    public Sprite noActiveImg, activeImg;

    public Transform achiveMentBox;

    /// <summary>
    /// Cached from GameManager by langChange; stays null until the first OnEnable.
    /// </summary>
    private LangPack lang;

    private string[] achiveNames, achiveTips;

    protected override void OnEnable()
    {
        base.OnEnable();
        langChange();
        GameManager.LANGSWITCH += langChange;
        listAchiveMent();
    }


    protected override void OnDisable()
    {

        base.OnDisable();

        // Clears the built entries so the next OnEnable's listAchiveMent does not add a second set
        // beside them.
        foreach (var i in achiveMentBox.GetComponentsInChildren<Image>())
        {
            Destroy(i.gameObject);
        }

        // Pairs with the subscription in OnEnable, so handlers do not pile up across repeated
        // enables.
        GameManager.LANGSWITCH -= langChange;
    }

    private void langChange()
    {
        lang = GameManager.Instance.myLangPack;

        var titleTxt = transform.Find("winPanel/Title").GetComponent<TextMeshProUGUI>();
        titleTxt.text = lang.achive_title;
        titleTxt.font = lang.lang_Font;

        achiveNames = lang.achiveNames;
        achiveTips = lang.achiveTips;

        var backImg = backBtn.GetComponent<Image>();
        backImg.sprite = lang.backS;
        backImg.SetNativeSize();
    }

    protected override void Start()
    {
        base.Start();
 }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

    }

    protected override void PanelOk(string msg)
    {
        base.PanelOk(msg);

        switch (msg)
        {
            case "flyin":

                break;
            case "flyout":

                break;
        }
    }


    void listAchiveMent()
    {
        // The count comes from the language pack's names; HeroState.State.achiveMent and
        // GameManager.achiveExp must have at least as many entries or indexing throws.
        for(int i = 0; i < achiveNames.Length; i++)
        {
            var go = Instantiate(EffectManager.Instance.AchiveItem, achiveMentBox);
     
            var img = go.GetComponent<Image>();
            var _btn = go.GetComponent<Button>();
            var _base = img.GetComponent<ButtonBase>();
            var _tmp = go.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();

            _base.enabled = false;

            if (HeroState.State.achiveMent[i])
            {
                // The "Achive_<index>_<state>" format is what goTips splits on '_' to recover the
                // index and whether the entry is locked.
                go.name = "Achive_" + i + "_active";      

                img.sprite = activeImg;

                _tmp.color = GameManager.Instance.setColor_16("#ffcc00");
            }
            else
            {
                go.name = "Achive_" + i + "_lock";

                img.sprite = noActiveImg;

                _tmp.color = GameManager.Instance.setColor_16("#cccccc");

            }

            _tmp.fontSize = lang.achive_itemFrontSize;

            _tmp.text = lang.achiveNames[i];

            _tmp.font = lang.lang_Font;

            // The handlers capture this entry's button, so each hover reads that button's name at
            // that moment.
            GameManager.Instance.AddEventTriggerTo(_btn.gameObject, EventTriggerType.PointerEnter, (e)=>{ goTips(_btn); });

            GameManager.Instance.AddEventTriggerTo(_btn.gameObject, EventTriggerType.PointerExit, (e)=>{ removeTips(); });

        }
    }

    void goTips(Button _go)
    {
        // For "Achive_12_lock" the parts are "Achive", "12" and "lock", giving n = 12 and the
        // locked branch.
        string[] callBackNames = _go.name.Split('_');

        int n = int.Parse(callBackNames[1]);

        string word = lang.achiveNames[n] + "\n" + lang.achiveTips[n] + "\n<color=yellow>" + lang.achive_addExp + ": " + GameManager.achiveExp[n]+  "</color>";

        if(callBackNames[2] == "lock")
        {
            word += "\n<color=red>" + lang.achive_lock + "</color>";

            // Cases 12 to 14 show the defence count against 10, 100 and 1000, and cases 15 to 17
            // the kill count against 500, 5000 and 50000; for example, 37 kills on locked entry 16
            // shows "37/5000". Case 31 throws away everything built so far.
            switch (n)
            {
                case 12:
                    word += "\n<color=red>" + lang.achive_defense + ": " + HeroState.State.PDefenceAmount + "/10</color>";

                    break;

                case 13:
                    word += "\n<color=red>" + lang.achive_defense + ": " + HeroState.State.PDefenceAmount + "/100</color>";

                    break;

                case 14:
                    word += "\n<color=red>" + lang.achive_defense + ": " + HeroState.State.PDefenceAmount + "/1000</color>";

                    break;

                case 15:
                    word += "\n<color=red>" + lang.achive_killEnemies + ": " + HeroState.State.killEnemyAmount + "/500</color>";

                    break;

                case 16:
                    word += "\n<color=red>" + lang.achive_killEnemies + ": " + HeroState.State.killEnemyAmount + "/5000</color>";

                    break;

                case 17:
                    word += "\n<color=red>" + lang.achive_killEnemies + ": " + HeroState.State.killEnemyAmount + "/50000</color>";

                    break;

                case 31:
                    word = "?????";
                    break;

                default:
                    break;
            }

            GameManager.Instance.showTips(word);
        }
        else
        {
            GameManager.Instance.showTips(word);
        }
          
    }




    /// <summary>
    /// Hides the tip opened by goTips when the pointer leaves the entry.
    /// </summary>
    void removeTips()
    {
        GameManager.Instance.removeTips();

    }
}
