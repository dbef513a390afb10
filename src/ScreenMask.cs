using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 场景切换遮罩
/// A full-screen Image made by GameManager under the persistent TopCanvas, used
/// once and then destroyed. ShowBackGround covers the screen, loads a scene and uncovers the new
/// one; StartMask covers the screen, runs a callback behind it and uncovers again. Both fade with
/// unscaled time, so they run while the game is paused.
/// </summary>
public class ScreenMask : MonoBehaviour
{
    [Header("淡入淡出速度（每秒透明度）")]
    public float speed = 2f;

    [Header("加载进度条")]
    public Image loadBar;

    // Smart mode shows the bar only when the load takes longer than this (real seconds).
    const float smartBarDelay = 0.5f;

    Image maskImg;
    bool unpauseOnLoad;

    void Awake()
    {
        maskImg = GetComponent<Image>();
        loadBar.gameObject.SetActive(false);
    }

    #region 切换场景
    /// <summary>
    /// 切换场景
    /// Fades to black, loads the scene by name, and fades out over the new scene. The
    /// pause asked for lasts until the new scene is loaded and ends before its Start runs, so the
    /// scene's own Start may pause again.
    /// </summary>
    public void ShowBackGround(string sceneID, bool pauseGame, LoadMode mode, bool isAddtive)
    {
        if (pauseGame)
        {
            GameManager.Instance.setGamePause(true);
        }
        unpauseOnLoad = pauseGame;
        StartCoroutine(loadScene(sceneID, mode, isAddtive));
    }

    IEnumerator loadScene(string sceneID, LoadMode mode, bool isAddtive)
    {
        maskImg.color = new Color(0, 0, 0, 0);
        yield return fade(1f);

        SceneManager.sceneLoaded += onSceneLoaded;
        AsyncOperation op = SceneManager.LoadSceneAsync(sceneID, isAddtive ? LoadSceneMode.Additive : LoadSceneMode.Single);

        float loadTime = 0;
        while (!op.isDone)
        {
            loadTime += Time.unscaledDeltaTime;
            bool showBar = mode == LoadMode.ShowLoadBar || (mode == LoadMode.Smart && loadTime > smartBarDelay);
            if (showBar)
            {
                loadBar.gameObject.SetActive(true);
                // progress stops at 0.9 until the scene is activated.
                loadBar.fillAmount = Mathf.Clamp01(op.progress / 0.9f);
            }
            yield return null;
        }
        loadBar.gameObject.SetActive(false);

        // One frame for the new scene to start under the mask.
        yield return null;
        yield return fade(0f);
        Destroy(gameObject);
    }

    void onSceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        SceneManager.sceneLoaded -= onSceneLoaded;
        if (unpauseOnLoad)
        {
            GameManager.Instance.setGamePause(false);
        }
    }
    #endregion

    #region 遮罩过场
    /// <summary>
    /// 遮罩过场
    /// Fades to hexColor, runs act behind the mask, holds waitTime real seconds, fades
    /// out, sets the pause to endPause and runs endAct. startPause pauses the game while it runs.
    /// speed may be changed right after this call; it is read on every frame of the fades.
    /// </summary>
    public void StartMask(UnityAction act, UnityAction endAct, float waitTime, string color, bool startPause, bool endPause)
    {
        if (startPause)
        {
            GameManager.Instance.setGamePause(true);
        }
        Color c = GameManager.Instance.setColor_16(color);
        c.a = 0;
        maskImg.color = c;
        StartCoroutine(maskRoutine(act, endAct, waitTime, endPause));
    }

    IEnumerator maskRoutine(UnityAction act, UnityAction endAct, float waitTime, bool endPause)
    {
        yield return fade(1f);

        if (act != null)
        {
            act();
        }
        yield return new WaitForSecondsRealtime(waitTime);

        yield return fade(0f);

        // The pause is settled before endAct, so endAct sees the final state (and may pause again).
        GameManager.Instance.setGamePause(endPause);
        if (endAct != null)
        {
            endAct();
        }
        Destroy(gameObject);
    }
    #endregion

    IEnumerator fade(float target)
    {
        Color c = maskImg.color;
        while (c.a != target)
        {
            yield return null;
            c.a = Mathf.MoveTowards(c.a, target, speed * Time.unscaledDeltaTime);
            maskImg.color = c;
        }
    }
}
