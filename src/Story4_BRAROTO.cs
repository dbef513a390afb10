/*
 * Plays a scripted cutscene as a chain of numbered steps and then loads the next level. showStory
 * starts the coroutine for one step, and each step either runs timed camera, movement, effect and
 * sound work or shows a dialogue bubble whose click callback calls showStory with the following
 * step. Starting a step first destroys the open bubble and stops the running step, so only one
 * step is ever active. Clicking the skip button or holding it until its fill bar is full calls
 * nextAction, which leaves the scene once, whatever step is playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Story4_BRAROTO : StoryBase
{
    /// <summary>
    /// Scene name handed to GameManager.GoLevel by nextAction when the cutscene ends or is skipped.
    /// </summary>
    private string nextLV = "Level_11_1";

    [Header("跳过剧情")]
    public ButtonBase skip;
    private Button skipBtn;

    [Header("摄像机脚本")]
    public CameraMove cameraMove;
    public Transform camFollow;
    public Image screen;

    [Header("角色设置")]
    public Transform will;
    public Animator willA;
    public Animator shell;

    private Coroutine storyRoutine;
    /// <summary>
    /// Only steps 0 and 1 store into this field; later steps pass their number straight to
    /// showStory from callbacks.
    /// </summary>
    private int storyStep = 0;

    protected override void Awake()
    {
        base.Awake();
        skipBtn = skip.GetComponent<Button>();
        skipBtn.onClick.AddListener(() => { nextAction(); });

        // Camera follow target starts high at y = 7; step 0 lowers it to -3.5 after one second.
        camFollow.position = new Vector2(camFollow.position.x, 7);
        showStory(storyStep);
    }
    /// <summary>
    /// Hold-to-skip: each OnGUI call adds 0.005 to the fill bar while the key is held, so 200 calls
    /// fill it, and releasing resets it to zero. OnGUI can run more than once per frame, so this is
    /// not a fixed number of frames.
    /// </summary>
    protected virtual void OnGUI()
    {
        if (skip.keepBtn == null)
        {
            return;
        }

        // Once the bar is full it stays full and no further skip is triggered from here.
        if (skip.keepBtn.fillAmount >= 1)
        {
            return;
        }
        if (skip.keyPress)
        {
            skip.keepBtn.fillAmount = skip.keepBtn.fillAmount + 0.005f;
        }
        else
        {
            skip.keepBtn.fillAmount = 0f;
        }
        if (skip.keepBtn.fillAmount >= 1)
        {
            skip.keepBtn.fillAmount = 1;
            nextAction();
        }
    }

    private void nextAction()
    {
        // Guards against leaving twice when the button, the hold bar and step 14 all call this
        // method.
        if (isSkiped)
        {
            return;
        }
        isSkiped = true;
        GameManager.Instance.GoLevel(nextLV, true, LoadMode.Smart, false);
    }

    private void showStory(int n)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so
        // dialogue or mask callbacks that arrive after the object is gone do nothing.
        if (this == null)
        {
            return;
        }
        if (dialoge != null)
        {
            Destroy(dialoge.gameObject);
        }
        if (storyRoutine != null)
        {
            StopCoroutine(storyRoutine);
        }
        storyRoutine = StartCoroutine(storyLine(n));
    }
    private IEnumerator storyLine(int step)
    {
        Transform StoryCover = GameObject.Find("StoryCover").transform;
        Transform TopCanvas = GameObject.FindWithTag("TopCanvas").transform;
        switch (step)
        {
            case 0:
                yield return new WaitForSeconds(0.5f);
                AudioManager.Instance.StopBGM();
                AudioManager.Instance.PlayBGM("bgm_start", true);

                yield return new WaitForSeconds(0.5f);

                camFollow.position = new Vector2(camFollow.position.x, -3.5f);

                yield return new WaitForSeconds(2f);

                storyStep = 1;
                showStory(storyStep);
                break;

            case 1:
                dialoge = addDialoge(lang.DL11_01, "shell", 10000, 10000);
                dialoge.clickAct = () => { showStory(2); };
                break;

            case 2:
                dialoge = addDialoge(lang.DL11_02, "will", 10000, 10000);
                dialoge.clickAct = () => { showStory(3); };
                break;

            case 3:
                dialoge = addDialoge(lang.DL11_03, "shell", 10000, 10000);
                dialoge.clickAct = () => { showStory(4); };
                break;

            case 4:
                dialoge = addDialoge(lang.DL11_04, "shell", 10000, 10000);
                dialoge.clickAct = () => { showStory(5); };
                break;

            case 5:
                dialoge = addDialoge(lang.DL11_05, "shell", 10000, 10000);
                dialoge.clickAct = () => { showStory(6); };
                break;

            case 6:
                dialoge = addDialoge(lang.DL11_06, "will", 10000, 10000);
                dialoge.clickAct = () => { showStory(7); };
                break;

            case 7:
                if (dialoge != null)
                {
                    Destroy(dialoge.gameObject);
                }
                willA.Play("Dash");
                shell.Play("Move");
                bool ready = false;
                // Targets are one unit left and right of the camera follow point, so the two
                // characters meet in the middle of the view.
                Vector3 willPos = new Vector3(camFollow.position.x - 1, will.transform.position.y, will.transform.position.z);
                Vector3 shellPos = new Vector3(camFollow.position.x + 1, shell.transform.position.y, shell.transform.position.z);
                // MoveTowards lands exactly on the target once it is within 0.3 units, so the
                // exact equality test ends the loop when both have arrived.
                while (ready == false)
                {
                    shell.transform.position = Vector2.MoveTowards(shell.transform.position, shellPos, 0.3f);
                    will.transform.position = Vector2.MoveTowards(will.transform.position, willPos, 0.3f);
                    if (shell.transform.position == shellPos && will.transform.position == willPos)
                    {
                        ready = true;
                    }
                    yield return null;
                }

                EffectBase eff = Instantiate(EffectManager.Instance.HitEff_3, camFollow).GetComponent<EffectBase>();
                eff.inCache = false;
                eff.transform.localScale = Vector2.one * 3f;
                GameManager.Instance.shakeCamera(3, 3, 0.005f);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.hit_prefactDefence, null, false);

                // A Lerp by 0.3 never reaches white exactly; the loop ends through Unity's
                // approximate Color equality.
                while (screen.color != Color.white)
                {
                    screen.color = Color.Lerp(screen.color, Color.white, 0.3f);
                    yield return null;
                }

                // Effects are placed in world units with scale 100, instead of creatEff's default
                // of 60, and each one also plays a random hit and punch sound.
                creatEff(EffectManager.Instance.HitEff_2, new Vector2(-1, 0), 100);

                yield return new WaitForSeconds(0.2f);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.hero_atk2, null, false);
                creatEff(EffectManager.Instance.HitEff_1, new Vector2(0, 0), 100);

                yield return new WaitForSeconds(0.2f);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.Aid_Shell_1, null, false);
                creatEff(EffectManager.Instance.HitEff_4, new Vector2(0, 0), 100);

                yield return new WaitForSeconds(0.2f);
                creatEff(EffectManager.Instance.GunHurt, new Vector2(1, -2), 100);

                yield return new WaitForSeconds(0.1f);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.hit_defence, null, false);
                creatEff(EffectManager.Instance.HitEff_3, new Vector2(0, 0), 100);

                willA.Play("Idle");
                shell.Play("Idle");

                yield return new WaitForSeconds(0.1f);

                // Characters are placed at fixed spots while the screen is still white, so the
                // change cannot be seen.
                will.position = new Vector2(-4.7f, -5);
                shell.transform.position = new Vector2(5, -5);

                yield return new WaitForSeconds(1f);

                // Alpha falls by 10% of what is left each frame: starting from 1 it takes 44
                // frames for 0.9^n to drop below 0.01, and the next line then sets it to exactly
                // 0.
                while (screen.color.a > 0.01f)
                {
                    screen.color = Color.Lerp(screen.color, new Color(screen.color.r, screen.color.g, screen.color.b, 0), 0.1f);
                    yield return null;
                }
                screen.color = new Color(screen.color.r, screen.color.g, screen.color.b, 0);


                showStory(8);

                break;

            case 8:
                // No explicit end position, so addDialoge takes the prefab's end position and
                // offsets it by speaker.
                dialoge = addDialoge(lang.DL11_07, "shell");
                dialoge.clickAct = () => { showStory(9); };
                break;

            case 9:
                dialoge = addDialoge(lang.DL11_08, "shell");
                dialoge.clickAct = () => { showStory(10); };
                break;

            case 10:
                dialoge = addDialoge(lang.DL11_09, "will");
                dialoge.clickAct = () => { showStory(11); };
                break;

            case 11:
                shell.Play("SetPose");
                dialoge = addDialoge(lang.DL11_10, "shell");
                dialoge.clickAct = () => { showStory(12); };
                break;

            case 12:
                if (dialoge != null)
                {
                    Destroy(dialoge.gameObject);
                }
                // Passes two callbacks: the first moves will to the camera point and hides shell
                // and MainGround; the second continues with step 13.
                GameManager.Instance.StartMask(() =>
                {
                    will.transform.position = camFollow.position;
                    shell.gameObject.SetActive(false);

                    GameObject MainGround = GameObject.Find("MainGround");
                    MainGround.SetActive(false);
                }, () =>
                {
                    showStory(13);
                }, 1f, "#000", false, false).speed = 1f;
                break;

            case 13:
                // An explicit end position, will's world x with a y of 100, replaces the default
                // speaker offset.
                dialoge = addDialoge(lang.DL11_11, "will", will.transform.position.x, 100);
                dialoge.clickAct = () => { showStory(14); };
                break;

            case 14:

                if (dialoge != null)
                {
                    Destroy(dialoge.gameObject);
                }
                yield return new WaitForSeconds(0.2f);

                nextAction();

                break;
        }
    }

    /// <summary>
    /// Spawns a one-off effect under StoryCover with a new default sprite material on the Model
    /// layer. pos is a world position, while size is the local scale. It also plays a pair of fight
    /// sounds.
    /// </summary>
    private void creatEff(GameObject effObj, Vector2 pos, float size = 60)
    {
        EffectBase eff = Instantiate(effObj, GameObject.Find("StoryCover").transform).GetComponent<EffectBase>();
        eff.GetComponent<SpriteRenderer>().material = new Material(Shader.Find("Sprites/Default"));
        // Marked as not cached, like the hit effect in step 7, before it is placed.
        eff.inCache = false;
        eff.gameObject.layer = LayerMask.NameToLayer("Model");
        eff.transform.localScale = Vector2.one * size;
        eff.transform.position = pos;

        fightSnd();
    }
    private void fightSnd()
    {
        // Random.Range with int bounds excludes the maximum, so every index from 0 to Length - 1
        // can be chosen: one of five hit clips and one of three punch clips each time.
        AudioClip[] hitSE = { AudioManager.Instance.hit_0, AudioManager.Instance.hit_1, AudioManager.Instance.hit_2, AudioManager.Instance.hit_5, AudioManager.Instance.hit_6 };
        AudioClip[] atkSE = { AudioManager.Instance.atk_punch_0, AudioManager.Instance.atk_punch_1, AudioManager.Instance.atk_punch_2 };
        AudioManager.Instance.PlaySE2(hitSE[Random.Range(0, hitSE.Length)], null, false);
        AudioManager.Instance.PlaySE2(atkSE[Random.Range(0, atkSE.Length)], null, false);
    }

    /// <summary>
    /// vx and vy default to 10000, which means no end position was given. Only when both differ
    /// from 10000 is (vx, vy) used; otherwise the prefab's end x is moved 100 left for will or 100
    /// right for shell and y is set to 50.
    /// </summary>
    private Dialoge addDialoge(string msg, string who = "", float vx = 10000, float vy = 10000)
    {
        // Keeps at most one bubble alive, since each new line replaces the last.
        if (dialoge != null)
        {
            Destroy(dialoge.gameObject);
        }

        switch (who)
        {
            case "will":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                // The bubble grows out of the speaker's on-screen position, converted from world
                // space.
                Vector2 willS = GameManager.w2sPos(will.transform.position);
                dialoge.startPos = willS;
                if (vx != 10000 && vy != 10000)
                {
                    dialoge.endPos = new Vector2(vx, vy);
                }
                else
                {
                    dialoge.endPos = new Vector2(dialoge.endPos.x - 100, 50);
                }
                dialoge.showText(msg, lang.DL_name_will, who, "left");
                break;

            case "shell":
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                Vector2 shellS = GameManager.w2sPos(shell.transform.position);
                dialoge.startPos = shellS;
                if (vx != 10000 && vy != 10000)
                {
                    dialoge.endPos = new Vector2(vx, vy);
                }
                else
                {
                    dialoge.endPos = new Vector2(dialoge.endPos.x + 100, 50);
                }
                dialoge.showText(msg, lang.DL_name_cheryl, who, "right");
                break;

            // Any other speaker gets no start or end position and an empty name.
            default:
                dialoge = Instantiate(EffectManager.Instance.Dialoge, anyCanvas).GetComponent<Dialoge>();
                dialoge.showText(msg, "", "", "left");
                break;
        }
        return dialoge;
    }
}
