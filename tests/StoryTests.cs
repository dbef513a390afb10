using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 6, 7, 11 (cutscenes) and 24: the tutorial, the stories, the boss entrances, the last cutscene and the ending.</summary>
public class StoryTests
{
    static void Enter(string scene, gameMode mode = gameMode.Easy)
    {
        Host.Boot(Fresh.Folder());
        GameManager.Instance.selectGameMode = mode;
        GameManager.Instance.GoLevel(scene);
        Assert.True(Host.WaitScene(scene));
    }

    static string Tip => Host.Find("AnyCanvas").GetComponentInChildren<Tutorial>().Txt.text;

    /// <summary>The hero walks up to the enemy and punches until it is gone.</summary>
    static void Beat(PlayerControl hero, CharacterBase enemy)
    {
        for (int i = 0; enemy != null && i < 600; i++)
        {
            float dx = enemy.transform.position.x - hero.transform.position.x;
            if (Mathf.Abs(dx) > 1.3f) { var k = dx > 0 ? Host.Keys.Right : Host.Keys.Left; Host.Hold(k); Host.Frames(1); Host.Release(k); }
            else { Host.Tap(Host.Keys.LightAtk); Host.Frames(3); }
        }
        Assert.True(enemy == null);
    }

    /// <summary>Holds the berserk key until the skip gauge fills (200 GUI calls).</summary>
    static void HoldSkip(System.Func<bool> done)
    {
        Host.Hold(Host.Keys.Berserk);
        Assert.True(Host.Until(done, 260));
        Host.Release(Host.Keys.Berserk);
    }

    [Fact]
    public void TutorialTeachesWithTheCurrentKeysThenLeadsToTheFirstStory()
    {
        Enter("Level_1");
        var intro = Host.Get<StoryCanvas>().gameObject;
        Assert.True(GameManager.Instance.isGamePause);
        // Letting go of the berserk key early empties the gauge: the intro stays.
        Host.Hold(Host.Keys.Berserk); Host.Frames(150); Host.Release(Host.Keys.Berserk); Host.Frames(80);
        Assert.True(intro.activeSelf);
        HoldSkip(() => !intro.activeSelf);
        Host.Frames(2);
        Assert.False(GameManager.Instance.isGamePause);
        Assert.Equal("<color=#ffcc00>W</color>: Jump          <color=#ffcc00>A</color>: Move Left\n<color=#ffcc00>S</color>: Crouch          <color=#ffcc00>D</color>: Move Right", Tip);

        var hero = Host.Get<PlayerControl>();
        var level = Host.Get<Level01_BRAROTO>();
        Host.Hold(Host.Keys.Right);
        Host.Until(() => Host.Get<E_Worker>().transform.position.x - hero.transform.position.x < 5);
        Host.Release(Host.Keys.Right);
        Host.Frames(1);
        Assert.StartsWith("<color=#ffcc00>J</color>: Light Attack", Tip);
        Beat(hero, Host.Get<E_Worker>());
        Host.Frames(1);
        Assert.Contains("Dodge", Tip);
        Beat(hero, Host.Get<E_Worker>());
        Host.Frames(1);
        Assert.Contains("Berserk", Tip);
        Beat(hero, Host.Get<E_Worker>());
        Host.Frames(1);
        // The demo: the hero is held while the worker attacks, and blocks it perfectly.
        Assert.True(GameManager.Instance.isControlLock);
        Assert.Contains("<color=#ffcc00>[ I ]</color>", Tip);
        Assert.True(Host.Until(() => !GameManager.Instance.isControlLock, 600));
        Assert.Equal(1, level._PDefenceTime);
        Beat(hero, Host.Get<E_Worker>());
        Host.Frames(1);
        Assert.Contains("Upgrade", Tip);
        Host.Seconds(3.2f);
        Assert.Equal("<size=30>The enemy is just to the right. Go and take your revenge!</size>", Tip);
        Host.Hold(Host.Keys.Right);
        Assert.True(Host.WaitScene("Story_1"));
        Host.Release(Host.Keys.Right);
        Assert.True(HeroState.State.lastScore > 0);
        Assert.Empty(Engine.Errors);
    }
}
