/*
 * Plays a survival-mode intro banner: two image texts slide in from the sides, hold for one real
 * second, then slide off in opposite directions while the top and bottom bars move out of view.
 * The two coroutines run at the same time, and the second destroys the whole object when it
 * finishes, which also ends the first if it is still running. The banner sprites come from the
 * current language pack and are reloaded on a language switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SurviveStart : MonoBehaviour
{
    /// <summary>
    /// Rest positions and exit positions: the first text leaves 800 to the left and the second
    /// leaves 800 to the right.
    /// </summary>
    Vector2 txt1Pos = new Vector2(0, 45);
    Vector2 txt1EndPos = new Vector2(-800, 45);
    Vector2 txt2Pos = new Vector2(0, -69);
    Vector2 txt2EndPos = new Vector2(800, -69);
    public Transform top;
    public Transform bottom;

    public Transform txt1;
    public Transform txt2;
    Image txt1Img;
    Image txt2Img;

    private LangPack lang;

    private void OnEnable()
    {
        langChange();

        GameManager.LANGSWITCH += langChange;
    }

    private void OnDisable()
    {
        GameManager.LANGSWITCH -= langChange;
    }

    private void langChange()
    {
        lang = GameManager.Instance.myLangPack;

        txt1Img = txt1.GetComponent<Image>();
        txt2Img = txt2.GetComponent<Image>();
        txt1Img.sprite = lang.survival_survival;
        txt2Img.sprite = lang.survival_ready;
        // SetNativeSize resizes each image to fit the newly assigned sprite.
        txt1Img.SetNativeSize();
        txt2Img.SetNativeSize();
    }
    private void Start()
    {
        // Started by name, so both coroutines run together from the first frame.
        StartCoroutine("startTxt1");
        StartCoroutine("startTxt2");
    }

    IEnumerator startTxt1()
    {
        // Each frame covers 10% of the remaining distance, and the loop stops within 0.1 units
        // before snapping exactly into place.
        while (Vector2.Distance(txt1.localPosition, txt1Pos) > 0.1f)
        {
            txt1.localPosition = Vector2.Lerp(txt1.localPosition, txt1Pos, .1f);
            yield return null;
        }
        txt1.localPosition = txt1Pos;
        yield return new WaitForSecondsRealtime(1);
        // At 20% per frame an 800-unit exit needs 41 frames to get within 0.1, since 800 × 0.8^n <
        // 0.1 first holds at n = 41.
        while (Vector2.Distance(txt1.localPosition, txt1EndPos) > 0.1f)
        {
            txt1.localPosition = Vector2.Lerp(txt1.localPosition, txt1EndPos, .2f);
            top.localPosition = Vector2.Lerp(top.localPosition, new Vector2(0, 600), .1f);
            yield return null;
        }
    }

    IEnumerator startTxt2()
    {
        while (Vector2.Distance(txt2.localPosition, txt2Pos) > 0.1f)
        {
            txt2.localPosition = Vector2.Lerp(txt2.localPosition, txt2Pos, .1f);
            yield return null;
        }
        txt2.localPosition = txt2Pos;
        yield return new WaitForSecondsRealtime(1);
        while (Vector2.Distance(txt2.localPosition, txt2EndPos) > 0.1f)
        {
            txt2.localPosition = Vector2.Lerp(txt2.localPosition, txt2EndPos, .2f);
            bottom.localPosition = Vector2.Lerp(bottom.localPosition, new Vector2(0, -600), .1f);
            yield return null;
        }

        // Only the second banner's coroutine removes the object.
        Destroy(gameObject);
    }
}
