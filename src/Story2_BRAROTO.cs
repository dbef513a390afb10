/*
 * Plays a scripted cutscene as a frame-driven state machine: each Update runs the case for the
 * inherited plotStep, and most cases act once and then set the next step. Dialogue steps show a
 * bubble through addDialoge, store the step to resume in _plotStep and park plotStep at -1. The
 * next frame moves it to -2, where it waits for click(), destroys the bubble and jumps to
 * _plotStep. Some steps poll physics or animation state every frame until a condition holds. The
 * skip button's click, a full hold-to-skip fill in OnGUI, or reaching step 24 loads nextLV.
 */
using UnityEngine;
using UnityEngine.UI;

public class Story2_BRAROTO : StoryBase
{
    #region 变量

    [Header("跳过剧情")]
    public ButtonBase skip;
    /// <summary>
    /// Button component of skip, fetched in Awake; its click listener calls GoLevel directly rather
    /// than going through nextAction.
    /// </summary>
    Button skipBtn;
    [Header("角色设置")]
    public E_BossBloodFox bloodFox;
    public Animator alex;
    public Animator littleWill;
    public E_Rogue rogue;
    public E_GlassRed glassRed;
    public E_Soldier soldier;
    public Animator player;
    public E_Worker worker;
    [Header("场景设置")]
    public GameObject Wharf;
    public GameObject Station;

    /// <summary>
    /// Level loaded when the cutscene ends or is skipped.
    /// </summary>
    string nextLV = "Level_1_1";
    #endregion

    protected override void Awake()
    {
        base.Awake();

        skipBtn = skip.GetComponent<Button>();
        skipBtn.onClick.AddListener(() =>
        {
            GameManager.Instance.GoLevel(nextLV);
        });
    }

    /// <summary>
    /// Hold-to-skip progress: each OnGUI call while skip.keyPress is true adds 0.005 to the fill,
    /// so 200 consecutive calls take it from 0 to 1, and any call without the key held resets it to
    /// 0.
    /// </summary>
    protected virtual void OnGUI()
    {
        if (skip.keepBtn == null)
            return;
        if (skip.keepBtn.fillAmount >= 1)
            return;

        //按住按键中
        if (skip.keyPress)
            skip.keepBtn.fillAmount += 0.005f;
        else
            skip.keepBtn.fillAmount = 0;

        //进度大于等于1
        if (skip.keepBtn.fillAmount >= 1)
        {
            // Clamped to exactly 1 so the early return above stops all later changes and this path
            // requests nextAction only once.
            skip.keepBtn.fillAmount = 1;
            nextAction();
        }
    }

    void nextAction()
    {
        // isSkiped lets this run at most once, since both the hold-to-skip fill and step 24 reach
        // it.
        if (isSkiped)
            return;
        isSkiped = true;
        GameManager.Instance.GoLevel(nextLV);
    }

    void Update()
    {
        string msg;
        switch (plotStep)
        {
            // Step -1 only passes to -2, so the wait for click() starts the frame after the bubble
            // was created.
            case -1:
                plotStep = -2;
                break;
            case -2:
                // When click() reports true, the current bubble is removed and the script resumes
                // at the step stored in _plotStep.
                if (click())
                {
                    Destroy(dialoge.gameObject);
                    plotStep = _plotStep;
                }
                break;
            case 0:
                // Step 0 turns off the fox's hurtBox object before the dialogue starts.
                bloodFox.hurtBox.gameObject.SetActive(false);
                plotStep = 1;
                break;
            case 1:
                // Each dialogue step sets _plotStep after addDialoge returns, replacing the value
                // addDialoge stored there, so the resume target is the following case.
                msg = lang.DL0_07;
                addDialoge(msg, "bloodFox");
                plotStep = -1;
                _plotStep = 2;
                break;
            case 2:
                msg = lang.DL0_08;
                addDialoge(msg, "bloodFox");
                plotStep = -1;
                _plotStep = 3;
                break;
            case 3:
                msg = lang.DL0_09;
                addDialoge(msg, "alex");
                plotStep = -1;
                _plotStep = 4;
                break;
            case 4:
                msg = lang.DL0_10;
                addDialoge(msg, "bloodFox");
                plotStep = -1;
                _plotStep = 5;
                break;
            case 5:
                bloodFox.setAnim("Attack_1");
                AudioManager.Instance.PlaySE("act_riseDragon");
                plotStep = 6;
                break;
            case 6:
                {
                    // The fox slides left at 15 along x, keeping its vertical velocity, until it
                    // is no more than 1.5 right of Alex; with Alex at x=2, d is 3.5. The hit
                    // happens only once it is there and Attack_1 has reached clipTime 0.7, so this
                    // case repeats every frame until both hold.
                    float d = alex.transform.position.x + 1.5f;
                    if (bloodFox.transform.position.x > d)
                    {
                        bloodFox.MyRB.velocity = new Vector2(-15, bloodFox.MyRB.velocity.y);
                    }
                    else if (bloodFox.clipTime >= 0.7f && bloodFox.stName("Attack_1"))
                    {
                        AudioManager.Instance.PlaySE("s_cutin");
                        var cut = Instantiate(EffectManager.Instance.CutEff, alex.transform);
                        cut.GetComponent<EffectBase>().inCache = false;
                        cut.transform.localPosition = new Vector2(0, 1.5f);
                        cut.transform.localScale = Vector2.one * 2;
                        cut.transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
                        GameManager.Instance.shakeCamera(3f, 3f, 0.005f);
                        // Snapping to d and zeroing animator speed and velocity freeze the fox
                        // mid-attack; step 10 sets the speed back to 1.
                        bloodFox.transform.position = new Vector2(d, bloodFox.transform.position.y);
                        bloodFox.MyAnim.speed = 0;
                        bloodFox.MyRB.velocity = Vector2.zero;
                        GameManager.Instance.startFlash("#ff0000", 0.1f, 0.5f, 0.05f, 1f);
                        plotStep = 7;
                    }
                }
                break;
            case 7:
                // Steps 7 and 9 hand the delay and the following step to waitToStep, called every
                // frame while the step is unchanged.
                waitToStep(0.5f, 8);
                break;
            case 8:
                alex.Play("Dead");
                littleWill.Play("Hurt0");
                plotStep = 9;
                break;
            case 9:
                waitToStep(1f, 10);
                break;
            case 10:
                bloodFox.MyAnim.speed = 1;
                bloodFox.setAnim("Idle");
                msg = lang.DL0_11;
                addDialoge(msg, "littleWill");
                plotStep = -1;
                _plotStep = 11;
                break;
            case 11:
                msg = lang.DL0_12;
                // The fox's world x and 100 are passed as the bubble's end position; this step
                // resumes at 13, and there is no case 12.
                addDialoge(msg, "bloodFox", bloodFox.transform.position.x, 100);
                plotStep = -1;
                _plotStep = 13;
                break;
            case 13:
                msg = lang.DL0_13;
                addDialoge(msg, "bloodFox", bloodFox.transform.position.x, 100);
                plotStep = -1;
                _plotStep = 14;
                break;
            case 14:
                glassRed.setAnim("Move");
                soldier.setAnim("Move");
                rogue.setAnim("Move");
                plotStep = 15;
                break;
            case 15:
                // Steps 15 to 17 call moveEnemies every frame, so the three enemies keep walking
                // left through both waits and the black flash.
                moveEnemies();
                waitToStep(0.5f, 16);
                break;
            case 16:
                moveEnemies();
                GameManager.Instance.startFlash("#000", 0.02f, 1f, 0.02f, 1f);
                plotStep = 17;
                break;
            case 17:
                moveEnemies();
                waitToStep(1f, 18);
                break;
            case 18:
                // GameObject.Find returns only active objects, so Character1 must be active when
                // step 18 runs, or SetActive is called on null.
                GameObject.Find("Character1").SetActive(false);
                Wharf.SetActive(false);
                Station.SetActive(true);
                plotStep = 19;
                break;
            case 19:
                {
                    // The aside's endAct moves to step 20 and removes the aside; plotStep is
                    // parked at 190, which no case handles, so Update does nothing until endAct
                    // runs.
                    Aside aside = Instantiate(EffectManager.Instance.Aside, anyCanvas).GetComponent<Aside>();
                    aside.stayTime = 1;
                    aside.msg = lang.DL0_14;
                    aside.enableSkip = false;
                    aside.endAct = () =>
                    {
                        plotStep = 20;
                        StartCoroutine(aside._removeMe(0.02f));
                    };
                    plotStep = 190;
                }
                break;
            case 20:
                // worker.MyRB may still be null right after activation; the step repeats each
                // frame until it is set, then launches the worker at (16, 10), rightward and up.
                worker.gameObject.SetActive(true);
                if (worker.MyRB != null)
                {
                    AudioManager.Instance.PlaySE2(AudioManager.Instance.hit_0);
                    AudioManager.Instance.PlaySE2(AudioManager.Instance.hero_atk2);
                    AudioManager.Instance.PlaySE("e_die0");
                    worker.MyRB.velocity = new Vector2(16, 10);
                    worker.setAnim("FallFly");
                    plotStep = 21;
                }
                break;
            case 21:
                // Waits for the worker to be in FallDown with clipTime of 2 or more, then sets
                // lieTime to 100000 and shows the player's parent walking right.
                if (worker.clipTime >= 2 && worker.stName("FallDown"))
                {
                    worker.lieTime = 100000;
                    player.transform.parent.gameObject.SetActive(true);
                    player.Play("MoveR");
                    plotStep = 22;
                }
                break;
            case 22:
                // Moves the player's parent 0.15 right per frame until it is within 3 of the
                // worker on x; from x=-5 toward a worker at 4 it stops at x=1 after 40 frames.
                player.transform.parent.Translate(Vector3.right * 0.15f);
                if (Mathf.Abs(player.transform.parent.position.x - worker.transform.position.x) <= 3)
                {
                    player.Play("Idle");
                    plotStep = 23;
                }
                break;
            case 23:
                msg = lang.DL0_15;
                addDialoge(msg, "will");
                plotStep = -1;
                _plotStep = 24;
                break;
            case 24:
                // Step 25 has no case, so after nextAction the state machine idles.
                nextAction();
                plotStep = 25;
                break;
        }
    }

    /// <summary>
    /// Fixed offsets per call, so speed depends on frame rate: glassRed and rogue move 0.05 and
    /// soldier 0.08 per frame.
    /// </summary>
    void moveEnemies()
    {
        glassRed.transform.Translate(Vector2.left * 0.05f);
        soldier.transform.Translate(Vector2.left * 0.08f);
        rogue.transform.Translate(Vector2.left * 0.05f);
    }

    /// <summary>
    /// Creates a bubble from the EffectManager prefab under anyCanvas, starting at the speaker's
    /// world position converted by GameManager.w2sPos. vx and vy default to 10000 as a not-given
    /// marker: only when both differ is (vx, vy) used as the end position; otherwise the prefab's
    /// end x is shifted +120 for the fox, shown right, or -120 for Alex and little Will, shown
    /// left, with y 100. The previous bubble is not removed here; step -2 does that.
    /// </summary>
    Dialoge addDialoge(string msg, string who = "", float vx = 10000, float vy = 10000)
    {
        // Records the calling step; the dialogue cases overwrite _plotStep right after this
        // returns.
        _plotStep = plotStep;

        switch (who)
        {
            case "bloodFox":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.startPos = GameManager.w2sPos(bloodFox.transform.position);

                if (vx != 10000 && vy != 10000)
                    dialoge.endPos = new Vector2(vx, vy);
                else
                {
                    dialoge.endPos = new Vector2(dialoge.endPos.x + 120, 100);
                }
                dialoge.showText(msg, lang.DL_name_bloodFox, who, "right");
                break;
            case "alex":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.startPos = GameManager.w2sPos(alex.transform.position);

                if (vx != 10000 && vy != 10000)
                    dialoge.endPos = new Vector2(vx, vy);
                else
                {
                    dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 100);
                }
                dialoge.showText(msg, lang.DL_name_alex, who, "left");
                break;
            case "littleWill":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.startPos = GameManager.w2sPos(littleWill.transform.position);

                if (vx != 10000 && vy != 10000)
                    dialoge.endPos = new Vector2(vx, vy);
                else
                {
                    dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 100);
                }
                dialoge.showText(msg, lang.DL_name_will, who, "left");
                break;
            case "will":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.startPos = GameManager.w2sPos(player.transform.position);
                // This speaker ignores vx and vy and always uses the shifted x with y 80.
                dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 80);
                dialoge.showText(msg, lang.DL_name_will, who, "left");
                break;
            default:
                {
                    dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                }
                // Unrecognised speakers get a bubble with no start or end position and no name.
                dialoge.showText(msg);
                break;
        }
        return dialoge;
    }

}
