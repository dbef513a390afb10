/*
 * Covers small parts one test at a time. These are the credits link, which must record the one URL
 * it opens, and the key names and stage banner of the stage HUD. They also include the elevator
 * stage's rolling background, and the digit layout of NumberArt for each alignment. Last come the
 * dev parts: the FPS counter, TestScript moving toward a target, and Line2DCross segment
 * intersection.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Tips and alerts, key tips, numbers, the stage banner, the link and the dev parts.</summary>
public class SmallPartsTests
{
    [Fact]
    public void CreditsLinkOpensTheCompanyPage()
    {
        Host.Boot(Fresh.Folder());
        Host.Click("Menu_1/Btn_Credits");
        Host.Click(GameManager.Instance.creditsPanel.transform.Find("winPanel/Link").gameObject);
        // One click records exactly one URL, the GameManager's brarotoURL.
        Assert.Equal(new[] { GameManager.Instance.brarotoURL }, Application.OpenedURLs);
    }

    [Fact]
    public void StageHudShowsTheSchemeKeysAndTheBannerThatFadesAway()
    {
        Host.Boot(Fresh.Folder());
        Host.Enter("Level_2", gameMode.Normal);
        Host.Frames(2);
        // The default scheme names Space for berserk and P for pause.
        Assert.Equal("Space", Host.Find("HEROUI/BerserkKey/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("P", Host.Find("HEROUI/PauseKey/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        var banner = Host.Get<StageStart>();
        // Level_2 uses index 1 of StageName, while the banner's first digit shows sprite 2.
        Assert.Equal(GameManager.StageName[1], banner.text.text);
        Assert.Equal("Sprite_2", banner.number.transform.Find("n_0").GetComponent<Image>().sprite.name);
        Host.Seconds(6);
        // After six seconds the banner object is gone.
        Assert.Null(Host.Get<StageStart>());
    }

    [Fact]
    public void ElevatorStageRollsItsBackgroundOnceTheLiftStarts()
    {
        Host.Boot(Fresh.Folder());
        Host.Enter("Level_13", gameMode.Normal);
        var roll = Host.Get<BackGroundRoll>();
        var layer = roll.backGroundBox[0];
        float start = layer.BG_01.position.x;
        Host.Seconds(3);
        // Within three seconds of entering, the first layer's speed has risen above 5 and its
        // first image has moved more than one unit to the left.
        Assert.True(layer.moveSpeed > 5, "speed " + layer.moveSpeed);
        Assert.True(layer.BG_01.position.x < start - 1, start + " -> " + layer.BG_01.position.x);
    }

    /// <summary>
    /// Digits sit about 100.06 apart, with n_2 at 200.12. RIGHT shifts the whole number left by
    /// 200.18, CENTER by half of that, and LEFT not at all.
    /// </summary>
    [Theory]
    [InlineData(alignType.LEFT, 0f)]
    [InlineData(alignType.CENTER, -100.09f)]
    [InlineData(alignType.RIGHT, -200.18f)]
    public void NumberArtLaysDigitsOutFromItsAlignment(alignType align, float shift)
    {
        Host.Boot(Fresh.Folder());
        NumberArt art = null;
        Engine.Build(() =>
        {
            art = (NumberArt)Engine.Blank("Combo", GameManager.Instance.topCanvas, typeof(NumberArt)).GetComponent<NumberArt>();
            art.number = 123; art.align = align;
        });
        // The number 123 gives digit sprites 1, 2 and 3, in that order.
        Assert.Equal(new[] { "Sprite_1", "Sprite_2", "Sprite_3" }, Enumerable.Range(0, 3).Select(i => art.transform.Find("n_" + i).GetComponent<Image>().sprite.name));
        Assert.Equal(200.12f, art.transform.Find("n_2").localPosition.x, 2);
        Assert.Equal(shift, art.transform.localPosition.x, 2);
    }

    [Fact]
    public void DevPartsCountFramesMoveAndCross()
    {
        Host.Boot(Fresh.Folder());
        Host.Seconds(1);
        // Expects the counter to read exactly 30.00 after one second of host frames.
        Assert.Equal("FPS:30.00", Host.Find("FPS").GetComponent<TMPro.TextMeshProUGUI>().text);

        Transform mover = null;
        Engine.Build(() =>
        {
            var target = Engine.Blank("Target").transform;
            target.position = new Vector3(3, 4);
            mover = Engine.Blank("Mover", typeof(TestScript)).transform;
            mover.GetComponent<TestScript>().target = target;
        });
        Host.Seconds(0.1f);
        // Within 0.1 seconds TestScript has brought the mover onto the target at (3, 4), to whole
        // units.
        Assert.Equal(3, mover.position.x, 0);
        Assert.Equal(4, mover.position.y, 0);

        // The segment along the x axis from 0 to 2 and the vertical one at x 1 from -1 to 1 meet
        // at (1, 0).
        Assert.True(Line2DCross.CalculateCross(new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, -1), new Vector2(1, 1), out var cross));
        Assert.Equal(new Vector2(1, 0), cross);
        // Two parallel horizontal segments report no crossing.
        Assert.False(Line2DCross.CalculateCross(new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 1), new Vector2(2, 1), out _));
    }
}
