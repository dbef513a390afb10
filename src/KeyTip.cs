/*
 * Shows the key bound to the Berserk or Pause action in a child TextMeshPro label and resizes the
 * background image to fit it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class KeyTip : MonoBehaviour
{
    public enum keyMap
    {
        // 按键类型
        SPACE,
        PAUSE
    }
    
    private TextMeshProUGUI txt;
    private Image img;
    private void Awake()
    {
        img = GetComponent<Image>();
        txt = transform.Find("Text").GetComponent<TextMeshProUGUI>();
    }

    public keyMap ks;
    private void OnEnable()
    {
        switch (ks)
        {
            case keyMap.SPACE:
                txt.text = GameManager.Instance.myKeymap.Berserk.ToString();
                break;
            case keyMap.PAUSE:
                txt.text = GameManager.Instance.myKeymap.Pause.ToString();
                break;
        }

        StartCoroutine("showBG");
    }

    IEnumerator showBG()
    {
        // Waits until frame end so the new text's bounds are laid out. For example, text 40 wide
        // makes the image 55 wide.
        yield return new WaitForEndOfFrame();
        img.rectTransform.sizeDelta = new Vector2(txt.textBounds.size.x+15,img.rectTransform.sizeDelta.y);
    }
    
}
