/*
 * Shows the stage title card. Start fills in the stage number and level name. langChange swaps in
 * the localized title sprites and their sizes and positions, on enable and on every
 * GameManager.LANGSWITCH. Update fades and grows the card after four seconds until it destroys
 * itself.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class StageStart : MonoBehaviour
{
    #region 基础元件

    public NumberArt number;
    public CanvasGroup canvasGroup;
    public TextMeshProUGUI text;
    public int stageNumber;
    public string lvName;

    #region 动画文字
    [Header("动画文字")]
    public Image stageFont;
    public Image letFont;
    public Image revengeFont;
    public Transform letFontBox;
    public Transform revengeFontBox;
    #endregion

    private float timer;

    #endregion

    #region 语言相关
    LangPack lang;
    private void OnEnable()
    {
        langChange();
        GameManager.LANGSWITCH += langChange;
    }
    private void OnDisable()
    {
        GameManager.LANGSWITCH -= langChange;
    }
    #endregion
    void Start()
    {
        number.number = stageNumber;
        number.showNumber();
        text.text = lvName;
    }

    void langChange()
    {
        lang = GameManager.Instance.myLangPack;

        stageFont.sprite = lang.stage_stage;
        letFont.sprite = lang.stage_lets;
        revengeFont.sprite = lang.stage_revenge;

        // Resized after each sprite swap so every image takes the new sprite's pixel size before
        // being positioned.
        stageFont.SetNativeSize();
        letFont.SetNativeSize();
        revengeFont.SetNativeSize();

        stageFont.transform.localPosition = lang.stage_stagePos;
        number.transform.localPosition = lang.stage_numberPos;
        letFontBox.localPosition = lang.stage_letsPos;
        revengeFontBox.localPosition = lang.stage_revengePos;
        #region 语言字体
        text.font = lang.lang_Font;//设置语言文字字体
        #endregion
    }
    // Update is called once per frame
    void Update()
    {
        // Uses unscaled time, so the card also runs while time is paused. After 4 seconds each
        // frame removes 0.05 alpha and grows the scale by 3%, so from full alpha it fades in about
        // 20 frames and ends about 1.8 times larger.
        if ((timer += Time.unscaledDeltaTime) >= 4f)
        {
            canvasGroup.alpha -= 0.05f;
            transform.localScale += transform.localScale * 0.03f;
            if (canvasGroup.alpha <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
