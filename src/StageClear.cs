/*
 * Shows the end-of-stage report: after an intro animation chosen by stage number, the report fades
 * in with values passed in as strings, and its buttons move on to the next stage, open upgrades,
 * quit, retry or submit the score. A nowStageNum of -1 switches to the survival layout, with
 * survival labels, a background tinting to red, and retry instead of continue. OnEnable hooks the
 * buttons and the language event and loads the language pack before Start reads it, and
 * isReportShow holds back the keyboard shortcut in Update until the fade-in finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;
using TMPro;

public class StageClear : MonoBehaviour
{
    [Header("动画系统")]
    public Animator anim;
    public Animator finalanim;
    public CanvasGroup report;

    [Header("按钮容器")]
    public Button continueBtn;
    public Button upgradeBtn;
    public Button quitBtn;
    public Button tryBtn;
    public Button submitBtn;

    [Header("结果容器")]
    public TextMeshProUGUI leftLife;
    public TextMeshProUGUI clearTime;
    public TextMeshProUGUI score;
    public TextMeshProUGUI useItem;
    public TextMeshProUGUI destroyItem;
    public TextMeshProUGUI hurtTime;
    public TextMeshProUGUI maxCombo;
    public TextMeshProUGUI PDefence;
    public Image backImg;
    public Material mat;

    /// <summary>
    /// Result values arrive as preformatted strings and are copied into the text fields in Start
    /// without conversion.
    /// </summary>
    [Header("传递参数")]
    public string _leftLife;
    public string _clearTime;
    public string _greatClearTime;
    public string _score;
    public string _useItem;
    public string _destroyItem;
    public string _hurtTime;
    public string _maxCombo;
    public string _PDefence;
    public string _evaluate;
    public float _dieTime;
    public string _surWave;
    public string _killEnemys;
    public int _comboLv;

    [Header("通用参数")]
    public Image evaluateImg;
    public Image leftLifeTxt;
    public Image clearTimeTxt;
    public Image destroyItemTxt;

    /// <summary>
    /// Must be in the same order as GameManager.evaluateStr, since Start picks a sprite by the
    /// index _evaluate has there.
    /// </summary>
    public Sprite[] evaluateArr;

    public Image titleShow;

    public int nowStageNum;
    public int nextStageNum;

    private bool isReportShow = false;

    private LangPack lang;
    public TextMeshProUGUI quitBtnText;
    public TextMeshProUGUI upgradeBtnText;
    public TextMeshProUGUI tryBtnText;
    public TextMeshProUGUI continueBtnText;
    public TextMeshProUGUI submitBtnText;
    public TextMeshProUGUI submitScoreTxt;
    public Transform itemList;
    public Transform valueList;

    /// <summary>
    /// Score captured when the panel is enabled; Start shows it in the submit field.
    /// </summary>
    private int upscore;

    void OnEnable()
    {
        continueBtn.onClick.AddListener(nextStage);
        upgradeBtn.onClick.AddListener(openUpgrade);
        quitBtn.onClick.AddListener(quitConfirm);
        tryBtn.onClick.AddListener(tryConfirm);
        submitBtn.onClick.AddListener(submitScore);
        // Runs before Start, so lang is already set when Start reads its sprites.
        langChange();
        GameManager.LANGSWITCH += langChange;
        GameManager.Instance.openUI(this.gameObject);
        isReportShow = false;
        upscore = HeroState.State.score;
    }

    private void OnDisable()
    {
        continueBtn.onClick.RemoveListener(nextStage);
        upgradeBtn.onClick.RemoveListener(openUpgrade);
        quitBtn.onClick.RemoveListener(quitConfirm);
        tryBtn.onClick.RemoveListener(tryConfirm);
        submitBtn.onClick.RemoveListener(submitScore);
        GameManager.LANGSWITCH -= langChange; 
        GameManager.Instance.closeUI(this.gameObject);
        isReportShow = false;
    }

    void Start()
    {
        mat = backImg.material;
        // Started before the level-data check, so the intro animation and report fade-in still run
        // when Start returns early.
        StartCoroutine("checkReport");

        if(!GameManager.Instance.getLevelData()){
            Debug.Log("<color=red>未发现关卡管理器</color>");
            return;
        }
        submitScoreTxt.text = upscore.ToString();
        // -1 selects the survival layout.
        if (nowStageNum == -1)
        {
            titleShow.sprite = lang.stage_survivalStats;
            leftLifeTxt.sprite = lang.report_survivalRound;
            clearTimeTxt.sprite = lang.report_survivalTime;
            destroyItemTxt.sprite = lang.report_enemyBeat;
            evaluateImg.gameObject.SetActive(false);

            backImg.gameObject.SetActive(true);

            StartCoroutine("changeColor");
            leftLife.text = this._surWave;
            clearTime.text = this._clearTime;
            destroyItem.text = this._killEnemys;
            upgradeBtn.gameObject.SetActive(false);
            continueBtn.gameObject.SetActive(false);
            tryBtn.gameObject.SetActive(true);
            quitBtn.gameObject.SetActive(true);
            submitBtn.gameObject.SetActive(true);
            // Order matters: submit copies the quit button's old spot before quit moves onto
            // continue's, and retry takes upgrade's, so the visible buttons shift right.
            submitBtn.transform.localPosition = quitBtn.transform.localPosition;
            //使按钮靠右显示
            quitBtn.transform.localPosition = continueBtn.transform.localPosition;
            tryBtn.transform.localPosition = upgradeBtn.transform.localPosition;
        }
        else
        {
            leftLifeTxt.sprite = lang.report_currentHealth;
            clearTimeTxt.sprite = lang.report_clearTime;
            destroyItemTxt.sprite = lang.report_destroyObjects;
            titleShow.sprite = lang.stage_clearB;
            leftLife.text = this._leftLife;
            // The two strings are joined without a separator.
            clearTime.text = this._clearTime + this._greatClearTime;
            destroyItem.text = this._destroyItem;
            upgradeBtn.gameObject.SetActive(true);
            continueBtn.gameObject.SetActive(true);
            quitBtn.gameObject.SetActive(true);
            tryBtn.gameObject.SetActive(false);

            submitBtn.gameObject.SetActive(true);

            submitBtn.transform.localPosition = quitBtn.transform.localPosition;
            quitBtn.transform.localPosition = tryBtn.transform.localPosition;//为了靠右显示
        }

        this.score.text = this._score;
        this.useItem.text = this._useItem;
        // A positive _dieTime appends the localized death-time text formatted with that value;
        // zero or less shows the hurt count alone.
        if (_dieTime > 0)
        {
            this.hurtTime.text = this._hurtTime + string.Format(lang.report_dieTime,_dieTime);
        }
        else
        {
            this.hurtTime.text = this._hurtTime;
        }
        this.maxCombo.text = this._maxCombo;
        this.PDefence.text = this._PDefence;
        // IndexOf gives the position of the grade in evaluateStr, which picks the sprite at the
        // same position.
        evaluateImg.sprite = evaluateArr[GameManager.evaluateStr.IndexOf(_evaluate)];
        evaluateImg.SetNativeSize();
    }

    void Update()
    {
        // Releasing the Berserk key acts as the default button only once the report has fully
        // faded in and this panel is the topmost UI: retry in survival, next stage otherwise.
        if(Input.GetKeyUp(GameManager.Instance.myKeymap.Berserk) && GameManager.Instance.isLastUI(this.gameObject) && isReportShow){
            if (nowStageNum == -1)
            {
                tryConfirm();
            }
            else
            {
                nextStage();
            }
        }
    }

    IEnumerator changeColor()
    {
        // Starts from white and moves 5% of the remaining distance toward red each frame, e.g.
        // green goes 1, 0.95, 0.9025; the loop ends when Unity's approximate Color comparison
        // matches, and the last set snaps to exact red.
        mat.SetColor("_Color",Color.white);
        Color targetColor = Color.red;
        while (mat.GetColor("_Color") != targetColor)
        {

            Color color = mat.GetColor("_Color");
            color = Color.Lerp(color, targetColor, 0.05f);
            mat.SetColor("_Color", color);
            yield return null;
        }
        mat.SetColor("_Color", targetColor);
    }

    IEnumerator checkReport()
    {
        // Survival skips the intro; stage 14 shows the finalanim object for four seconds and other
        // stages the anim object for two, before each plays its second clip from the start.
        switch (nowStageNum)
        {
            case -1:
                break;
            case 14:
                finalanim.gameObject.SetActive(true);
                yield return new WaitForSecondsRealtime(4f);
                finalanim.Play("finanim2", 0, 0f);

                break;
            default:
                anim.gameObject.SetActive(true);
                yield return new WaitForSecondsRealtime(2f);
                anim.Play("StageClear2", 0, 0f);
                break;
        }
        yield return new WaitForSecondsRealtime(0.5f);
        // Hides the object two levels above anim, taking the intro off screen, then starts the
        // report fully transparent.
        anim.transform.parent.parent.gameObject.SetActive(false);
        report.alpha = 0;
        report.gameObject.SetActive(true);
        // Stopping first keeps a repeated call from running two medal coroutines at once.
        StopCoroutine("showComboLv");
        StartCoroutine("showComboLv");
        // Adds 0.05 alpha per frame, so the fade takes about 20 frames; the final assignment pins
        // alpha at exactly 1.
        while (report.alpha < 1)
        {
            report.alpha += 0.05f;
            yield return null;
        }
        report.alpha = 1;
        isReportShow = true;
    }

    private void langChange()
    {
        // Re-run on every LANGSWITCH event, reapplying sprites, button texts, list positions and
        // fonts from the current language pack.
        lang = GameManager.Instance.myLangPack;
        Image clearAImg = anim.GetComponent<Image>();
        clearAImg.sprite = lang.stage_clearA;        
        clearAImg.SetNativeSize();
        Image congraulationImg = finalanim.GetComponent<Image>();
        congraulationImg.sprite = lang.stage_congratulations;
        congraulationImg.SetNativeSize();
        titleShow.sprite = lang.stage_clearB;
        titleShow.SetNativeSize();
        quitBtnText.text = lang.pause_quit;
        upgradeBtnText.text = lang.pause_upgrade;
        tryBtnText.text = lang.pause_try;
        continueBtnText.text = lang.pause_continue2;
        submitBtnText.text = lang.pause_submit;
        itemList.localPosition = lang.report_itemPos;
        valueList.localPosition = lang.reprot_valuePos;

        // Labels are matched by child object name; an unmatched name keeps its sprite but is still
        // resized.
        foreach (Image i in itemList.GetComponentsInChildren<Image>())
        {
            switch (i.name)
            {
                case "LeftLife_surRound":
                    i.sprite = lang.report_currentHealth;
                    break;
                case "ClearTime_surTime":
                    i.sprite = lang.report_clearTime;
                    break;
                case "UseItem":
                    i.sprite = lang.report_useItem;
                    break;
                case "DestoryItem_killEnemy":
                    i.sprite = lang.report_destroyObjects;
                    break;
                case "HurtTime":
                    i.sprite = lang.report_hurt;
                    break;
                case "MaxCombo":
                    i.sprite = lang.report_maxCombo;
                    break;
                case "PDefence":
                    i.sprite = lang.report_justDefense;
                    break;
                case "Score":
                    i.sprite = lang.report_score;
                    break;
            }
            i.SetNativeSize();
        }
        quitBtnText.font = upgradeBtnText.font = tryBtnText.font = continueBtnText.font = submitBtnText.font = lang.lang_Font;
        foreach (TextMeshProUGUI i in valueList.GetComponentsInChildren<TextMeshProUGUI>())
        {
            i.font = lang.lang_Font;
        }
    }

    IEnumerator showComboLv()
    {
        // Waits for the end of the frame so maxCombo's text bounds reflect the text set in Start
        // before the medal is placed beside it.
        yield return new WaitForEndOfFrame();
        if (_comboLv > 0)
        {
            string medalType = "Medal";
            // Level 1 gives Medal, 2 MedalS, 3 and 4 MedalG; levels above 4 keep the default
            // Medal.
            switch (_comboLv)
            {
                case 1:
                    medalType = "Medal";
                    break;
                case 2:
                    medalType = "MedalS";
                    break;
                case 3:
                    medalType = "MedalG";
                    break;
                case 4:
                    medalType = "MedalG";
                    break;
            }
            Animator medal = Instantiate(EffectManager.Instance.Medal, maxCombo.transform.parent).GetComponent<Animator>();
            // Places the medal 20 units right of the text's end, on the same row.
            Vector2 position = new Vector2(maxCombo.transform.localPosition.x + maxCombo.textBounds.size.x + 20, maxCombo.transform.localPosition.y);
            medal.transform.localPosition = position;
            medal.Play(medalType);
            // At level 4 or higher a second medal of the same type sits another 20 units to the
            // right, e.g. level 5 shows two Medal animations.
            if (_comboLv >= 4)
            {
                Animator medal2 = Instantiate(EffectManager.Instance.Medal, maxCombo.transform.parent).GetComponent<Animator>();
                medal2.transform.localPosition = position + Vector2.right * 20;
                medal2.Play(medalType);
            }
        }
    }

    void nextStage(){
        // Next stage 15 loads Level_15 directly and saves when a data slot name is set; any other
        // number hands both stage numbers to the level panel in auto mode and opens the story
        // panel.
        if (nextStageNum == 15)
        {
            GameManager.Instance.GoLevel("Level_15", true, LoadMode.Smart, false);
            if (HeroState.State.dataSlot != "")
            {
                GameManager.Instance.saveGameData();
            }
        }
        else
        {
            SelectLevel panel = GameManager.Instance.levelPanel;
            panel.autoMode = true;
            panel.autoNextStage = nextStageNum;
            panel.autoNowStage = nowStageNum;
            GameManager.Instance.OP_Panel("Btn_Story");
        }
        // The panel destroys itself in either branch.
        Destroy(gameObject);
    }

    void openUpgrade(){
        GameManager.Instance.OP_Panel("Btn_Upgrade");
    }

    void quitConfirm(){
        GameManager.Instance.GoLevel("Main", true, LoadMode.Smart, false);
        GameManager.Instance.lastSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        Destroy(this.gameObject);
    }

    void tryConfirm()
    {
        // Retry reloads the saved slot, resets game values, restores the score to lastScore, then
        // reloads the active scene.
        GameManager.Instance.loadGameData(HeroState.State.dataSlot);
        GameManager.Instance.InitGameValue();
        HeroState.State.score = HeroState.State.lastScore;
        GameManager.Instance.GoLevel(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, true, LoadMode.Smart, false);
        Destroy(this.gameObject);
    }

    public void submitScore()
    {
        GameManager.Instance.submitScore(this.gameObject);
        // Hiding the button prevents a second submission from this panel.
        submitBtn.gameObject.SetActive(false);
    }
}
