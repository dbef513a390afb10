using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// 提示消息 (prefabs AlertMsg / AlertMsgMini, made by GameManager.alertMsg on the top canvas).
/// Fades in, stays stayTime seconds, fades out and destroys itself. Times are real time, since
/// it mostly shows over paused panels. stayTime is set right after showMsg, so it is read only
/// once the fade-in is over.
/// </summary>
public class Alert : MonoBehaviour
{
    public TextMeshProUGUI msgText;
    public CanvasGroup canvasGroup;
    [Header("停留时间")]
    public float stayTime = 1f;
    [Header("淡入淡出时间")]
    public float fadeTime = 0.2f;

    void Awake()
    {
        canvasGroup.alpha = 0;
    }

    public void showMsg(string msg)
    {
        msgText.text = msg;
        msgText.font = GameManager.Instance.myLangPack.lang_Font;
        StopAllCoroutines();
        StartCoroutine(showRoutine());
    }

    IEnumerator showRoutine()
    {
        while (canvasGroup.alpha < 1f)
        {
            yield return null;
            canvasGroup.alpha += Time.unscaledDeltaTime / fadeTime;
        }
        yield return new WaitForSecondsRealtime(stayTime);
        while (canvasGroup.alpha > 0f)
        {
            canvasGroup.alpha -= Time.unscaledDeltaTime / fadeTime;
            yield return null;
        }
        Destroy(gameObject);
    }
}
