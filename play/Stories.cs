using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene list's tutorial, stories, mid-stage cutscenes, last cutscene and ending: the objects
/// their scripts find by name or tag, and the scene references they hold.
/// </summary>
public static partial class Host
{
    static partial void SetupStories()
    {
        Engine.Scenes["Level_1"] = BuildTutorial;
        Engine.Scenes["Story_1"] = BuildStory1;
        Engine.Scenes["Story_2"] = BuildStory2;
        Engine.Scenes["Level_5"] = BuildStory3;
        Engine.Scenes["Level_11"] = BuildStory4;
        // The stages with a boss entrance: the story boss is made by the cutscene (None in the scene).
        Engine.Scenes["Level_4"] = () => BossStage<Level04_BRAROTO>(4).camFllow.position = new Vector3(14, 0);
        Engine.Scenes["Level_8"] = () => { BossStage<Level08_BRAROTO>(8).camFllow.position = new Vector3(66, 0); Engine.Blank("Front"); };
        Engine.Scenes["Level_10"] = () =>
        {
            var drCrazy = Model("DrCrazy", 40, null);
            drCrazy.gameObject.SetActive(false);
            BossStage<Level10_BRAROTO>(10).drCrazy = drCrazy;
        };
        Engine.Scenes["Level_14"] = () => { BossStage<Level14_BRAROTO>(14); Engine.Blank("Mid"); };
        Engine.Scenes["Level_15"] = BuildLastStory;
        Engine.Scenes["Ending"] = BuildEnding;
        foreach (var (cls, field) in new[] { (typeof(Level04_BRAROTO), "fatBob"), (typeof(Level08_BRAROTO), "cyborg"), (typeof(Level10_BRAROTO), "BOSS"), (typeof(Level14_BRAROTO), "bloodFox") })
            Engine.Unset.Add(cls.GetField(field));
    }

    /// <summary>The story's cast and stage: a fighter that no AI drives.</summary>
    static T Actor<T>(string name, float x, Transform parent = null) where T : CharacterBase
    {
        var go = Fighter(name, typeof(T), false, parent);
        go.transform.position = new Vector3(x, -4);
        var c = go.GetComponent<T>();
        c.noAI = true;
        return c;
    }

    /// <summary>The canvases, the camera and the floor every story scene has.</summary>
    static CameraMove StoryStage()
    {
        Engine.Blank("AnyCanvas", typeof(Canvas)).tag = "AnyCanvas";
        Ground();
        var cam = Camera().GetComponent<CameraMove>();
        cam.min = new Vector2(-20, 0);
        cam.max = new Vector2(20, 0);
        return cam;
    }

    /// <summary>A skip button with its hold gauge.</summary>
    static ButtonBase SkipButton(Transform parent)
    {
        var skip = Engine.Blank("Skip", parent, typeof(Image), typeof(Button), typeof(ButtonBase));
        // The hold gauge starts empty (an Image's fill is 1 until the scene says otherwise).
        Engine.Blank("KeepBtn", skip.transform, typeof(Image)).GetComponent<Image>().fillAmount = 0;
        return skip.GetComponent<ButtonBase>();
    }

    /// <summary>Level_1, the training ground: the intro canvas, the tutorial panel prefab, the thunder's "Mid", the limits.</summary>
    static void BuildTutorial()
    {
        BuildStage(typeof(Level01_BRAROTO), 1);
        var level = GameObject.Find("CurrentManager").GetComponent<Level01_BRAROTO>();
        Engine.Blank("Mid");
        var canvas = Engine.Blank("StoryCanvas", typeof(Canvas), typeof(StoryCanvas));
        var intro = canvas.GetComponent<StoryCanvas>();
        intro.skipBtnB = SkipButton(canvas.transform);
        var box = Engine.Blank("TextBox", canvas.transform, typeof(CanvasGroup));
        intro.textBox = box.GetComponent<CanvasGroup>();
        intro.canvasArr = new[] { "01", "02", "03", "04" }
            .Select(n => Engine.Blank(n, box.transform, typeof(TextMeshProUGUI), typeof(CanvasGroup)).GetComponent<CanvasGroup>()).ToArray();
        level.story = canvas;

        var tutorial = Engine.Prefab("Tutorial", typeof(Tutorial));
        var t = tutorial.GetComponent<Tutorial>();
        t.Txt = Engine.Blank("Text", tutorial.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        t.skip = SkipButton(tutorial.transform);
        level.tutorial = t;
        level.leftLimit = Engine.Blank("LeftLimit").transform;
        level.leftLimit.position = new Vector3(-8, -4);
        level.rightLimit = Engine.Blank("RightLimit").transform;
        level.rightLimit.position = new Vector3(30, -4);
        var cam = UnityEngine.Object.FindObjectOfType<CameraMove>();
        cam.min = new Vector2(-10, 0);
        cam.max = new Vector2(34, 0);
    }

    /// <summary>Story_1: the hero walks in, Blood Fox appears, they clash.</summary>
    static void BuildStory1()
    {
        var hero = Fighter("Hero", typeof(PlayerControl), true);
        hero.transform.position = new Vector3(-10, -4);
        var heroUi = Engine.Blank("HEROUI", typeof(Canvas));
        Engine.Blank("HeroStateUI", heroUi.transform, typeof(HeroStateUI));
        StoryStage();
        var story = Engine.Blank("Story", typeof(Story1_BRAROTO)).GetComponent<Story1_BRAROTO>();
        story.player = hero.GetComponent<PlayerControl>();
        story.bloodFox = Actor<E_BossBloodFox>("BloodFox", 6);
        story.cameraFollow = Engine.Blank("CameraFollow").transform;
        story.skip = SkipButton(null);
    }

    /// <summary>Story_2: two years earlier on the wharf (Character1), then the station where the hero wakes.</summary>
    static void BuildStory2()
    {
        StoryStage();
        var story = Engine.Blank("Story", typeof(Story2_BRAROTO)).GetComponent<Story2_BRAROTO>();
        story.skip = SkipButton(null);
        story.Wharf = Engine.Blank("Wharf");
        var cast = Engine.Blank("Character1").transform;
        story.alex = Model("Alex", -4, cast);
        story.littleWill = Model("LittleWill", -6, cast);
        story.bloodFox = Actor<E_BossBloodFox>("BloodFox", 2, cast);
        story.rogue = Actor<E_Rogue>("Rogue", 9, cast);
        story.glassRed = Actor<E_GlassRed>("GlassRed", 10, cast);
        story.soldier = Actor<E_Soldier>("Soldier", 11, cast);
        story.Station = Engine.Blank("Station");
        story.worker = Actor<E_Worker>("Worker", -2, story.Station.transform);
        story.worker.gameObject.SetActive(false);
        var will = Engine.Blank("Will", HeroMark(-12));
        story.player = Model("Model", -12, will.transform);
        will.SetActive(false);
        story.Station.SetActive(false);
    }

    /// <summary>A figure that only plays its clips.</summary>
    static Animator Model(string name, float x, Transform parent)
    {
        var go = Engine.Blank(name, parent, typeof(SpriteRenderer), typeof(Animator));
        go.transform.position = new Vector3(x, -4);
        return go.GetComponent<Animator>();
    }

    /// <summary>Where the hero stands (tag Player): the mark the cast looks at while the hero's figure is hidden.</summary>
    static Transform HeroMark(float x)
    {
        var hero = Engine.Blank("Hero");
        hero.tag = "Player";
        hero.transform.position = new Vector3(x, -4);
        return hero.transform;
    }

    /// <summary>Level_5 (Story3): the laboratory: the mad doctor, Blood Fox and the hero in the capsule.</summary>
    static void BuildStory3()
    {
        StoryStage();
        Engine.Blank("StoryCover");
        var story = Engine.Blank("Story", typeof(Story3_BRAROTO)).GetComponent<Story3_BRAROTO>();
        story.skip = SkipButton(null);
        story.player = Model("Model", 0, HeroMark(0));
        story.player.gameObject.SetActive(false);
        story.drCrazy = Model("DrCrazy", 3, null);
        story.bloodFox = Actor<E_BossBloodFox>("BloodFox", 5);
        story.robotSoldier = Actor<E_RobotSoldier>("RobotSoldier", 7);
        story.glassRed = Actor<E_GlassRed>("GlassRed", -6);
        story.glassBlue = Actor<E_GlassBlue>("GlassBlue", -7);
        story.redAlert = Model("RedAlert", 0, null);
        story.redAlert.gameObject.SetActive(false);
    }

    /// <summary>Level_11 (Story4): the master's test on the shore; the camera follows its own mark.</summary>
    static void BuildStory4()
    {
        var cam = StoryStage();
        Engine.Blank("StoryCover");
        var story = Engine.Blank("Story", typeof(Story4_BRAROTO)).GetComponent<Story4_BRAROTO>();
        story.skip = SkipButton(null);
        story.cameraMove = cam;
        story.camFollow = Engine.Blank("CameraFollow").transform;
        cam.follow = story.camFollow;
        story.screen = Engine.Blank("Screen", typeof(Image)).GetComponent<Image>();
        story.willA = Model("Will", -4.7f, null);
        story.will = story.willA.transform;
        story.shell = Model("Shell", 5, null);
    }

    /// <summary>
    /// A stage with a boss cutscene: the HUD's canvas group, the story cover (hidden until the
    /// cutscene; the skip button under it), the camera's mark and the props the cutscene hides.
    /// </summary>
    static T BossStage<T>(int stage) where T : LevelBase
    {
        BuildStage(typeof(T), stage);
        var level = GameObject.Find("CurrentManager").GetComponent<T>();
        var cover = Engine.Blank("StoryCover", typeof(Canvas));
        Set(level, "storyCover", cover);
        Set(level, "skip", SkipButton(cover.transform));
        cover.SetActive(false);
        Set(level, "heroUI", Engine.AddBlank(GameObject.Find("HEROUI"), typeof(CanvasGroup)));
        Set(level, "camFllow", Engine.Blank("CameraFollow").transform);
        Set(level, "stuff", Engine.Blank("Stuff"));
        return level;
    }

    static void Set(Component c, string field, object value) => c.GetType().GetField(field).SetValue(c, value);

    /// <summary>Level_15: the beaten Blood Fox in the rain, the last words; the skip button stays up.</summary>
    static void BuildLastStory()
    {
        BuildStage(typeof(Level15_BRAROTO), 15);
        var level = GameObject.Find("CurrentManager").GetComponent<Level15_BRAROTO>();
        Engine.Blank("Mid");
        level.skip = SkipButton(GameObject.Find("AnyCanvas").transform);
        level.bloodFox = Actor<E_BossBloodFox>("BloodFox", 4);
    }

    /// <summary>Ending: the sliding picture, the staff list, the flashing game over and the thanks.</summary>
    static void BuildEnding()
    {
        var canvas = Engine.Blank("Canvas", typeof(Canvas));
        var ending = Engine.Blank("Ending", canvas.transform, typeof(Ending)).GetComponent<Ending>();
        ending.skip = SkipButton(canvas.transform);
        ending.textBox = Engine.Blank("TextBox", canvas.transform).transform;
        foreach (var name in new[] { "Job", "Art", "Code", "3D", "BGM", "Concept", "CreateTime" })
            Engine.Blank(name, ending.textBox, typeof(TextMeshProUGUI));
        ending.slideImg = (RectTransform)Engine.Blank("SlideImg", canvas.transform, typeof(Image)).transform;
        ending.over = Engine.Blank("Over", canvas.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        ending.overTxt = Engine.Blank("Text", ending.over.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        ending.thanks = Engine.Blank("Thanks", canvas.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        ending.thanksTxt = Engine.Blank("Text", ending.thanks.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        ending.over.alpha = ending.thanks.alpha = 0;
        Camera();
    }
}
