/*
 * Tooltip that follows the mouse. showMsg sets the text and starts setBack, which waits for the
 * end of the frame so TextMeshPro has laid out the text, then sizes the background to the text
 * bounds plus 30 by 20. Until that size is set, showMe does nothing and the panel stays at alpha
 * 0. After that, each frame fades the panel in and moves it next to the cursor inside TopCanvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TipPanel : MonoBehaviour
{ 
    public TextMeshProUGUI msgTxt;
    private Image backBG;
    private CanvasGroup canvasGroup;
    private float myWidth, myHeight;
    void Awake()
    {
        backBG = this.GetComponent<Image>();
        canvasGroup = this.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
    }

    // Update is called once per frame
    void Update()
    {
        showMe();
    }
    public void showMsg(string msg)
    {
        msgTxt.text = msg;
        msgTxt.font = GameManager.Instance.myLangPack.lang_Font;
        StartCoroutine(setBack());
    }
    IEnumerator setBack()
    {
        yield return new WaitForEndOfFrame();
        myWidth = msgTxt.textBounds.size.x + 30;
        myHeight = msgTxt.textBounds.size.y + 20;
        backBG.rectTransform.sizeDelta = new Vector2(myWidth,myHeight);
    }
    void showMe()
    {
        if(myWidth ==0 || myHeight == 0) return;
        if (canvasGroup.alpha < 1) canvasGroup.alpha += 0.1f;
        Vector2 outV = Vector2.zero;
        Camera cam = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
        RectTransform rt = GameObject.FindWithTag("TopCanvas").transform as RectTransform;
        // This converts the mouse position into TopCanvas local space through the UI camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, Input.mousePosition, cam, out outV);
        // The centre goes 20 plus half the box width right of the cursor, and 20 plus half the box
        // height below it.
        float x = outV.x + 20 + myWidth * 0.5f;
        float y = outV.y - 20 - myHeight * 0.5f;
        this.transform.localPosition = new Vector3(x, y, 0);
        float rtXMaxVar = rt.sizeDelta.x*0.5f- myWidth * 0.5f;
        float rtXMinVar = -rt.sizeDelta.x * 0.5f + myWidth * 0.5f;
        float rtYMaxVar = rt.sizeDelta.y * 0.5f - myHeight * 0.5f;
        float rtYMinVar = -rt.sizeDelta.y * 0.5f + myHeight * 0.5f;
        // The clamp keeps the whole box inside the canvas. With a 1920-wide canvas and a 200-wide
        // box the limit is 860, so a cursor at 900 (centre at 1020) gives x = 860.
        if (this.transform.localPosition.x >= rtXMaxVar) x = rtXMaxVar;
        if (this.transform.localPosition.x <= rtXMinVar) x = rtXMinVar;
        if (this.transform.localPosition.y >= rtYMaxVar) y = rtYMaxVar;
        if (this.transform.localPosition.y <= rtYMinVar) y = rtYMinVar;
        this.transform.localPosition = new Vector3(x,y,0);
    }
}
