/*
 * Keeps the hero HUD in sync by reacting to string-keyed signals sent through the static
 * HeroState.setUI event and reading current values from HeroState.State. OnEnable subscribes and
 * OnDisable unsubscribes, so only an enabled HUD is refreshed. Label text and font follow
 * GameManager's language pack on enable and on every LANGSWITCH. Start paints score and exp once;
 * the bars wait for their own signals.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HeroStateUI : MonoBehaviour
{
    public TextMeshProUGUI myScoreText;
    public TextMeshProUGUI myExpText;
    public TextMeshProUGUI myScoreName;
    public TextMeshProUGUI myExpName;
    public BarSet hpBar;
    public BarSet mpBar;
    public BarSet gunBar;
    public BarSet swordBar;
    public Animator gunBarAnim;
    public PowAction powBar;
    public WeaponPanel weaponPanel;

    [Header("血条相关UI")]
    public Sprite[] hpBG;
    public Sprite[] hpBarImg;
    public Sprite[] hpBarMidImg;

   
    [Header("蓝条相关UI")]
    public Sprite[] mpBG;
    public Sprite[] mpBarImg;
    public Sprite[] mpBarMidImg;

  
    [Header("怒气条相关UI")]
    public Sprite[] berserkBG;
    public Image berserkBordeImg;
    public Image berserkStripImg;

    private LangPack lang;
    

    // ===== Unity 生命周期：UI 的自维护 =====

    private void OnEnable()
    {
        // UI 只订阅“UI刷新信号”，不订阅底层游戏逻辑
        HeroState.setUI += setHeroUI;
        // Called before subscribing so the labels are correct at once, which needs
        // GameManager.Instance to exist by then.
        langChange();
        GameManager.LANGSWITCH += langChange;
    }

    private void OnDisable()
    {
        // Static events keep their handlers, so without this a disabled or destroyed HUD would
        // still be called.
        HeroState.setUI -= setHeroUI;
        GameManager.LANGSWITCH -= langChange;
    }

    private void Start()
    {
        // 首次进入游戏时，用当前状态刷一次 UI
        setHeroUI("score", HeroState.State.score);
        setHeroUI("exp", HeroState.State.exp);
    }

    // ===== 语言相关 =====
    private void langChange()
    {
        lang = GameManager.Instance.myLangPack;
        myScoreName.text = lang.lang_score;
        myExpName.text = lang.lang_exp;
        // The chained assignment gives both labels the same font.
        myScoreName.font = myExpName.font = lang.lang_Font;
    }

    // ===== UI 刷新入口 =====
    /// <summary>
    /// 所有血条/蓝条/经验/分数 UI 的刷新入口
    /// </summary>
    private void setHeroUI(string type, int n)
    {
        // The meaning of n depends on the key: the shown value for score and exp, a sprite tier
        // for the hp and mp bars, an index into powSlotLevelArr for the pow bar, unused for the
        // weapon keys. An unmatched key does nothing.
        switch (type)
        {
            case "score":
                myScoreText.text = string.Format("{0}", n);
                break;

            case "exp":
                myExpText.text = string.Format("{0}", n);
                break;

            case "setHeroHpBar":
                Image hpBgImg_Cur = hpBar.GetComponent<Image>();
                // Children are found by name, so renaming them in the prefab breaks this case.
                Image hpBarImg_Main = hpBar.transform.Find("bar").GetComponent<Image>();
                Image hpBarImg_Mid = hpBar.transform.Find("midBar").GetComponent<Image>();

                // n indexes all three arrays, so tier 2 needs at least three sprites in each.
                hpBgImg_Cur.sprite = hpBG[n];
                hpBarImg_Main.sprite = hpBarImg[n];
                hpBarImg_Mid.sprite = hpBarMidImg[n];

                // Each tier's sprite keeps its own pixel size, so bar sizes can change between
                // tiers.
                hpBgImg_Cur.SetNativeSize();
                hpBarImg_Main.SetNativeSize();
                hpBarImg_Mid.SetNativeSize();

                // Runs after the sprite swap so the new art shows current hp against maxHp.
                hpBar.initBar(HeroState.State.hp, HeroState.State.maxHp);
                break;

            case "setHeroMpBar":
                Image mpBgImg_Cur = mpBar.GetComponent<Image>();
                Image mpBarImg_Main = mpBar.transform.Find("mpBar").GetComponent<Image>();
                Image mpBarImg_Mid = mpBar.transform.Find("mpMidBar").GetComponent<Image>();

                mpBgImg_Cur.sprite = mpBG[n];
                mpBarImg_Main.sprite = mpBarImg[n];
                mpBarImg_Mid.sprite = mpBarMidImg[n];

                mpBgImg_Cur.SetNativeSize();
                mpBarImg_Main.SetNativeSize();
                mpBarImg_Mid.SetNativeSize();

                mpBar.initBar(HeroState.State.mp, HeroState.State.maxMp);

                // The mp tier also picks the berserk frame, so berserkBG must be as long as the mp
                // arrays.
                berserkBordeImg.sprite = berserkBG[n];
                berserkBordeImg.SetNativeSize();
                // Must follow SetNativeSize: a 206-wide border gives a 200-wide strip, and the
                // height is kept.
                berserkStripImg.rectTransform.sizeDelta =
                    new Vector2(
                        berserkBordeImg.rectTransform.sizeDelta.x - 6f,
                        berserkStripImg.rectTransform.sizeDelta.y
                    );
                break;

            case "setHeroPowBar":
                powBar.initPowBar(HeroState.State.pow, HeroState.State.powSlotLevelArr[n]);
                break;

            case "setArmState":
                weaponPanel.refreshIconDisplay();
                break;

            case "setGunState":
                weaponPanel.refreshIconDisplay();
                break;

            case "neckLace":
                weaponPanel.refreshIconDisplay();
                break;

            case "setHeroSwordBar":
                // Durability is set before the weapon icons are refreshed.
                swordBar.initBar(HeroState.State.swordDurableNow, HeroState.State.swordDurableMax);
                weaponPanel.refreshIconDisplay();
                break;
        }
    }
}
