using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Narration line that fades in, types out msg, waits stayTime, then calls endAct or fades itself
/// out.
/// </summary>
public class Aside : MonoBehaviour
{
    public TextMeshProUGUI msgText;
    public CanvasGroup canvasGroup;
    [HideInInspector]
    public string msg;
    [HideInInspector]
    public string charSound = "s_char";
    /// <summary>
    /// With no endAct or skipAct set, both ending and skipping fade and destroy the object.
    /// </summary>
    public delegate void DG();
    public DG endAct, skipAct;
    [HideInInspector]
    public float charSpeed;
    public float stayTime = 1f;
    public ButtonBase skip;
    public bool enableSkip = true;
    void Awake()
    {
        LangPack _lang = GameManager.Instance.myLangPack;
        charSpeed = _lang.DL_charSpeed;
        msgText.font = _lang.lang_Font;
        msgText.fontSize = _lang.DL_asideFontSize;
        canvasGroup.alpha = 0;
        msgText.text = "";
        msg = "";
    }
    // Start is called before the first frame update
    void Start()
    {
        skip.onClick.AddListener(skipAction);
        // msg and enableSkip must be set before Start, as both are read here.
        skip.gameObject.SetActive(enableSkip);
        StopAllCoroutines();
        StartCoroutine(_showText(msg));
    } 
    IEnumerator _showText(string msg)
    {
        while(canvasGroup.alpha < 1f)
        {
            canvasGroup.alpha += 0.02f;
            yield return null;
        }
        // Speed 0 shows the whole text at once.
        if(charSpeed == 0)
        {
            msgText.text = msg;
            if(charSound!="")
                AudioManager.Instance.PlaySE(charSound);
            yield return new WaitForSeconds(stayTime);
            endAction();
        }
        else
        {
            // Holds the cut positions in msg, so rich-text tags are never split.
            List<int> charList = GameManager.getDisplayChar(msg);
            // With no cut positions nothing is typed, and only the stay and end steps run.
            if (charList.Count > 0)
            {
                int txtLength = msg.Length;
                int charIndex = 0;
                int listIndex = 0;
                while (charIndex < txtLength)
                {
                    // Shows charSpeed more characters per step.
                    for (int i = 0; i < charSpeed; i++)
                    {
                        //超出dialoge长度后直接全显示
                        if(listIndex >= charList.Count)
                        {
                            msgText.text = msg;
                            charIndex = txtLength;
                            break;
                        }
                        charIndex = charList[listIndex];
                        msgText.text = msg.Substring(0, charIndex);
                        listIndex++;
                    }
                    yield return new WaitForSeconds(0.01f);
                    // The click sound plays once per step, not per character.
                    AudioManager.Instance.PlaySE2(AudioManager.Instance.s_char);
                    yield return null;
                }
            }
            yield return new WaitForSeconds(stayTime);
            endAction();
        }          
    }
    //退场
    public IEnumerator _removeMe(float _speed = 0.02f)
    {
        while (canvasGroup.alpha > 0)
        {
            canvasGroup.alpha -= _speed;
            yield return null;
        }
        GameObject.Destroy(gameObject);
    }
    void endAction()
    {
        if(endAct != null)
        {
            endAct();
        }
        else
        {
            StartCoroutine(_removeMe(0.02f));
        }
    }
    void skipAction()
    {
        if (skipAct != null)
        {
            skipAct();
        }
        else
        {
            endAction();
        }
    }
}
