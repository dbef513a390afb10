/*
 * Tests the "scoreRank" leaderboard end to end. Each test seeds scores through the Steamworks
 * classes, boots the game on a fresh data folder and drives the UI through Host. The submit test
 * reaches a submit button either through a game over in Level_2 or through the survival report,
 * presses it, and reads the popup before and one frame after the upload. The board test pages
 * through the global, around-me and friends views and compares each row as plain text.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Steam leaderboard "scoreRank": submitting a score, and the board panel.</summary>
public class LeaderboardTests
{
    static GameManager GM => GameManager.Instance;
    /// <summary>
    /// Gives null while no object named "popup" exists, because the ?. ends the whole chain there.
    /// </summary>
    static string Popup() => GameObject.Find("popup")?.transform.Find("BoardBack/Text").GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// With no stored score, the rival's 1000000 puts the player at rank 2. With a stored best of
    /// 999999, the new score is expected not to beat it.
    /// </summary>
    [Theory]
    [InlineData(false, 0, "Upload complete\n<color=yellow>Your rank: 2</color>")]
    [InlineData(true, 999999, "No new record")]
    public void SubmitUploadsTheScoreAndSaysTheResult(bool gameOver, int best, string said)
    {
        Random.InitState(1);
        Host.Boot(Fresh.Folder());
        SteamUserStats.SetScore("scoreRank", SteamFriends.AddUser("Rival", false), 1000000);
        if (best > 0) SteamUserStats.SetScore("scoreRank", SteamApps.GetAppOwner(), best);

        Button submit;
        if (gameOver)
        {
            Assert.True(Host.Enter("Level_2", gameMode.Normal));
            Host.Get<PlayerControl>().hp = 0;
            Assert.True(Host.Until(() => GM.gameOverPanel.gameObject.activeInHierarchy, 600));
            submit = GM.gameOverPanel.submitBtn;
        }
        else
        {
            GM.GoLevel("Level_Survive");
            Assert.True(Host.WaitScene("Level_Survive"));
            submit = SurvivalTests.BeatenToTheReport().submitBtn;
        }

        // Invokes the event directly, so the stub Button's active and interactable check in Press
        // is skipped.
        submit.onClick.Invoke();
        // Right after the click, before any frame runs, the popup shows the score and
        // "Uploading...", and the button is already hidden.
        Assert.Equal("<color=yellow>" + HeroState.State.score + "</color>\nUploading...", Popup());
        Assert.False(submit.gameObject.activeSelf);
        Host.Frames(1);
        Assert.Equal(said, Popup());
    }

    [Fact]
    public void BoardPanelListsGlobalAroundMeAndFriendsPageByPage()
    {
        Host.Boot(Fresh.Folder());
        // Six users P1 to P6 score 1000 to 6000. The even ones are passed true, and only they show
        // up in the friends view below.
        for (int i = 1; i <= 6; i++) SteamUserStats.SetScore("scoreRank", SteamFriends.AddUser("P" + i, i % 2 == 0), 1000 * i);
        // 3500 falls between P4's 4000 and P3's 3000, so the player is rank 04.
        SteamUserStats.SetScore("scoreRank", SteamApps.GetAppOwner(), 3500);
        var panel = GM.leaderBoardPanel;
        LBitem[] Items() => panel.itemList.GetComponentsInChildren<LBitem>();
        string[] Rows() => Items().Select(r => Plain(r.rankTxt.text) + " " + Plain(r.nameTxt.text) + " " + Plain(r.scoreTxt.text) + (r.flag.activeSelf ? " *" : "")).ToArray();

        Host.Click("UI_Main/Menu_1/Btn_LeaderBoard");
        Host.Frames(2);
        // Four rows per page. Page 2 holds ranks 05 to 07, and Next is disabled there because
        // there are only seven entries.
        Assert.Equal(new[] { "01 P6 6000", "02 P5 5000", "03 P4 4000", "04 SteamPlayer 3500 *" }, Rows());
        Assert.Equal("<color=yellow>SteamPlayer</color>", Items()[3].nameTxt.text);

        Host.Click(panel.nextBtn.gameObject);
        Host.Frames(2);
        Assert.Equal("2", panel.indexTxt.text);
        Assert.Equal(new[] { "05 P3 3000", "06 P2 2000", "07 P1 1000" }, Rows());
        Assert.False(panel.nextBtn.enabled);

        Host.Click(panel.myT.gameObject);
        Host.Frames(2);
        // Around me shows one rank above the player and two below.
        Assert.Equal(new[] { "03 P4 4000", "04 SteamPlayer 3500 *", "05 P3 3000", "06 P2 2000" }, Rows());
        Assert.False(panel.preBtn.gameObject.activeSelf);

        Host.Click(panel.friendT.gameObject);
        Host.Frames(2);
        // Friends keep their global ranks (01, 03, 04, 06) instead of being renumbered, and the
        // player is included.
        Assert.Equal(new[] { "01 P6 6000", "03 P4 4000", "04 SteamPlayer 3500 *", "06 P2 2000" }, Rows());
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Removes each run from &lt; to the next &gt;, so
    /// "&lt;color=yellow&gt;SteamPlayer&lt;/color&gt;" becomes "SteamPlayer".
    /// </summary>
    static string Plain(string rich) => Regex.Replace(rich, "<[^>]+>", "");
}
