/*
 * Plays a cutscene as a chain of coroutine steps: Awake starts step 0, and showStory(n) clears the
 * current bubble, stops the running storyLine and starts storyLine(n). A step advances in one of
 * three ways: it calls showStory itself after its waits, a dialogue bubble's clickAct calls it
 * when clicked, or a screen mask's second callback calls it. Step 10, the skip button or a full
 * hold-to-skip fill load nextLV through nextAction, which runs at most once.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Story3_BRAROTO : StoryBase
{
    #region 变量

    [Header("跳过剧情")]
    public ButtonBase skip;
    Button skipBtn;
    [Header("角色设置")]
    public Animator player;
    public Animator drCrazy;
    public E_BossBloodFox bloodFox;
    public E_GlassRed glassRed;
    public E_GlassBlue glassBlue;
    public E_RobotSoldier robotSoldier;
    public Animator redAlert;

    string nextLV = "Level_5_1";
    Coroutine storyRoutine;
    /// <summary>
    /// Step passed to showStory by Awake, and set to 1 by step 0.
    /// </summary>
    int storyStep = 0;
    #endregion

    protected override void Awake()
    {
        base.Awake();

        skipBtn = skip.GetComponent<Button>();
        skipBtn.onClick.AddListener(() =>
        {
            nextAction();
        });

        showStory(storyStep);

    }

    /// <summary>
    /// Same hold-to-skip fill: 0.005 per OnGUI call while held, reset to 0 on release, and
    /// nextAction once it reaches 1.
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
            skip.keepBtn.fillAmount = 1;
            nextAction();
        }
    }

    void nextAction()
    {
        if (isSkiped)
            return;
        // Set before GoLevel so a later request from the button, the hold fill or step 10 returns
        // at once.
        isSkiped = true;
        GameManager.Instance.GoLevel(nextLV);
    }

    void showStory(int n)
    {
        // Unity's == reports a destroyed component as null, so a clickAct or mask callback
        // arriving after this object is gone does nothing.
        if (this == null)
            return;

        if (dialoge != null)
        {
            Destroy(dialoge.gameObject);
        }
        // Only one storyLine runs at a time; the previous one is stopped before the new step
        // starts.
        if (storyRoutine != null)
            StopCoroutine(storyRoutine);
        storyRoutine = StartCoroutine(storyLine(n));
    }

    IEnumerator storyLine(int step)
    {
        var bg = GameObject.Find("StoryCover").transform;
        var topbg = GameObject.FindWithTag("TopCanvas").transform;
        switch (step)
        {
            case 0:
                // Step 0 restarts the BGM after half a second, waits 2 more seconds, then moves to
                // step 1.
                yield return new WaitForSeconds(0.5f);
                AudioManager.Instance.StopBGM();
                AudioManager.Instance.PlayBGM("bgm_start");
                yield return new WaitForSeconds(2f);
                storyStep = 1;
                showStory(storyStep);
                break;
            case 1:
                {
                    string msg = lang.DL5_01;
                    // Dialogue steps have no waits of their own: the coroutine ends and the
                    // bubble's clickAct starts the next step. The speaker's world x and 100 are
                    // passed as the end position.
                    addDialoge(msg, "drCrazy", drCrazy.transform.position.x,100).clickAct = () =>
                    {
                        showStory(2);
                    };
                }
                break;
            case 2:
                {
                    string msg = lang.DL5_02;
                    addDialoge(msg, "bloodFox", bloodFox.transform.position.x+100, 50).clickAct = () =>
                    {
                        showStory(3);
                    };
                }
                break;
            case 3:
                yield return new WaitForSeconds(1f);
                // The first callback hides the fox, the doctor and the robot soldier and places
                // the glass pair at x=-4 and x=4 with glassBlue facing targetT; the second moves
                // to step 5, there being no step 4.
                GameManager.Instance.StartMask(() =>
                {
                    bloodFox.gameObject.SetActive(false);
                    drCrazy.gameObject.SetActive(false);
                    robotSoldier.gameObject.SetActive(false);
                    glassRed.transform.position = new Vector2(-4, glassRed.transform.position.y);
                    glassBlue.transform.position = new Vector2(4, glassBlue.transform.position.y);
                    glassBlue.lookAtTarget(glassBlue.targetT);
                }, () =>
                {
                    showStory(5);
                }, 0.5f,"#fff",false,false).speed= 1f;
                break;
            case 5:
                yield return new WaitForSeconds(0.5f);
                redAlert.gameObject.SetActive(true);
                // Starts the looping beep that step 8 stops with StopEA.
                AudioManager.Instance.PlayEA("beep", true);
                yield return new WaitForSeconds(1f);
                showStory(6);
                break;
            case 6:
                {
                    string msg = lang.DL5_03;
                    addDialoge(msg,"glassRed", glassRed.transform.position.x - 100,50).clickAct = () =>
                    {
                        showStory(7);
                    };
                }
                break;
            case 7:
                {
                    string msg = lang.DL5_04;
                    addDialoge(msg, "glassBlue", glassBlue.transform.position.x + 100, 50).clickAct = () =>
                    {
                        showStory(8);
                    };
                }
                break;
            case 8:
                {
                    yield return new WaitForSeconds(0.5f);
                    AudioManager.Instance.PlaySE2(AudioManager.Instance.s_bomb2);
                    // The air ring is created with no parent at three times scale and plays its
                    // AirRingBack state while the camera shakes.
                    var airRing = Instantiate(EffectManager.Instance.AirRing).GetComponent<Animator>();
                    airRing.transform.localScale = Vector2.one * 3;
                    airRing.Play("AirRingBack");
                    GameManager.Instance.shakeCamera(10f, 3f, 0.005f);
                    GameManager.Instance.StartMask(() =>
                    {
                        AudioManager.Instance.StopEA();
                        player.gameObject.SetActive(true);
                        glassBlue.gameObject.SetActive(false);
                        glassRed.gameObject.SetActive(false);
                        // GameObject.Find sees only active objects, so MainGround must still be
                        // active when this callback runs.
                        GameObject.Find("MainGround").SetActive(false);
                        // Plays redAlert from 30% through its clip on layer 0, and speed 0 freezes
                        // it on that frame.
                        redAlert.Play("redAlert",0,0.3f);
                        redAlert.speed = 0;
                    }, () =>
                    {
                        showStory(9);
                    }, 1f, "#fff",false,false).speed = 1f;
                }
                break;
            case 9:
                // The one-second wait comes before the bubble, so Will's line appears a second
                // after step 9 starts.
                yield return new WaitForSeconds(1f);
                {
                    string msg = lang.DL5_05;
                    addDialoge(msg, "will", player.transform.position.x, 100).clickAct = () =>
                    {
                        showStory(10);
                    };
                }
                break;
            case 10:
                yield return new WaitForSeconds(0.5f);
                nextAction();
                break;
        }
    }

    /// <summary>
    /// Destroys any existing bubble, then builds one for the named speaker under anyCanvas,
    /// starting at the speaker's world position converted by GameManager.w2sPos. (vx, vy) becomes
    /// the end position only when both differ from the 10000 default; otherwise every named speaker
    /// gets the prefab's end x shifted by -120 with y 100. Will and glassRed are shown left, the
    /// others right, and the two glass speakers share DL_name_member with an A or B suffix.
    /// </summary>
    Dialoge addDialoge(string msg, string who = "", float vx = 10000, float vy = 10000)
    {
        //剧情文本加载
        if(dialoge!=null)
            Destroy(dialoge.gameObject);

        switch (who)
        {
            case "will":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.startPos = GameManager.w2sPos(player.transform.position);

                if (vx != 10000 && vy != 10000)
                    dialoge.endPos = new Vector2(vx,vy);
                else
                {
                    dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 100);
                }
                dialoge.showText(msg, lang.DL_name_will, who, "left");
                break;
            case "drCrazy":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.startPos = GameManager.w2sPos(drCrazy.transform.position);
                
                if (vx != 10000 && vy != 10000)
                    dialoge.endPos = new Vector2(vx, vy);
                else
                {
                    dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 100);
                }
                dialoge.showText(msg, lang.DL_name_madDr, who, "right");
                break;
            case "bloodFox":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.startPos = GameManager.w2sPos(bloodFox.transform.position);
                
                if (vx != 10000 && vy != 10000)
                    dialoge.endPos = new Vector2(vx, vy);
                else
                {
                    dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 100);
                }
                dialoge.showText(msg, lang.DL_name_bloodFox, who, "right");
                break;
            case "glassRed":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.startPos = GameManager.w2sPos(glassRed.transform.position);
                
                if (vx != 10000 && vy != 10000)
                    dialoge.endPos = new Vector2(vx, vy);
                else
                {
                    dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 100);
                }
                dialoge.showText(msg, lang.DL_name_member+"A", who, "left");
                break;
            case "glassBlue":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.startPos = GameManager.w2sPos(glassBlue.transform.position);
                
                if (vx != 10000 && vy != 10000)
                    dialoge.endPos = new Vector2(vx, vy);
                else
                {
                    dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 100);
                }
                dialoge.showText(msg, lang.DL_name_member + "B", who, "right");
                break;
            default:
                {
                    dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                }
                // Names not listed above get a bubble with no positions and no speaker name.
                dialoge.showText(msg);
                break;
        }
        return dialoge;
    }

}
