using UnityEngine;

/// <summary>
/// 剧情基类
/// Base of the cutscene scripts (Story_1 .. Story_4). It gathers what every cutscene
/// needs in Awake, keeps the language pack current, and offers the plotStep helpers: click()
/// for the dialogue waits and waitToStep() for the timed waits.
/// </summary>
public class StoryBase : MonoBehaviour
{
    protected LangPack lang;
    protected Transform anyCanvas;      //对话、旁白的画布
    protected CameraMove cam;           //主摄像机
    protected Dialoge dialoge;          //当前的对话框
    protected bool isSkiped;            //剧情是否已跳过

    // plotStep is the current step of an Update-driven cutscene. A dialogue step sets it to -1
    // and keeps the step that follows the click in _plotStep.
    protected int plotStep;
    protected int _plotStep;
    protected float timer;

    /// <summary>
    /// The cutscenes start from their own Awake, so everything here is ready before they run.
    /// </summary>
    protected virtual void Awake()
    {
        lang = GameManager.Instance.myLangPack;
        anyCanvas = GameObject.FindWithTag("AnyCanvas").transform;
        cam = Camera.main.GetComponent<CameraMove>();
        plotStep = 0;
        timer = 0;
        // The cutscene moves the actors itself (player.h, setAnim); the keys must not move them meanwhile.
        GameManager.Instance.isControlLock = true;
    }

    protected void OnEnable()
    {
        GameManager.LANGSWITCH += langChange;
    }

    protected void OnDisable()
    {
        GameManager.LANGSWITCH -= langChange;
        GameManager.Instance.isControlLock = false;
    }

    void langChange()
    {
        lang = GameManager.Instance.myLangPack;
    }

    /// <summary>
    /// True on the frame the player moves on from a bubble that has finished typing: the same
    /// input Dialoge itself listens to (left mouse or the light attack key).
    /// </summary>
    protected bool click()
    {
        if (dialoge == null || !dialoge.canSkip || dialoge.freezeActClick)
        {
            return false;
        }
        return Input.GetMouseButtonDown(0) || Input.GetKeyDown(GameManager.Instance.myKeymap.LightAtk);
    }

    /// <summary>
    /// Called every frame of a waiting step: once sec seconds have passed, goes on to step next.
    /// </summary>
    protected void waitToStep(float sec, int next)
    {
        if ((timer += Time.unscaledDeltaTime) >= sec)
        {
            timer = 0;
            plotStep = next;
        }
    }
}
