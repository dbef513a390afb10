/*
 * Shows one tutorial message in the current language's font and size, and on skip hands control
 * back through exitAct.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public TextMeshProUGUI Txt;
    public ButtonBase skip;
    private Button skipBtn;

    public delegate void DG();
    public DG exitAct;

    private void Awake()
    {
        skipBtn = skip.GetComponent<Button>();
        skipBtn.onClick.AddListener(removeMe);
    }
    public void showText(string txt)
    {
        Txt.text = txt;
        Txt.font = GameManager.Instance.myLangPack.lang_Font;
        Txt.fontSize = GameManager.Instance.myLangPack.DL_fontSize;
    }
    /// <summary>
    /// Does not remove the object itself; it only calls exitAct, and does nothing when no callback
    /// is set.
    /// </summary>
    private void removeMe()
    {
        if (exitAct != null)
        {
            exitAct();
        }
    }
}
