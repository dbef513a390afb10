/*
 * Plays the tutorial, the stories, the boss cutscenes, the last words and the ending through
 * simulated keys and clicks, then checks texts, scenes, control locks and music. Enter boots a
 * fresh folder, seeds the random sequence, sets the mode and loads the scene. Beat, Bubble and
 * HoldSkip stand in for fighting, waiting on dialogue and holding the skip key. ToCutscene clears
 * the waves before a boss until its cutscene cover shows. Skip and the story test read the
 * private-looking "skip" and "storyCover" members through reflection on the concrete level type.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The tutorial, the stories, the boss entrances, the last cutscene and the ending.</summary>
public class StoryTests
{
    static void Enter(string scene, gameMode mode = gameMode.Easy)
    {
        Host.Boot(Fresh.Folder());
        // Seeded after boot, so the loaded scene draws the same random sequence on every run.
        Random.InitState(1);
        // The mode is set before GoLevel, so the scene loads with it.
        GameManager.Instance.selectGameMode = mode;
        GameManager.Instance.GoLevel(scene);
        Assert.True(Host.WaitScene(scene));
    }

    static string Tip => Host.Find("AnyCanvas").GetComponentInChildren<Tutorial>().Txt.text;

    /// <summary>The hero walks up to the enemy, turns to it, and punches until it is gone.</summary>
    static void Beat(PlayerControl hero, CharacterBase enemy)
    {
        // Runs at most 600 rounds. The loop stops early once Unity's null check sees the enemy
        // destroyed.
        for (int i = 0; enemy != null && i < 600; i++)
        {
            float dx = enemy.transform.position.x - hero.transform.position.x;
            // Walks one frame toward the enemy while it is more than 1.3 units away or behind the
            // hero (dx and facing of opposite sign). Otherwise taps light attack and waits 3
            // frames.
            if (Mathf.Abs(dx) > 1.3f || dx * hero.facing < 0) { var k = dx > 0 ? Host.Keys.Right : Host.Keys.Left; Host.Hold(k); Host.Frames(1); Host.Release(k); }
            else { Host.Tap(Host.Keys.LightAtk); Host.Frames(3); }
        }
        // Unity's overloaded == treats a destroyed object as null, so this asserts the enemy was
        // removed.
        Assert.True(enemy == null);
    }

    /// <summary>Holds the berserk key until the skip gauge fills (200 GUI calls).</summary>
    static void HoldSkip(System.Func<bool> done)
    {
        Host.Hold(Host.Keys.Berserk);
        // A limit of 260 leaves room above the 200 calls the gauge needs.
        Assert.True(Host.Until(done, 260));
        Host.Release(Host.Keys.Berserk);
    }

    [Fact]
    public void TutorialTeachesWithTheCurrentKeysThenLeadsToTheFirstStory()
    {
        Enter("Level_1");
        var intro = Host.Get<StoryCanvas>().gameObject;
        // The game stays paused while the intro is up.
        Assert.True(GameManager.Instance.isGamePause);
        // Letting go of the berserk key early empties the gauge: the intro stays.
        Host.Hold(Host.Keys.Berserk); Host.Frames(150); Host.Release(Host.Keys.Berserk); Host.Frames(80);
        Assert.True(intro.activeSelf);
        HoldSkip(() => !intro.activeSelf);
        Host.Frames(2);
        Assert.False(GameManager.Instance.isGamePause);
        // The first tip names the default keys W, A, S and D.
        Assert.Equal("<color=#ffcc00>W</color>: Jump          <color=#ffcc00>A</color>: Move Left\n<color=#ffcc00>S</color>: Crouch          <color=#ffcc00>D</color>: Move Right", Tip);

        var hero = Host.Get<PlayerControl>();
        var level = Host.Get<Level01_BRAROTO>();
        Host.Hold(Host.Keys.Right);
        // Walks right until the first worker is less than 5 units ahead.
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
        // The demo's perfect block is counted once by the level.
        Assert.Equal(1, level._PDefenceTime);
        Beat(hero, Host.Get<E_Worker>());
        Host.Frames(1);
        Assert.Contains("Upgrade", Tip);
        Host.Seconds(3.2f);
        // The final hint appears 3.2 seconds after the upgrade tip. Walking right then leads to
        // Story_1, with a score recorded.
        Assert.Equal("<size=30>The enemy is just to the right. Go and take your revenge!</size>", Tip);
        Host.Hold(Host.Keys.Right);
        Assert.True(Host.WaitScene("Story_1"));
        Host.Release(Host.Keys.Right);
        Assert.True(HeroState.State.lastScore > 0);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>Waits for the next bubble to finish typing.</summary>
    static Dialoge Bubble()
    {
        // Waits up to 900 steps for a bubble that exists and allows skipping.
        Assert.True(Host.Until(() => Host.Get<Dialoge>() is Dialoge d && d.canSkip, 900));
        return Host.Get<Dialoge>();
    }

    [Fact]
    public void TheFirstStoriesPlayOnClicksAndKeysAndTheSecondSkipsToStageOne()
    {
        Enter("Story_1");
        var d = Bubble();
        Assert.Equal("<color=#ffcc00>Blood Fox: </color>\nSo that explosion didn't kill you. I'm surprised! You really are the perfect test subject. What a pity to kill you just like this......", d.msgText.text);
        Assert.True(d.transform.Find("Face/bloodFox").gameObject.activeSelf);
        // A mouse click moves on once the bubble has finished typing, and so does a light attack
        // below.
        Host.ClickMouse();
        d = Bubble();
        Assert.Contains("Are you sure you won't join me", d.msgText.text);
        Host.Tap(Host.Keys.LightAtk);
        // A click while the next line is still typing does not pass it by.
        Assert.True(Host.Until(() => Host.Get<Dialoge>() is Dialoge x && x.msgText.text.Contains("Will: ")));
        Host.ClickMouse();
        Assert.Contains("Will: ", Host.Get<Dialoge>().msgText.text);
        Bubble(); Host.ClickMouse();
        Bubble(); Host.ClickMouse();
        // Story_1 ends on an aside and moves to Story_2 on its own.
        Assert.True(Host.Until(() => Host.Get<Aside>() is Aside a && a.msgText.text == "Two years earlier......", 300));
        Assert.True(Host.WaitScene("Story_2"));

        Assert.Contains("Dr. Alex, we've chased you", Bubble().msgText.text);
        // Holding berserk skips the rest of Story_2 straight into the first stage, with controls
        // free.
        HoldSkip(() => Host.Scene == "Level_1_1");
        Assert.True(Host.WaitScene("Level_1_1"));
        Assert.False(GameManager.Instance.isControlLock);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("Level_5", "Mad Doctor: ", "Level_5_1", false)]
    [InlineData("Level_11", "Cheryl: ", "Level_11_1", true)]
    public void TheLaterStoriesSkipToTheirStage(string scene, string speaker, string next, bool hold)
    {
        Enter(scene);
        Assert.Contains(speaker, Bubble().msgText.text);
        // Type.GetField with only a name finds public instance fields, so this reads the concrete
        // story's public "skip" field.
        var skip = Host.Get<StoryBase>().GetType().GetField("skip").GetValue(Host.Get<StoryBase>()) as ButtonBase;
        // Level_5 is skipped by clicking its button, and Level_11 by holding berserk.
        if (hold) HoldSkip(() => Host.Scene == next);
        else Host.Click(skip.gameObject);
        Assert.True(Host.WaitScene(next));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>The waves before the boss: the hero walks on, each wave falls as it comes, until the cutscene's cover shows.</summary>
    static (LevelBase level, GameObject cover) ToCutscene(string scene)
    {
        Enter(scene);
        var level = Host.Get<LevelBase>();
        var cover = (GameObject)level.GetType().GetField("storyCover").GetValue(level);
        Host.Hold(Host.Keys.Right);
        Assert.True(Host.Until(() =>
        {
            // Each step sets hp to 0 on every enemy the engine reports as started, so the waves
            // fall as they arrive while the hero keeps walking.
            foreach (var e in GameManager.EnemyBox.Where(e => Engine.HasStarted(e))) e.hp = 0;
            return cover.activeSelf;
        }, 900));
        Host.Release(Host.Keys.Right);
        return (level, cover);
    }

    static GameObject Skip(LevelBase level) => ((ButtonBase)level.GetType().GetField("skip").GetValue(level)).gameObject;

    [Theory]
    [InlineData("Level_4", typeof(E_FatBob), "Fat Bob: ", "bgm_normalBoss")]
    [InlineData("Level_8", typeof(E_Cyborg), "Cyborg: ", "bgm_normalBoss")]
    [InlineData("Level_10", typeof(BOSS_SteelFortress), "Will: ", "bgm_normalBoss")]
    [InlineData("Level_14", typeof(E_BossBloodFox), "Blood Fox: ", "bgm_finallyBoss")]
    public void TheBossEntersInACutsceneThatSkipsToTheFightWithItsHpBar(string scene, System.Type boss, string speaker, string bgm)
    {
        var (level, cover) = ToCutscene(scene);
        Assert.True(GameManager.Instance.isControlLock);
        var first = Bubble();
        Assert.Contains(speaker, first.msgText.text);
        Host.Tap(Host.Keys.LightAtk);
        // The first bubble must be destroyed, which Unity's == reports as null, and the next one
        // must be up.
        Assert.True(Host.Until(() => first == null && Host.Get<Dialoge>() != null));

        Host.Click(Skip(level));
        Assert.True(Host.Until(() => Host.Find("BossHpbar") != null, 60));
        Host.Frames(2);
        var fighter = UnityEngine.Object.FindObjectsOfType<CharacterBase>().Single(c => c.GetType() == boss);
        // The boss found by exact type must own the one BossHpbar in the scene, and its AI must be
        // running.
        Assert.Same(Host.Find("BossHpbar"), fighter.hpbarObj);
        Assert.False(fighter.noAI);
        Assert.False(cover.activeSelf);
        Assert.False(GameManager.Instance.isControlLock);
        Assert.Null(Host.Get<Dialoge>());
        // The final boss gets its own track; the others share bgm_normalBoss.
        Assert.Equal(bgm, Host.LastBGM);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFortressCutsceneSkippedWhileTheHeroIsSparedLeavesHimOpenToHits()
    {
        var (level, _) = ToCutscene("Level_10");
        var hurtBox = Host.Get<PlayerControl>().hurtBox.gameObject;
        // Advances bubbles until the hero's hurt box moves to the OutPlace layer, then skips while
        // it is there.
        while (hurtBox.layer != LayerMask.NameToLayer("OutPlace")) { Bubble(); Host.Tap(Host.Keys.LightAtk); }
        Host.Click(Skip(level));
        Assert.True(Host.Until(() => Host.Find("BossHpbar") != null, 60));
        // After the skip, the hurt box is back on the HurtBox layer.
        Assert.Equal(LayerMask.NameToLayer("HurtBox"), hurtBox.layer);
    }

    [Fact]
    public void ACutsceneSkippedDuringItsOpeningFadeDoesNotStartAgain()
    {
        var (level, _) = ToCutscene("Level_4");
        // The opening mask is still fading out when the skip comes; its end callback fires after it.
        Host.Seconds(0.6f);
        Host.Click(Skip(level));
        Host.Seconds(3);
        // Exactly one Fat Bob exists, its AI is on, and no dialogue is up, so the late callback
        // did not restart the cutscene.
        Assert.False(Assert.Single(GameManager.EnemyBox.OfType<E_FatBob>()).noAI);
        Assert.Null(Host.Get<Dialoge>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLastWordsSkipToTheEndingWhichRaisesTheDifficultyAndReturnsToTheTitle()
    {
        Enter("Level_15", gameMode.Normal);
        Assert.True(GameManager.Instance.isControlLock);
        Assert.Contains("Blood Fox: </color>\nWho'd have thought I'd lose to a brat like you", Bubble().msgText.text);
        Host.Click(Host.Get<Level15_BRAROTO>().skip.gameObject);
        Assert.True(Host.WaitScene("Ending"));
        Assert.Equal("bgm_end", Host.LastBGM);
        var ending = Host.Get<Ending>();
        // Letting go of the berserk key early empties the gauge: the ending goes on.
        Host.Hold(Host.Keys.Berserk); Host.Frames(100); Host.Release(Host.Keys.Berserk); Host.Frames(2);
        // After the early release, the skip gauge's fill is back to 0.
        Assert.Equal(0, ending.skip.keepBtn.fillAmount);
        Assert.True(Host.Until(() => ending.thanks.alpha >= 1, 900));
        // Once the thanks text is fully shown, the slide image has moved past the left half of the
        // screen.
        Assert.True(ending.slideImg.localPosition.x < -Screen.width * 0.5f);
        Assert.False(ending.skip.gameObject.activeSelf);
        Assert.Equal(GameManager.Instance.myLangPack.lang_thanks, ending.thanksTxt.text);
        Assert.True(Host.WaitScene("Main", 200));
        // Finishing on Normal leaves the selected mode at Hard.
        Assert.Equal(gameMode.Hard, GameManager.Instance.selectGameMode);
        Assert.Empty(Engine.Errors);
    }
}
