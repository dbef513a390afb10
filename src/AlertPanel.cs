/*
 * Confirm dialog: showPanel fills in the message, the confirm button runs the doAction the caller
 * assigned, and cancel destroys the panel. While the panel is enabled, each LANGSWITCH event swaps
 * both button sprites and the font to the current language pack. OnDisable unsubscribes, so the
 * event no longer reaches the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AlertPanel : MonoBehaviour
{
    public Button confirmeBtn,cancelBtn;
    public TextMeshProUGUI msgTxt;
    public DelegateAction doAction;
    public delegate void DelegateAction();
    void OnEnable()
    {
        langChange();
        GameManager.LANGSWITCH += langChange;
    }
    void OnDisable()
    {
        GameManager.LANGSWITCH -= langChange;
    }
    void Start()
    {
        cancelBtn.onClick.AddListener(closePanel);
        confirmeBtn.onClick.AddListener(conFirme);
    }
    public void showPanel(string msg)
    {
        msgTxt.text = msg;
        msgTxt.font = GameManager.Instance.myLangPack.lang_Font;
    }
    /// <summary>
    /// This only runs doAction; the panel stays open unless the delegate closes it.
    /// </summary>
    public void conFirme()
    {
        doAction();
    }
    public void closePanel()
    {
        GameObject.Destroy(gameObject);
    }
    void langChange()
    {
        var _lang = GameManager.Instance.myLangPack;
        Image confirmeImg = confirmeBtn.gameObject.GetComponent<Image>();
        confirmeImg.sprite = _lang.okS;
        confirmeImg.SetNativeSize();
        Image cancelImg = cancelBtn.GetComponent<Image>();
        cancelImg.sprite = _lang.cancelS;
        cancelImg.SetNativeSize();
        msgTxt.font = _lang.lang_Font; 
    }
}
