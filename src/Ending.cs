/*
 * Plays the ending sequence. On start it switches to the end music and runs one coroutine: it
 * scrolls an image off the left edge, fades a GameOver group in and out, fades in a thanks group
 * and then calls skipStage. The skip button can end this early, either by a click or by holding a
 * key until its fill image is full in OnGUI. skipStage raises the selected difficulty by one step
 * and loads Main. Credit texts are refilled from the current language pack on enable and on each
 * language switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Ending : MonoBehaviour{

    public ButtonBase skip;
    public RectTransform slideImg;
    public CanvasGroup over;//闪烁的 GameOver!!!
    public CanvasGroup thanks;//Thank you!

    public Transform textBox;
    public TextMeshProUGUI thanksTxt;
    public TextMeshProUGUI mhhfcomTxt;
    public TextMeshProUGUI overTxt;

    LangPack lang;

    /// <summary>
    /// Listeners are added here and removed in OnDisable, so re-enabling does not stack handlers.
    /// The texts are filled at once, before any switch event fires.
    /// </summary>
    void OnEnable() {
        skip.onClick.AddListener(skipStage);
        langChage();
        GameManager.LANGSWITCH += langChage;
    }

    void OnDisable() {
        skip.onClick.RemoveListener(skipStage);
        GameManager.LANGSWITCH -= langChage;
    }

    /// <summary>
    /// Each TextMeshPro child of textBox is matched by its GameObject name, and children with other
    /// names only get the font. The indices used need at least six jobs and five names in the pack.
    /// </summary>
    void langChage() {
        lang = GameManager.Instance.myLangPack;
        TextMeshProUGUI[] arr = textBox.GetComponentsInChildren<TextMeshProUGUI>();

        foreach (var item in arr) {
            item.font = lang.lang_Font;
            switch (item.name) {
                case "Job":
                    item.text = string.Format("{0} : {1} / {2}",lang.credits_jobs[0],lang.credits_names[0],lang.credits_names[1]);
                    break;
                case "Art":
                    item.text = string.Format("{0} : {1}", lang.credits_jobs[1], lang.credits_names[0]);
                    break;
                case "Code":
                    item.text = string.Format("{0} : {1}", lang.credits_jobs[2], lang.credits_names[1]);
                    break;
                case "3D":
                    item.text = string.Format("{0} : {1}", lang.credits_jobs[3], lang.credits_names[2]);
                    break;
                case "BGM":
                    item.text = string.Format("{0} : {1}", lang.credits_jobs[4], lang.credits_names[3]);
                    break;
                case "Concept":
                    item.text = string.Format("{0} : {1}", lang.credits_jobs[5], lang.credits_names[4]);
                    break;
                case "CreateTime":
                    item.text = "2020.12 WORKS";
                    break;
            }
        }
        overTxt.text = lang.lang_end;
        thanksTxt.text = lang.lang_thanks;
        thanksTxt.fontSize = lang.DL_asideFontSize;
        overTxt.font = thanksTxt.font = lang.lang_Font;
    }
    private void Start() {
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayBGM("bgm_end");
        StartCoroutine("moveImg");
    }

    /// <summary>
    /// The fill grows by 0.005 per OnGUI call, not per second, and releasing the key resets it to
    /// zero. Once it reaches 1 the early return holds, so skipStage is called from here only once.
    /// </summary>
    private void OnGUI() {

        if (skip.keepBtn == null) return;
        if (skip.keepBtn.fillAmount >= 1) return;
        if (skip.keyPress) {
            skip.keepBtn.fillAmount += 0.005F;
        } else {
            skip.keepBtn.fillAmount = 0f;
        }
        if (skip.keepBtn.fillAmount >= 1) {
            skip.keepBtn.fillAmount = 1;
            skipStage();
        }
    }


    void skipStage() {
        // Easy goes to Normal, Normal to Hard and Hard to Expert. Expert has no case, so it stays
        // Expert.
        switch (GameManager.Instance.selectGameMode) {
            case gameMode.Easy:
                GameManager.Instance.selectGameMode = gameMode.Normal;
                break;
            case gameMode.Normal:
                GameManager.Instance.selectGameMode = gameMode.Hard;
                break;
            case gameMode.Hard:
                GameManager.Instance.selectGameMode = gameMode.Expert;
                break;
        }
        GameManager.Instance.GoLevel("Main", true);
    }

    IEnumerator moveImg() {
        // Waiting for the end of the frame lets layout run first, so rect.width is valid.
        yield return new WaitForEndOfFrame();
        float w = slideImg.rect.width;
        // For example, a screen width of 1920 and an image width of 800 give a target x of -1760.
        float targetX = -(Screen.width * 0.5f) - w;
        while (slideImg.localPosition.x > targetX) {
            float x = slideImg.localPosition.x;
            x -= 300f * Time.deltaTime;
            slideImg.localPosition = new Vector2(x, slideImg.localPosition.y);
            yield return null;
        }

        // Skipping is turned off once the slide ends, so the fades always play out.
        skip.gameObject.SetActive(false);
        while (over.alpha < 1.0f) {
            // The alpha rises by 0.01 per frame, so each fade lasts about 100 frames.
            over.alpha += 0.01f;
            yield return null;
        }
        yield return new WaitForSeconds(2.0f);
        while (over.alpha > 0) {
            over.alpha -= 0.01f;
            yield return null;
        }

        // This clamps the small negative value left by the subtraction loop.
        over.alpha = 0;
        while (thanks.alpha < 1.0f) {
            thanks.alpha += 0.01f;
            yield return null;
        }
        yield return new WaitForSeconds(3);
        skipStage();
    }
}
