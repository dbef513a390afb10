/*
 * Plays a scripted final scene. Start sets the rain audio, locks player control and starts story
 * step 0 through showStory, which stops the running step before starting a new coroutine. Most
 * steps show one dialogue bubble, and that bubble's click callback starts the next step. Step 7
 * plays a knockback sequence and step 9 shows a closing aside. Until step 9 sets isStopThunder,
 * Update spawns random lightning under the "Mid" object. The skip button click, the held skip
 * gauge in OnGUI and the aside's end all call skipStory, which loads "Ending" once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class Level15_BRAROTO : LevelBase
{
    #region 剧情相关元件
    [Header("剧情相关元件")]
    public ButtonBase skip;
    /// <summary>
    /// Cached in Awake, which runs before OnEnable, so OnEnable and OnDisable add and remove the
    /// same skipStory listener on it.
    /// </summary>
    private Button skipBtn;

    public E_BossBloodFox bloodFox;
    /// <summary>
    /// Set by story step 9 to stop lightning spawning in Update; nothing in this class clears it
    /// again.
    /// </summary>
    private bool isStopThunder;

    /// <summary>
    /// Handle to the current step's coroutine, kept so showStory can stop it before the next step
    /// starts.
    /// </summary>
    private Coroutine storyRoutine;
    /// <summary>
    /// Read only for the first showStory call in Start; later steps pass their number straight to
    /// showStory.
    /// </summary>
    private int storyStep;


    #endregion
    #region 雷暴
    [Header("雷电控制")]
    public GameObject thunder;
    /// <summary>
    /// Parent for spawned lightning, looked up in Start, so the positions set in Update are local
    /// to it.
    /// </summary>
    private Transform thunderBG;
    #endregion
    #region 血狐👤控制
    private GameObject BossHpbar;
    #endregion

    #region 剧情相关
    private void Awake()
    {
        skipBtn = skip.GetComponent<Button>();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        skipBtn.onClick.AddListener(skipStory);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // Removing the same method group on disable keeps repeated enable cycles from registering
        // skipStory more than once.
        skipBtn.onClick.RemoveListener(skipStory);
    }
    #endregion

    #region Update雷暴
    private void Update()
    {
        // Lightning pauses while the game is paused and stops for good once the story sets
        // isStopThunder.
        if (GameManager.Instance.isGamePause || isStopThunder)
        {
            return;
        }
        // This is a 0.5% chance per frame, so the spawn rate follows the frame rate. At 60 fps
        // that averages about one bolt every 3.3 seconds.
        if (Random.value <= 0.005f)
        {
            // The random point lies in a box from -3 to 15 on x and 0 to 7.5 on y, in thunderBG's
            // local space.
            float _posX = Random.Range(-3f, 15f);
            float _posY = Random.Range(0, 7.5f);
            Vector2 _pos = new Vector2(_posX, _posY);
            GameObject _thunder = Instantiate(thunder, thunderBG);
            _thunder.transform.localPosition = _pos;
        }
    }

    #endregion

    private void skipStory()
    {
        // The isSkiped guard loads the ending only once, even when the button, the gauge and the
        // aside's end all reach this method.
        if (isSkiped)
        {
            return;
        }
        isSkiped = true;
        // Stops the running story coroutine, so no further dialogue or fight step runs while the
        // next level loads.
        StopAllCoroutines();
        GameManager.Instance.GoLevel("Ending", true, LoadMode.Smart, false);
    }
    protected override void Start()
    {
        base.Start();
        #region 背景音乐&音效初始化
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.PlayBGM("bgm_start", true);
        AudioManager.Instance.StopEA();
        AudioManager.Instance.PlayEA("s_raining", true);
        #endregion
        #region 雷电控制
        // Needs an active object named "Mid" in the scene; if there is none, reading .transform
        // throws.
        thunderBG = GameObject.Find("Mid").transform;
        #endregion

        #region 剧情控制
        // Input stays locked for the whole story; this class never unlocks it, and both ways out
        // load the Ending level.
        GameManager.Instance.isControlLock = true;
        storyStep = 0;
        showStory(storyStep);
        #endregion
    }

    /// <summary>
    /// This is a hold-to-skip gauge. Each OnGUI call with the key held adds 0.005 to fillAmount, so
    /// 200 calls fill it, and releasing the key resets it to 0. OnGUI can run several times per
    /// frame, so the fill speed depends on how many events arrive, not on elapsed time.
    /// </summary>
    protected virtual void OnGUI()
    {
        #region 跳过剧情
        // With no gauge image assigned, only the button click can skip.
        if (skip.keepBtn == null)
        {
            return;
        }
        if (isSkiped)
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
            // Clamped to exactly 1, so the early return above stops later calls from calling
            // skipStory again.
            skip.keepBtn.fillAmount = 1;
            skipStory();
        }
        #endregion
    }

    #region 开场故事
    /// <summary>
    /// Only one story step runs at a time. The previous coroutine is stopped first, which also
    /// happens when step 7 calls this from inside its own coroutine.
    /// </summary>
    private void showStory(int _n)
    {
        if (storyRoutine != null)
        {
            StopCoroutine(storyRoutine);
        }
        storyRoutine = StartCoroutine(storyLine(_n));
    }
    /// <summary>
    /// Each step is one coroutine run. Dialogue steps end right after their bubble appears, and the
    /// bubble's clickAct starts the next step. Any number outside 0 to 9 ends at once.
    /// </summary>
    private IEnumerator storyLine(int _step)
    {
        string _txt;
        switch (_step)
        {
            case 0:
                // Waits for the end of the frame and then 1 second after the crouch animation
                // starts, before the first line appears.
                yield return new WaitForEndOfFrame();
                bloodFox.setAnim("Crouch");
                yield return new WaitForSeconds(1f);
                #region 剧情台词
                _txt = lang.DL15_01;
                addDialoge(_txt, "bloodFox").clickAct = () =>
                {
                    showStory(1);
                };
                #endregion
                break;
            case 1:
                #region 剧情台词
                _txt = lang.DL15_02;
                addDialoge(_txt, "bloodFox").clickAct = () =>
                {
                    showStory(2);
                };
                #endregion
                break;
            case 2:
                #region 剧情台词
                _txt = lang.DL15_03;
                addDialoge(_txt, "will").clickAct = () =>
                {
                    showStory(3);
                };
                #endregion
                break;
            case 3:
                #region 剧情台词
                _txt = lang.DL15_04;
                addDialoge(_txt, "will").clickAct = () =>
                {
                    showStory(4);
                };
                #endregion
                break;
            case 4:
                #region 剧情台词
                _txt = lang.DL15_05;
                addDialoge(_txt, "bloodFox").clickAct = () =>
                {
                    showStory(5);
                };
                #endregion
                break;
            case 5:
                #region 剧情台词
                _txt = lang.DL15_06;
                addDialoge(_txt, "will").clickAct = () =>
                {
                    showStory(6);
                };
                #endregion
                break;
            case 6:
                #region 剧情台词
                _txt = lang.DL15_07;
                addDialoge(_txt, "bloodFox").clickAct = () =>
                {
                    showStory(7);
                };
                #endregion
                break;
            #region 故事精彩片段
            case 7:
                // This step creates no new bubble, so the last dialogue is removed by hand before
                // the fight plays.
                if (dialoge != null)
                {
                    Destroy(dialoge.gameObject);
                }
                #region 重力一击一击！！！
                bloodFox.setAnim("Attack_3");
                player.setAnim("RiseDragon");
                // Each frame the fox moves at -15 and the player at +12 units/s on x, with
                // vertical speed kept, until they are within 2 units. If the fox starts 20 units
                // to the right, they close at 27 units/s and meet after about 0.67 seconds.
                while (Mathf.Abs(bloodFox.transform.position.x - player.transform.position.x) > 2)
                {
                    bloodFox.MyRB.velocity = new Vector2(-15f, bloodFox.MyRB.velocity.y);
                    player.MyRB.velocity = new Vector2(12f, player.MyRB.velocity.y);
                    yield return null;
                }
                #endregion
                bloodFox.MyRB.velocity = Vector2.zero;
                #region A0一击出 特效！
                GameObject hitRes = Instantiate(EffectManager.Instance.HitEff_0);
                EffectBase hitBase = hitRes.GetComponent<EffectBase>();
                hitBase.inCache = false;
                // The hit effect appears 1.5 units right of and 2 units above the player, at
                // double scale.
                hitRes.transform.position = new Vector2(player.transform.position.x + 1.5f, player.transform.position.y + 2);
                hitRes.transform.localScale = Vector2.one * 2f;
                #endregion

                GameManager.Instance.shakeCamera(3f, 3f, 0.005f);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.hit_2, null, false);

                #region  还我头子❗❗❗
                bloodFox.setAnim("FallFly");
                AudioManager.Instance.PlaySE2(AudioManager.Instance.fox_die, null, false);
                #endregion
                // The fox is launched up and to the right with its collider off, so nothing stops
                // its fall. The loop waits until it drops below y -7 and then destroys it.
                bloodFox.MyRB.velocity = new Vector2(5f, 12f);
                bloodFox.MyCollider.enabled = false;
                while (bloodFox.transform.position.y > -7f)
                {
                    yield return null;
                }
                Destroy(bloodFox.gameObject);
                // Pauses 1 second after the fox is gone, then starts step 8 through showStory.
                yield return new WaitForSeconds(1f);
                showStory(8); 
                #endregion
                break;
            case 8:
                player.setAnim("SetPose");
                #region 剧情台词
                _txt = lang.DL15_08;
                addDialoge(_txt, "will").clickAct = () =>
                {
                    showStory(9);
                };
                #endregion 
                break;
            #region 故事精彩片段
            case 9:
                if (dialoge != null)
                {
                    Destroy(dialoge.gameObject);
                }
                // Rain ambience and lightning both stop before the closing narration.
                AudioManager.Instance.StopEA();
                isStopThunder = true;
                yield return new WaitForSeconds(0.5f);

                Aside aside9 = Instantiate(EffectManager.Instance.Aside, anyCanvas).GetComponent<Aside>();
                // The aside stays for 5 seconds and cannot be skipped. Its endAct calls skipStory,
                // so the natural ending and a manual skip both go through the same guarded load.
                aside9.stayTime = 5f;
                #region 剧情台词
                _txt = lang.DL15_09;
                aside9.msg = _txt;
                #endregion
                aside9.enableSkip = false;
                aside9.endAct = () =>
                {
                    skipStory();
                };
                #endregion
                break;
            default:
                yield break;
        }
    }
    /// <summary>
    /// Destroys any existing bubble so only one is on screen, then creates a new one under
    /// anyCanvas. For "bloodFox" the bubble starts at the fox's screen position and ends 120 px to
    /// the right at height 100. For "will" it starts at the player and ends 120 px to the left at
    /// height 80. Any other key gives a nameless left-aligned bubble. The returned Dialoge lets
    /// callers attach clickAct.
    /// </summary>
    private Dialoge addDialoge(string msg, string who = "", float vx = 10000, float vy = 10000)
    {

        if (dialoge != null)
        {
            Destroy(dialoge.gameObject);
        }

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
