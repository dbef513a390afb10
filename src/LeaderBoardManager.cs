/*
 * Connects the game to one Steam leaderboard: it finds the board by name, uploads scores, and
 * downloads ranked entries into lists that other code can poll. Steam replies come back through
 * CallResult callbacks, which fire only while SteamAPI.RunCallbacks is being called, and a
 * coroutine pumps that once per real-time second until the lookup succeeds. UpdateScore and
 * downloadScore do nothing until the lookup sets inited. downloadScore clears steamIDListed, and
 * the download callback sets it again once the lists are filled. A helper also turns a Steam
 * avatar image handle into a Unity texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class LeaderBoardManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake claims Instance; later ones keep running but do not replace it.
    /// </summary>
    public static LeaderBoardManager Instance = null;
    public bool inited;

    /// <summary>
    /// With KeepBest, Steam replaces the stored score only when the new one is better.
    /// </summary>
    public const ELeaderboardUploadScoreMethod uploadM = ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
    /// <summary>
    /// downloadScore maps listType 0, 1 and 2 to these global, around-user and friends requests.
    /// </summary>
    public const ELeaderboardDataRequest downloadG = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal;
    public const ELeaderboardDataRequest downloadR = ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser;
    public const ELeaderboardDataRequest downloadF = ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;

    public string boardName = "scoreRank";
    SteamLeaderboard_t _rankBoard;
    /// <summary>
    /// OnDownloadResult reads this again to pick the destination list, so it must still hold the
    /// request type when the reply arrives.
    /// </summary>
    public ELeaderboardDataRequest _downType;

    LangPack lang;

    CallResult<LeaderboardFindResult_t> findResult = new CallResult<LeaderboardFindResult_t>();
    CallResult<LeaderboardScoreUploaded_t> uploadResult = new CallResult<LeaderboardScoreUploaded_t>();
    CallResult<LeaderboardScoresDownloaded_t> downloadResult = new CallResult<LeaderboardScoresDownloaded_t>();

    /// <summary>
    /// Holds the running poll so Init can stop it before starting another; the coroutine sets it
    /// back to null when it finishes.
    /// </summary>
    Coroutine checkLB;

    public List<LBoardInfo> userList;
    public List<LBoardInfo> friendsList;

    public bool steamIDListed;



    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        // Without Steam, no lookup starts, so inited stays false and the public upload and
        // download calls return early.
        if (!SteamManager.Initialized)
        {
            return;
        }
        lang = GameManager.Instance.myLangPack;
        Init();

    }
    public void Init()
    {
        SteamAPICall_t handle = SteamUserStats.FindLeaderboard(boardName);
        findResult.Set(handle, OnFindResult);

        if (checkLB != null)
        {
            StopCoroutine(checkLB);
        }
        checkLB = StartCoroutine(CheckLeaderBoard());
    }

    /// <summary>
    /// A failed or empty lookup requests the board again; inited becomes true only once it is found.
    /// </summary>
    void OnFindResult(LeaderboardFindResult_t findBack, bool failure)
    {
        if (failure || findBack.m_bLeaderboardFound == 0)
        {
            findResult.Set(SteamUserStats.FindLeaderboard(boardName), OnFindResult);
            return;
        }
        _rankBoard = findBack.m_hSteamLeaderboard;
        inited = true;
    }

    public void UpdateScore(int score)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }
        if (!inited)
        { return; }
        // A null details array with count 0 uploads only the score.
        SteamAPICall_t handle = SteamUserStats.UploadLeaderboardScore(_rankBoard, uploadM, score, null, 0);
        uploadResult.Set(handle, OnUploadResult);

    }
    void OnUploadResult(LeaderboardScoreUploaded_t uploadBack, bool failure)
    {
        // With KeepBest, a successful upload that did not beat the stored best reports
        // m_bScoreChanged as 0, which leads to the no-change popup.
        if (uploadBack.m_bSuccess == 1 && uploadBack.m_bScoreChanged == 1)
        {
            GameManager.Instance.makePopup(string.Concat(lang.lang_uploadCompleted, "\n<color=yellow>", lang.lang_yourRank, uploadBack.m_nGlobalRankNew, "</color>"), 3, AudioManager.Instance.s_sifi);
        }
        else if (uploadBack.m_bSuccess == 1 && uploadBack.m_bScoreChanged == 0)
        {
            GameManager.Instance.makePopup(lang.lang_noChange, 2, AudioManager.Instance.s_Effect01);
        }
        else
        {
            GameManager.Instance.removePopup();
        }
    }

    public void downloadScore(int startIndex = 0, int endIndex = 10, int listType = 0)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }
        if (!inited)
        { return; }
        // New lists and a cleared flag mark earlier results as stale until OnDownloadResult
        // refills them.
        steamIDListed = false;
        userList = new List<LBoardInfo>();
        friendsList = new List<LBoardInfo>();
        SteamAPICall_t handle;

        switch (listType)
        {
            case 0:
                _downType = downloadG;
                break;
            case 1:
                _downType = downloadR;
                // Only the span's length is kept here, and it is recentred on the user's own
                // entry. With the defaults 0 and 10, inputLength is 11 and halfLength is 5, giving
                // start -4 and end 5. That spans 10, one short, so endIndex becomes 6. A length of
                // 1 gives halfLength 0 and just the user's row.
                int inputLength = endIndex - startIndex + 1;
                int halfLength = (int)(inputLength * 0.5f);
                if (halfLength == 0)
                {
                    startIndex = endIndex = 0;
                }
                else
                {
                    int start = -(halfLength - 1);
                    int end = halfLength;

                    startIndex = start;
                    endIndex = end;
                    // For odd lengths the symmetric span is one entry short, and the extra entry
                    // goes after the user.
                    if (end - start < inputLength - 1)
                    {
                        endIndex++;
                    }
                }
                break;
            case 2:
                _downType = downloadF;
                break;

            default:
                _downType = downloadG;
                break;
        }
        handle = SteamUserStats.DownloadLeaderboardEntries(_rankBoard, _downType, startIndex, endIndex);
        downloadResult.Set(handle, OnDownloadResult);
    }

    void OnDownloadResult(LeaderboardScoresDownloaded_t downloadBack, bool failue)
    {
        // With zero entries the loop is skipped, so the lists stay empty and steamIDListed still
        // becomes true.
        int reSize = downloadBack.m_cEntryCount;
        SteamLeaderboardEntries_t hLearebordEntriesList = downloadBack.m_hSteamLeaderboardEntries;

        for (int i = 0; i < reSize; i++)
        {
            int detailsMaxSize = 3;
            int[] details = new int[detailsMaxSize];
            LeaderboardEntry_t oneEntry;
            SteamUserStats.GetDownloadedLeaderboardEntry(hLearebordEntriesList, i, out oneEntry, details, detailsMaxSize);

            LBoardInfo tempLBI = new LBoardInfo();
            tempLBI.steamID = oneEntry.m_steamIDUser;
            tempLBI.score = oneEntry.m_nScore;
            tempLBI.globalRank = oneEntry.m_nGlobalRank;
            tempLBI.UGC = oneEntry.m_hUGC;
            if (_downType == downloadF)
            {
                friendsList.Add(tempLBI);
            }
            else
            {
                userList.Add(tempLBI);
            }

        }
        steamIDListed = true;
    }

    IEnumerator CheckLeaderBoard()
    {
        while (!inited)
        {
            // WaitForSecondsRealtime keeps this polling even while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(1);
            Steamworks.SteamAPI.RunCallbacks();
        }
        Debug.Log("<color=green>当前排行榜[" + boardName + "]获取成功</color>");
        checkLB = null;
        yield break;


    }

    public Texture2D GetSteamImageTex2D(int avatarID)
    {
        Texture2D avatar = null;
        uint width, height;
        if (SteamUtils.GetImageSize(avatarID, out width, out height))
        {
            // Four bytes per pixel, so a 64x64 avatar needs 16384 bytes.
            byte[] avatarData = new byte[(int)(width * height) * 4];
            if (SteamUtils.GetImageRGBA(avatarID, avatarData, avatarData.Length))
            {
                int lineLength = (int)width * 4;
                byte[] reSortData = new byte[avatarData.Length];
                // Copies rows in reverse order, because Unity's raw texture data starts at the
                // bottom row. For width 2 and height 3, lineLength is 8: destination row 0 takes
                // source bytes 16 to 23, row 8 takes 8 to 15, and row 16 takes 0 to 7.
                for (int i = 0, j = avatarData.Length - lineLength; i < avatarData.Length; i += lineLength, j -= lineLength)
                {
                    for (int k = 0; k < lineLength; k++)
                    {
                        reSortData[i + k] = avatarData[j + k];
                    }
                }

                // Creates the texture without mipmaps, and the final true marks the data as linear
                // rather than sRGB.
                avatar = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
                avatar.LoadRawTextureData(reSortData);
                avatar.Apply();
            }
        }
        // Null when Steam cannot report the image size or its pixels.
        return avatar;

    }

}
