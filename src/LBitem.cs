/*
 * Fills one leaderboard row from an LBoardInfo: rank, persona name and score are written as
 * colored rich text, highlighted in yellow with the flag shown when the entry's Steam ID matches
 * the app owner. The avatar is fetched by handle, and while the handle is -1 or 1 a coroutine
 * keeps polling until a usable one arrives, then shows its texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Steamworks;


public class LBitem : MonoBehaviour
{
    public LBoardInfo userInfo;
    public Text rankTxt, nameTxt, scoreTxt;
    public RawImage avatarImg;
    public GameObject flag;

    private int avatarID = -1;
    CSteamID myID;

    /// <summary>
    /// Disabling the row destroys its whole GameObject, so a row never survives being hidden.
    /// </summary>
    private void OnDisable() {
        Destroy(this.gameObject);
    }
    void Start()
    {
        if (!SteamManager.Initialized)
        {
            return;
        }
        myID = SteamApps.GetAppOwner();
        string colorStr = "white";
        if (myID == userInfo.steamID)
        {
            flag.SetActive(true);
            colorStr = "yellow";
        }
        else
        {
            flag.SetActive(false);
        }
        // The avatar stays invisible until a texture is assigned.
        avatarImg.color = Color.clear;
        // The d2 format pads the rank to two digits, e.g. rank 7 shows as 07.
        rankTxt.text = string.Format("<color=" + colorStr + ">{0:d2}</color>", userInfo.globalRank);
        nameTxt.text = string.Format("<color="+colorStr+">{0}</color>",SteamFriends.GetFriendPersonaName(userInfo.steamID));
        scoreTxt.text = string.Format("<color="+colorStr+">{0}</color>",userInfo.score);
        //设置头像
        avatarID = SteamFriends.GetMediumFriendAvatar(userInfo.steamID);
        if (avatarID == -1 || avatarID == 1)
        {
            SteamFriends.RequestUserInformation(userInfo.steamID, false);
            StartCoroutine(checkAvatar());
        }
        else
        {
            avatarImg.texture = LeaderBoardManager.Instance.GetSteamImageTex2D(avatarID);
            avatarImg.color = Color.white;
        }
    }
    IEnumerator checkAvatar()
    {
        // Polls every half second of unscaled time, so it keeps running even with timeScale at
        // zero; unlike Start, it asks for the large avatar.
        while (avatarID == -1 || avatarID == 1)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            avatarID = SteamFriends.GetLargeFriendAvatar(userInfo.steamID);
            yield return null;
        }
        avatarImg.texture = LeaderBoardManager.Instance.GetSteamImageTex2D(avatarID);
        avatarImg.color = Color.white;
    }
}
