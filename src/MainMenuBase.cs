using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 主菜单基类
/// Base of the title menus (UI_Main/Menu_1, UI_Main/Menu_2). While enabled, every
/// child Button is listed in buttonList, in child order, and its click goes to DoClick, where the
/// subclasses switch on the button's name.
/// </summary>
public class MainMenuBase : MonoBehaviour
{
    protected Button[] buttonList;
    UnityAction[] clickActs;
    Coroutine menuRoutine;

    // 显示用的临时文字 (the profile name that PlayerDataPanel hands to Menu_2)
    [HideInInspector] public string tmpTxt;

    protected virtual void OnEnable()
    {
        buttonList = GetComponentsInChildren<Button>();
        clickActs = new UnityAction[buttonList.Length];
        for (int i = 0; i < buttonList.Length; i++)
        {
            Button btn = buttonList[i];
            clickActs[i] = () => { DoClick(btn); };
            btn.onClick.AddListener(clickActs[i]);
        }
    }

    protected virtual void OnDisable()
    {
        for (int i = 0; i < buttonList.Length; i++)
        {
            buttonList[i].onClick.RemoveListener(clickActs[i]);
        }
    }

    /// <summary>
    /// Shared part of a menu click: a hover tip (the locked survival button shows one) goes away
    /// once a button is clicked.
    /// </summary>
    protected virtual void DoClick(Button _thisBtn)
    {
        GameManager.Instance.removeTips();
    }

    /// <summary>
    /// 显示菜单
    /// Activates the menu first (its OnEnable reads tmpTxt), then fades it in after
    /// delay seconds of real time (the title may be paused by the panel that called it); the
    /// buttons take clicks once it is in. type names the entry animation: the menus have one, the
    /// fade, which the callers ask for as 1.
    /// </summary>
    public void displayMenu(int type, float delay = 0f)
    {
        gameObject.SetActive(true);

        CanvasGroup group = GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = gameObject.AddComponent<CanvasGroup>();
        }
        if (menuRoutine != null)
        {
            StopCoroutine(menuRoutine);
        }
        menuRoutine = StartCoroutine(menuIn(group, delay));
    }

    IEnumerator menuIn(CanvasGroup group, float delay)
    {
        group.alpha = 0;
        group.interactable = false;
        if (delay > 0)
        {
            yield return new WaitForSecondsRealtime(delay);
        }
        // About a quarter of a second.
        while (group.alpha < 1)
        {
            group.alpha += Time.unscaledDeltaTime * 4f;
            yield return null;
        }
        group.alpha = 1;
        group.interactable = true;
        menuRoutine = null;
    }
}
