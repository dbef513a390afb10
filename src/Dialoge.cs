/*
 * Dialogue box. showText resets scale, alpha, position and the portrait layout, then runs two
 * coroutines side by side: _showText slides the box from startPos to endPos and reveals the text,
 * and _scaleAnim pops the box up from zero scale. When the reveal ends, enableSkip sets canSkip.
 * From then on, a left click or the LightAtk key plays a click sound and calls clickAct, which the
 * caller sets. freezeActClick blocks that input entirely.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Dialoge : MonoBehaviour
{
    [HideInInspector]
    public bool showClickIcon = true;
    public delegate void DG();
    public DG clickAct;
    public bool freezeActClick;
    public TextMeshProUGUI text;

    [HideInInspector]
    public TextMeshProUGUI msgText;
    [HideInInspector]
    public Image backBG;
    [HideInInspector]
    public GameObject clickRemind;
    private Transform faceBox;
    private CanvasGroup canvasGroup;
    LangPack lang;
    [HideInInspector]
    public int charSpeed;
    [HideInInspector]
    public Vector2 startPos;
    [HideInInspector]
    public Vector2 endPos;
    [HideInInspector]
    public Vector3 defaultScale;
    [HideInInspector]
    public bool canSkip;
    void Awake()
    {
        // The object needs children named Text, Text/clickRemind and Face.
        msgText = transform.Find("Text").GetComponent<TextMeshProUGUI>();
        clickRemind = msgText.transform.Find("clickRemind").gameObject;
        canvasGroup = GetComponent<CanvasGroup>();
        backBG = GetComponent<Image>();
        faceBox = transform.Find("Face");
        defaultScale = transform.localScale;      
        startPos = new Vector2(0, 0);
        endPos = new Vector2(0, 100);
        lang = GameManager.Instance.myLangPack;
        // charSpeed is the number of characters revealed per step and is read from the language
        // pack once, here; 0 shows the whole text at once.
        charSpeed = lang.DL_charSpeed;
    }
    void Update()
    {
        if (freezeActClick) return;
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(GameManager.Instance.myKeymap.LightAtk))
        {
            if (canSkip)
            {
                AudioManager.Instance.PlaySE2(AudioManager.Instance.s_MouseClick_01);
                if (clickAct != null)
                    clickAct();
            }
        }
    }
    public void showText(string txt, string talkerName = "", string faceName = "",string align = "left")
    {
        RectTransform txtRT = msgText.rectTransform;
        // faceName must name a child of Face when it is not ""; a missing child fails.
        Transform _faceT = faceBox.Find(faceName);
        text.font = lang.lang_Font;
        text.fontSize = lang.DL_fontSize;
        transform.localScale = Vector3.zero;
        canvasGroup.alpha = 0;
        transform.localPosition = startPos;
        clickRemind.SetActive(false);
        canSkip = false;
        hideFaces();
        //判断是否有头照显示
        if (faceName == "")
        {
            // Without a portrait the text is 585 wide and centred. With a portrait it narrows to
            // 467 and moves away from the portrait, which sits at x -244 for "left" and at 238 for
            // any other align value.
            txtRT.sizeDelta = new Vector2(585,txtRT.sizeDelta.y);
            txtRT.localPosition = Vector2.zero;
        }
        else
        {
            _faceT.gameObject.SetActive(true);
            if (align == "left")
            {
                faceBox.localPosition = new Vector2(-244, faceBox.localPosition.y);
                txtRT.sizeDelta = new Vector2(467, txtRT.sizeDelta.y);
                txtRT.localPosition = new Vector2(54, txtRT.localPosition.y);
            }
            else
            {
                faceBox.localPosition = new Vector2(238, faceBox.localPosition.y);
                txtRT.sizeDelta = new Vector2(467, txtRT.sizeDelta.y);
                txtRT.localPosition = new Vector2(-59, txtRT.localPosition.y);
            }
        }

        // This stops a reveal or pop still running from an earlier call, so two coroutines never
        // write msgText or the scale at the same time.
        StopAllCoroutines();
        StartCoroutine(_showText(txt,talkerName));
        StartCoroutine(_scaleAnim());
    }
    IEnumerator _showText(string txt,string talkerName)
    {
        if(talkerName != "")
        {
            // The name is placed in front inside a rich-text color tag, and the tagged string is
            // what getDisplayChar and Substring see.
            txt = "<color=#ffcc00>" + talkerName + ": </color>\n" + txt;
        }
        while (Vector2.Distance(transform.localPosition, endPos) > 5f)
        {
            transform.localPosition = Vector2.Lerp(transform.localPosition, endPos, 0.15f);
            yield return null;
        }
        transform.localPosition = endPos;
        if(charSpeed == 0)
        {
            msgText.text = txt;
            AudioManager.Instance.PlaySE("s_char");
            yield return new WaitForSeconds(1f);
            enableSkip(); //允许跳过
        }
        else
        {
            // Each entry is an end index for Substring(0, index), and one step shows up to
            // charSpeed more entries. Example with charSpeed 2 and entries 3, 6, 9 on a
            // 9-character string: step one shows 6 characters, step two shows 9, and charIndex
            // reaches the length, ending the loop. An empty list writes nothing to msgText and
            // goes straight to the 0.5 s wait.
            List<int> charList = GameManager.getDisplayChar(txt);
            if (charList.Count > 0)
            {
                int txtLength = txt.Length;
                int charIndex = 0;
                int listIndex = 0;
                while (charIndex < txtLength)
                {
                    for (int i = 0; i < charSpeed; i++)
                    {
                        //超出dialoge长度后直接全显示
                        if(listIndex >= charList.Count)
                        {
                            msgText.text = txt;
                            charIndex = txtLength;
                            break;
                        }
                        charIndex = charList[listIndex];
                        msgText.text = txt.Substring(0, charIndex);
                        listIndex++;
                    }
                    // Each step lasts at least two frames: the short wait, then the character
                    // sound, then one more frame.
                    yield return new WaitForSeconds(0.01f);
                    AudioManager.Instance.PlaySE2(AudioManager.Instance.s_char);
                    yield return null;
                }
            }
            yield return new WaitForSeconds(0.5f);
            enableSkip(); //允许跳过
        }          
    }
    private void hideFaces()
    {
        // Every portrait is hidden before showText enables the chosen one.
        foreach (Transform child in faceBox)
            child.gameObject.SetActive(false);
    }
    //允许跳过
    private void enableSkip()
    {
        canSkip = true;
        if (showClickIcon)
            clickRemind.SetActive(true);
    }
    IEnumerator _scaleAnim()
    {
        // Starting from zero scale, the box grows toward 1.2 times defaultScale at 0.3 per frame
        // while alpha rises by 0.1 per frame. It then snaps to that size and settles back to
        // defaultScale at 0.2 per frame.
        Vector3 step1 = defaultScale* 1.2f;
        while (Vector3.Distance(transform.localScale, step1) > 0.01f)
        {
            canvasGroup.alpha += 0.1f;
            transform.localScale = Vector3.Lerp(transform.localScale, step1, 0.3f);
            yield return null;
        }
        transform.localScale = step1;
        while (Vector3.Distance(transform.localScale, defaultScale) > 0.01f)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, defaultScale, 0.2f);
            yield return null;
        }
        transform.localScale = defaultScale;
    }
}
