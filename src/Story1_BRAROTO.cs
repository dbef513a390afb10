/*
 * Plays the opening story as a state machine on plotStep, advanced once per Update. The scripted
 * steps walk the player in, reveal the hidden fox, play animations and show dialogue. A dialogue
 * step sets plotStep to -1 and stores its next step in _plotStep. Step -1 waits one frame and
 * moves to -2, which waits for click(), removes the bubble and resumes at _plotStep. Step 11 ends
 * the story with an aside that loads "Story_2", while the skip button and the held gauge jump to
 * nextLV.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Story1_BRAROTO : StoryBase
{
    #region 下一级场景
    /// <summary>
    /// Level loaded by both the skip button and the hold-to-skip gauge.
    /// </summary>
    private string nextLV = "Level_1_1";
    #endregion
    #region 开场人物设置
    [Header("相机跟踪位")]
    public Transform cameraFollow;

    [Header("角色设置")]
    public E_BossBloodFox bloodFox;
    public PlayerControl player;
    #endregion

    #region 跳过剧情设置
    [Header("跳过剧情")]
    public ButtonBase skip;
    private Button skipBtn;

    #endregion
    protected override void Awake()
    {
        base.Awake();

        #region 角色隐藏
        // The fox stays invisible until step 1 reveals it.
        bloodFox.gameObject.GetComponent<Renderer>().enabled = false;
        #endregion

        #region 跳过剧情按钮初始化
        skipBtn = skip.GetComponent<Button>();
        skipBtn.onClick.AddListener(() =>
        {
            GameManager.Instance.GoLevel(nextLV, true, LoadMode.Smart, false);
        });
        #endregion

    }

    private void Update()
    {
        string _txt;
        switch (plotStep)
        {
            default:
                break;
            // Spends one Update before click polling starts in step -2.
            case -1:
                plotStep = -2;
                break;
            case -2:
                if (click())
                {
                    // Removes the bubble and resumes at the step stored by the dialogue step.
                    Destroy(dialoge.gameObject);
                    plotStep = _plotStep;
                }
                break;
            case 0:
                // Hides the fox's shadow and both hurt boxes for the cutscene; the shadow returns
                // when the fox appears.
                bloodFox.footShadow.gameObject.SetActive(false);
                player.hurtBox.gameObject.SetActive(false);
                bloodFox.hurtBox.gameObject.SetActive(false);
                plotStep = 1;
                break;
            case 1:
                // The player walks right, adds upward input once past x -7 and stops past x 0.5.
                // The camera then switches to cameraFollow, and after 1 second of unscaled time
                // the fox appears and timer is reset for later use.
                player.h = 1f;
                if (player.transform.position.x > -7)
                {
                    player.v = 1f;
                }
                if (player.transform.position.x > 0.5f)
                {
                    player.h = 0; player.v = 0f;
                    cam.follow = cameraFollow;
                    if ((timer += Time.unscaledDeltaTime) > 1f)
                    {
                        bloodFox.gameObject.GetComponent<Renderer>().enabled = true;
                        bloodFox.footShadow.gameObject.SetActive(true);
                        AudioManager.Instance.PlaySE("act_riseDragon", null, false);
                        bloodFox.setAnim("HideReadyIn");
                        timer = 0;
                        plotStep = 2;
                    }
                }
                break;
            case 2:
                // Holds here until the fox's entry animation reaches its Idle state.
                if (!bloodFox.stName("Idle"))
                {
                    return;
                }
                bloodFox.setAnim("StandForward");
                #region 剧情台词
                _txt = lang.DL0_01;

                addDialoge(_txt, "bloodFox");
                plotStep = -1;
                _plotStep = 3;
                #endregion

                break;
            case 3:
                #region 剧情台词
                _txt = lang.DL0_02;
                addDialoge(_txt, "bloodFox");
                plotStep = -1;
                _plotStep = 4;
                #endregion

                break;
            case 4:
                bloodFox.setAnim("Idle");
                player.setAnim("Attack_0");
                player.MyAnim.speed = 0.8f;

                plotStep = 5;
                break;
            case 5:
                // Waits until the player's action has actually become Attack_0 before the next
                // line.
                if (player.ThisAction != Action.Attack_0)
                {
                    return;
                }
                #region 剧情台词
                _txt = lang.DL0_03;
                addDialoge(_txt, "will");
                plotStep = -1;
                _plotStep = 6;
                #endregion

                break;
            case 6:
                bloodFox.setAnim("Attack_0");
                #region 剧情台词
                _txt = lang.DL0_04;
                addDialoge(_txt, "bloodFox");
                plotStep = -1;
                _plotStep = 7;
                #endregion
                break;
            case 7:
                player.h = 1f;

                #region 剧情台词
                _txt = lang.DL0_05;
                // The narration has no speaker, shows all at once, is centered and has no click
                // icon. It skips the -1 wait, so the story goes on while the player walks.
                addDialoge(_txt);
                dialoge.charSpeed = 0;
                dialoge.msgText.alignment = TextAlignmentOptions.Center;
                dialoge.showClickIcon = false;
                #endregion

                plotStep = 8;


                break;
            case 8:
                Vector2 pPos = GameManager.w2sPos(player.transform.position);
                // Waits until the player's screen position from w2sPos passes x -60, then starts
                // the clash.
                if (pPos.x > -60)
                {
                    player.h = 0;
                    player.setAnim("BlastStraightPunch");
                    AudioManager.Instance.PlaySE("act_riseDragon", null, false);
                    bloodFox.setAnim("Attack_1");
                    bloodFox.MyRB.velocity = new Vector2(-15, bloodFox.MyRB.velocity.y);
                    plotStep = 9;
                }
                break;
            case 9:
                Vector2 pPos9 = player.transform.position;
                Vector2 bPos9 = bloodFox.transform.position;

                // Within 2 units, both characters freeze mid-attack: the animations jump to
                // normalized times 0.65 and 0.6 with speed 0, and both bodies stop. A hit effect
                // is attached to the player at local (1, 2) at triple scale.
                if (Mathf.Abs(pPos9.x - bPos9.x) <= 2f)
                {
                    #region 演出A1被打断
                    player.MyAnim.Play("BlastStraightPunch", 0, 0.65f);
                    player.MyAnim.speed = 0;
                    player.MyRB.velocity = Vector2.zero;
                    bloodFox.MyAnim.Play("Attack_1", 0, 0.6f);
                    bloodFox.MyAnim.speed = 0;
                    bloodFox.MyRB.velocity = Vector2.zero;

                    GameObject hitRes = Instantiate(EffectManager.Instance.HitEff_3, player.transform);
                    EffectBase hitBase = hitRes.GetComponent<EffectBase>();
                    hitBase.inCache = false;
                    hitRes.transform.localPosition = new Vector2(1, 2);
                    hitRes.transform.localScale = Vector2.one * 3f;
                    #endregion
                    plotStep = 10;
                }
                break;


            case 10:
                // These run for a single frame: a white flash, a camera shake and a sound, then
                // the move to step 11.
                GameManager.Instance.startFlash("#ffffff", 0.1f, 0, 0.05f, 1);
                GameManager.Instance.shakeCamera(3, 3, 0.005f);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.hit_prefactDefence, null, false);
                plotStep = 11;
                break;
            case 11:
                // After 0.5 seconds, the step-7 narration bubble still on screen stops taking
                // clicks, and a 2-second aside that cannot be skipped loads "Story_2" when it
                // ends. Step 12 falls to the default case, so Update then does nothing.
                if ((timer += Time.unscaledDeltaTime) > 0.5f)
                {
                    dialoge.freezeActClick = true;

                    #region 剧情台词
                    Aside aside = Instantiate(EffectManager.Instance.Aside, anyCanvas).GetComponent<Aside>();
                    _txt = lang.DL0_06;
                    aside.msg = _txt;
                    #endregion

                    aside.stayTime = 2f;
                    aside.endAct = () =>
                    {
                        GameManager.Instance.GoLevel("Story_2", true, LoadMode.Smart, false);
                    };
                    aside.enableSkip = false;

                    timer = 0;
                    AudioManager.Instance.StopEA();
                    plotStep = 12;
                }
                break;
        }

    }

    /// <summary>
    /// Same hold-to-skip gauge as the level scenes: 0.005 is added per OnGUI call while the key is
    /// held, and it resets to 0 on release. The early return at full fill keeps GoLevel from being
    /// called twice.
    /// </summary>
    protected virtual void OnGUI()
    {
        #region 跳过剧情
        if (skip.keepBtn == null)
        {
            return;
        }
        if (skip.keepBtn.fillAmount >= 1)
        {
            return;
        }

        if (skip.keyPress)
        {
            skip.keepBtn.fillAmount += 0.005f;
        }
        else
        {
            skip.keepBtn.fillAmount = 0;
        }
        if (skip.keepBtn.fillAmount >= 1)
        {
            skip.keepBtn.fillAmount = 1;
            GameManager.Instance.GoLevel(nextLV, true, LoadMode.Smart, false);
        }
        #endregion
    }
    #region 剧情限定，蛋疼
    /// <summary>
    /// Unlike the level version, this does not destroy an earlier bubble; step -2 removes each one
    /// before the next is created.
    /// </summary>
    private Dialoge addDialoge(string msg, string who = "")
    {
        // Provisional resume step; the dialogue steps overwrite _plotStep right after this call.
        _plotStep = plotStep;

        Vector2 screenPos;
        switch (who)
        {
            case "bloodFox":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                screenPos = GameManager.w2sPos(bloodFox.transform.position);
                dialoge.startPos = screenPos;
                dialoge.endPos = new Vector2(dialoge.endPos.x + 120, 100);
                dialoge.showText(msg, lang.DL_name_bloodFox, who, "right");
                return dialoge;
            case "will":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                screenPos = GameManager.w2sPos(player.transform.position);
                dialoge.startPos = screenPos;
                dialoge.endPos = new Vector2(dialoge.endPos.x - 120, 80);
                dialoge.showText(msg, lang.DL_name_will, who, "left");
                return dialoge;
            default:
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.showText(msg, "", "", "left");
                return dialoge;
        }
    }
    #endregion
}
