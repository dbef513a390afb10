/*
 * Builds one artwork entry in collectionBox per tip in the language pack, greying out and locking
 * those HeroState has not unlocked. Unlocked entries open a full-image overlay on click, and every
 * entry shows a hover tip with stage number, description and experience value. langChange must run
 * before listing, since listing reads collectionTips. Entry names encode index and state for later
 * parsing, and OnDisable destroys the entries so each enable rebuilds them.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class CollectionPanel : PanelBase
{ 
    [Header("列表容器")]
    public Transform collectionBox;

    [Header("列表选项元件")]
    public Transform listItem;

    [Header("插图展示界面")]
    public Transform artBox;

    [Header("列表图片")]
    public Sprite[] itemImg;

    [Header("艺术图")]
    public Sprite[] artImg;

    private LangPack lang;

    /// <summary>
    /// Per-stage descriptions from the language pack; their count sets how many entries are built.
    /// </summary>
    private string[] collectionTips;

    protected override void OnEnable()
    {
        base.OnEnable();
      
        langChange();

        listCollectionMent();

        GameManager.LANGSWITCH += langChange;
    }

    protected override void OnDisable()
    {

        base.OnDisable();

        foreach (var i in collectionBox.GetComponentsInChildren<Image>())
        {
            Destroy(i.gameObject);
        }

        GameManager.LANGSWITCH -= langChange;
    }

    private void langChange()
    {
        lang = GameManager.Instance.myLangPack;

        var titleTxt = transform.Find("winPanel/Title").GetComponent<TextMeshProUGUI>();
        titleTxt.text = lang.cg_title;
        titleTxt.font = lang.lang_Font;

        collectionTips = lang.collectionTips;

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


    void listCollectionMent()
    {
        // itemImg, artImg, HeroState.State.illustrate and GameManager.cgExp share index i, so each
        // must be at least as long as collectionTips.
        for (int i = 0; i < collectionTips.Length; i++)
        {
            var item = Instantiate(listItem,collectionBox);
            var img = item.GetComponent<Image>();
            var _btn = item.GetComponent<Button>();
            var _base = img.GetComponent<ButtonBase>();
            var pad = item.transform.Find("Lock").gameObject;
            img.sprite = itemImg[i];
    
            if (!HeroState.State.illustrate[i])
            {
                item.name = "Art_" + i+ "_lock";

                // Each locked entry gets its own new material from the named shader; saturation 0
                // and value 0.5 show its picture in dim grey.
                var mat = new Material(Shader.Find("BRAROTO/SetHSV"));
                mat.SetFloat("_Saturation",0);
                mat.SetFloat("_Value",0.5f);
                img.material = mat;

                // Disabling the Button stops clicks, but the pointer handlers added below still
                // fire, so locked entries still show a tip with the lock line.
                _btn.enabled = false;

                _base.enabled = false;

                pad.SetActive(true);

            }
            else
            {
                item.name = "Art_" + i+ "_active";

                // The button name is read at click time and parsed by showArt for the artImg
                // index.
                _btn.onClick.AddListener(() =>
                {
                    showArt(_btn.name);
                });
            }

            GameManager.Instance.AddEventTriggerTo(_btn.gameObject, EventTriggerType.PointerEnter, (e)=>{ goTips(_btn); });

            GameManager.Instance.AddEventTriggerTo(_btn.gameObject, EventTriggerType.PointerExit, (e)=>{ removeTips(); });
        }
    }


    void showArt(string btnName)
    {
        string[] callBackNames = btnName.Split('_');

        // The overlay is parented to the panel, not collectionBox, so OnDisable does not remove
        // it; clicking the overlay destroys it.
        var picBox = Instantiate(artBox,transform);

        var img = picBox.Find("Img").GetComponent<Image>();

        img.sprite = artImg[int.Parse(callBackNames[1])];

        img.SetNativeSize();

        picBox.GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(picBox.gameObject);
        });

        var _tips = picBox.Find("Text").GetComponent<TextMeshProUGUI>();

        _tips.text = lang.cg_close;

        _tips.font = lang.lang_Font;
    }


    void goTips(Button _btn)
    {
        string[] callBackNames = _btn.name.Split('_');

        int n = int.Parse(callBackNames[1]);

        // Stage numbers are shown one-based: index 0 shows lang_stage followed by 1.
        string word = lang.lang_stage + (n+1) +"\n" + collectionTips[n] + "\n<color=yellow>" + lang.achive_addExp + ": " + GameManager.cgExp[n] + "</color>";

        if(callBackNames[2] == "lock")
        {
            GameManager.Instance.showTips(word + "\n<color=red>" + lang.achive_lock + "</color>");

        }
        else
        {
            GameManager.Instance.showTips(word + "\n<color=green>" + lang.cg_clickCG + "</color>");  
        }
          
    }

    void removeTips()
    {
        GameManager.Instance.removeTips();

    }
}
