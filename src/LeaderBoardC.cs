/*
 * A paged leaderboard panel: three toggles pick list type 0, 1 or 2, the page buttons move a
 * zero-based page index, and each change goes through getUserList. getUserList turns the page into
 * a one-based rank range and starts checkUserList. That coroutine shows a loading popup, waits on
 * LeaderBoardManager, requests the range, rebuilds the LBItem rows under itemList and updates the
 * paging controls. checkListCo tracks the one fetch allowed at a time. Texts and fonts are
 * reapplied on enable and on every GameManager.LANGSWITCH event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardC : PanelBase
{
    /// <summary>
    /// Rows per page; with 4, page 0 covers ranks 1–4 and page 1 covers ranks 5–8.
    /// </summary>
    public int maxIndex = 4;
    public Transform itemList;

    public Button preBtn;

    public Button nextBtn;

    public TextMeshProUGUI indexTxt;
    public TextMeshProUGUI globalRankTxt;
    public TextMeshProUGUI myRankTxt;
    public TextMeshProUGUI friendRankTxt;
    public TextMeshProUGUI tips;
    public TextMeshProUGUI Ranktxt;
    public TextMeshProUGUI Nametxt;
    public TextMeshProUGUI Scoretxt;

    public Toggle globalT;

    public Toggle myT;

    public Toggle friendT;

    public ToggleGroup toggleGroup;

    private int listType = 0;
    /// <summary>
    /// Zero-based page number, reset to 0 by every toggle change.
    /// </summary>
    private int index = 0;

    private Coroutine checkListCo = null;

    LangPack lang;

    protected override void OnEnable()
    {
        base.OnEnable();
        GameManager.LANGSWITCH += langChange;
        // Must run before getUserList, because the coroutine reads lang.lang_loading before its
        // first yield.
        langChange();
        getUserList(listType);
    }

    protected override void Start()
    {
        base.Start();


        preBtn.onClick.AddListener(prePage);

        nextBtn.onClick.AddListener(nextPage);

        // These handlers fire on both on and off changes, and they set index and listType either
        // way, but only fetch when the toggle turns on.
        globalT.onValueChanged.AddListener(isOn => {
            index = 0;
            listType = 0;
            if (isOn)
            {
                getUserList(listType);
            }
        });

        myT.onValueChanged.AddListener(isOn => {
            index = 0;
            listType = 1;
            if (isOn)
            {
                getUserList(listType);
            }
        });

        friendT.onValueChanged.AddListener(isOn => {
            index = 0;
            listType = 2;
            if (isOn)
            {
                getUserList(listType);
            }
        });

    }
    void pSE()
    {
        AudioManager.Instance.PlaySE2(AudioManager.Instance.s_MouseClick_01);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GameManager.LANGSWITCH -= langChange;
        // Dropping the handle keeps the next getUserList from stopping a coroutine that is no
        // longer tracked.
        this.checkListCo = null;
    }


    void prePage()
    {
        if(index <= 0)
        {
            return;
        }
        index--;
        getUserList(listType);
    }
    /// <summary>
    /// No upper bound here; the next button is disabled by checkUserList once a page returns fewer
    /// than maxIndex rows.
    /// </summary>
    void nextPage()
    {
        index++;
        getUserList(listType);
    }

    void getUserList(int listType = 0)
    {
        // Page number is shown one-based.
        indexTxt.text = (index + 1).ToString();

        if (checkListCo != null)
        {
            StopCoroutine(checkListCo);
        }

        // Example: index 2 with maxIndex 4 gives ranks 9 to 12.
        int _start = index * maxIndex + 1;
        int _end = (index + 1) * maxIndex;


        checkListCo = StartCoroutine(checkUserList(_start, _end, listType));
    }
    IEnumerator checkUserList(int startIndex = 0, int endIndex = 10, int listType = 0)
    {
        GameManager.Instance.makePopup(lang.lang_loading, 20f);
        while (!LeaderBoardManager.Instance.inited)
        {
            yield return null;
        }


        LeaderBoardManager.Instance.downloadScore(startIndex, endIndex, listType);

        while (!LeaderBoardManager.Instance.steamIDListed)
        {
            yield return null;
        }
        GameManager.Instance.removePopup();

        List<LBoardInfo> userList;
        // For friend requests the manager's full friendsList is sliced here. Example: 10 friends
        // and range 9–12 give start 8, size 4, trimmed by 2 to 2, so GetRange(8, 2) yields ranks
        // 9–10. A range starting at 13 yields an empty list.
        if (LeaderBoardManager.Instance._downType == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
        {
            userList = LeaderBoardManager.Instance.friendsList;
            int start = startIndex - 1;
            int size = endIndex -start;
            if(startIndex > userList.Count)
            {
                userList = new List<LBoardInfo>();
            }
            else
            {
                if(endIndex > userList.Count)
                {
                    size = size - (endIndex - userList.Count);
                }
                userList = userList.GetRange(start, size);
            }

        }
        else
        {
            userList = LeaderBoardManager.Instance.userList;
        }

        if (userList.Count <= 0)
        {
            tips.gameObject.SetActive(true);
        }
        else
        {
            tips.gameObject.SetActive(false);
        }
        // List type 1 has no paging, so its controls are hidden.
        if (listType == 1)
        {
            preBtn.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
            indexTxt.gameObject.SetActive(false);
        }
        else
        {
            preBtn.gameObject.SetActive(true);
            nextBtn.gameObject.SetActive(true);
            indexTxt.gameObject.SetActive(true);
        }

        if (index <= 0)
        {
            setPageBtn(preBtn, false);
        }
        else
        {
            setPageBtn(preBtn, true);
        }

        // A short page is treated as the last one. A full page keeps next enabled, so the
        // following page may come back empty and show tips.
        if (userList.Count < maxIndex)
        { 
            setPageBtn(nextBtn, false);
        }
        else
        {
            setPageBtn(nextBtn, true);
        }

        // Old rows are destroyed before the new ones are created, and the LBItem prefab is loaded
        // from Resources once per row.
        removeList();
        for (int i = 0; i < userList.Count; i++)
        {
            var obj = Instantiate(Resources.Load<LBitem>("LBItem"), itemList);
            obj.userInfo = userList[i];
        }

        // Null marks that no fetch is pending.
        checkListCo = null;
    }
    /// <summary>
    /// Requires a CanvasGroup and a ButtonBase on the button. Inactive buttons drop to half alpha
    /// and have both components disabled.
    /// </summary>
    void setPageBtn(Button btnObj,bool isActive)
    {
        CanvasGroup cg = btnObj.GetComponent<CanvasGroup>();
        ButtonBase bb = btnObj.GetComponent<ButtonBase>();
        cg.alpha = isActive ? 1f : 0.5f;
        btnObj.enabled = bb.enabled = isActive;
    }
    public void removeList()
    {
        LBitem[] items = itemList.GetComponentsInChildren<LBitem>();
        for (int i = 0; i < items.Length; i++)
        {
            Destroy(items[i].gameObject);
        }
    }
    void langChange()
    {
        lang = GameManager.Instance.myLangPack;
        // Under winPanel, only the child named Title is matched by name here; the other labels are
        // set through the serialized fields below.
        TextMeshProUGUI[] texts = transform.Find("winPanel").GetComponentsInChildren<TextMeshProUGUI>();
        for (int i = 0; i < texts.Length; i++)
        {
            switch (texts[i].name)
            {
                case "Title":
                    texts[i].text = lang.hiscore_title;
                    texts[i].font = lang.lang_Font;
                    break;
            }

        }

        globalRankTxt.text = lang.lang_globalRank;
        globalRankTxt.font = lang.lang_Font;

        myRankTxt.text = lang.lang_aroundRank;
        myRankTxt.font = lang.lang_Font;

        friendRankTxt.text = lang.lang_friendRank;
        friendRankTxt.font = lang.lang_Font;

        tips.text = lang.lang_noData;
        tips.font = lang.lang_Font;

        Ranktxt.text = lang.lang_rankid;
        Ranktxt.font = lang.lang_Font;
        Nametxt.text = lang.lang_nickName;
        Nametxt.font = lang.lang_Font;
        Scoretxt.text = lang.lang_score;
        Scoretxt.font = lang.lang_Font;
        // backBtn comes from PanelBase. The sprite is language specific, and SetNativeSize resizes
        // the image to fit it.
        var img = backBtn.GetComponent<Image>();
        img.sprite = lang.backS;
        img.SetNativeSize();
    }
}
