/*
 * Plays an opening caption sequence: each CanvasGroup in canvasArr fades in one after another,
 * then the text box fades out and the story closes itself. All waits use real time, so the
 * sequence runs even with the time scale at zero. skipStory is the single exit for the button, the
 * hold-to-skip bar and the natural end: it unpauses the game, shows the pause menu under TopCanvas
 * and deactivates this object. Deactivating it also stops the coroutine. Caption text and font are
 * refreshed whenever the language switches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class StoryCanvas : MonoBehaviour
{
    public ButtonBase skipBtnB;
    private Button skipBtn;

    public CanvasGroup textBox;
    public CanvasGroup[] canvasArr;
    private int index = 0;
    private bool isSkiped;

    LangPack lang;

    /// <summary>
    /// Every group is hidden before the fade-in coroutine starts, so none flashes at full alpha.
    /// </summary>
    private void Awake()
    {
        foreach (var item in canvasArr)
        {
            item.alpha = 0;
        }

        skipBtn = skipBtnB.GetComponent<Button>();
        skipBtn.onClick.AddListener(skipStory);

        StopAllCoroutines();
        StartCoroutine(showStory());
    }
    private void OnEnable()
    {
        langChange();
        GameManager.LANGSWITCH += langChange;
    }
    private void OnDisable()
    {
        GameManager.LANGSWITCH -= langChange;
    }
    /// <summary>
    /// Only children named 01 to 04 get text, though every TextMeshPro child under textBox gets the
    /// font and size.
    /// </summary>
    private void langChange()
    {
        lang = GameManager.Instance.myLangPack;
        TextMeshProUGUI[] txts = textBox.GetComponentsInChildren<TextMeshProUGUI>();
        foreach (var item in txts)
        {
            item.font = lang.lang_Font;
            item.fontSize = lang.DL_asideFontSize;
            switch (item.name)
            {
                case "01":
                    item.text = lang.DL0_A_01;
                    break;

                case "02":
                    item.text = lang.DL0_A_02;
                    break;

                case "03":
                    item.text = lang.DL0_A_03;
                    break;

                case "04":
                    item.text = lang.DL0_A_04;
                    break;
            }
        }
    }

    private void skipStory()
    {
        if (isSkiped)
        {
            return;
        }
        isSkiped = true;

        GameManager.Instance.setGamePause(false);
        GameObject.FindWithTag("TopCanvas").transform.Find("PauseMenu").gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    protected virtual void OnGUI()
    {
        if (skipBtnB.keepBtn == null)
        {
            return;
        }

        if (isSkiped)
        {
            return;
        }

        if (skipBtnB.keepBtn.fillAmount >= 1)
        {
            return;
        }
        if (skipBtnB.keyPress)
        {
            skipBtnB.keepBtn.fillAmount = skipBtnB.keepBtn.fillAmount + 0.005f;
        }
        else
        {
            skipBtnB.keepBtn.fillAmount = 0f;
        }
        if (skipBtnB.keepBtn.fillAmount >= 1)
        {
            skipBtnB.keepBtn.fillAmount = 1;
            skipStory();
        }
    }

    /// <summary>
    /// Each group gains 0.01 alpha per frame, so about 100 frames to fade in, then holds one second
    /// before the next. After the last group it waits two seconds and fades the text box by 0.02
    /// per frame, about 50 frames.
    /// </summary>
    IEnumerator showStory()
    {
        while (index < canvasArr.Length)
        {
            if (canvasArr[index].alpha < 1)
            {
                canvasArr[index].alpha += 0.01f;
            }
            else
            {
                index++;
                yield return new WaitForSecondsRealtime(1f);
            }
            yield return null;
        }

        yield return new WaitForSecondsRealtime(2f);
        while (textBox.alpha > 0)
        {
            textBox.alpha -= 0.02f;
            yield return null;
        }

        skipStory();
    }
}
