/*
 * Drives the stage-select map: a row of difficulty buttons picks which clear-report list is used,
 * and that list decides which stage points show, with their results and the next playable stage.
 * Clicking a point, or auto mode, moves a focus frame onto it with a coroutine, then opens the
 * stage-entry box. The box types out the stage title character by character before the stage can
 * be entered, which loads the scene for `GameManager.Instance.selectStageID`. All visible text and
 * fonts are refreshed from the current language pack on enable and on every
 * `GameManager.LANGSWITCH`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectLevel : PanelBase
{
    public Button upBtn;
    public Button easyBtn;
    public Button normalBtn;
    public Button hardBtn;
    public Button expertBtn;
    public Button stageBackBtn;
    public Button stageEntryBtn;
    public Button stageEntryImgBtn;
    public LevelPoint[] pathList;
    public TextMeshProUGUI tipTxt;
    public TextMeshProUGUI titleTxt;
    public TextMeshProUGUI entryTipTxt;
    public Transform selectBoard;
    public Transform typeFlag;
    public Transform scanAnim;
    public RectTransform focusTrans;
    public GameObject stageEntry;
    public GameObject focusMask;
    public TextMeshProUGUI stageName;
    public Image stageImg;
    public Image entryTipBG;
    Animator stagetImgAnim;
    public Sprite[] stageImgArr;
    /// <summary>
    /// When true, the panel hides its menu and buttons and only animates the focus from stage
    /// `autoNowStage` to `autoNextStage`. Both are 1-based stage numbers, so `autoNextStage` of 3
    /// targets the child named "Stage_2". `OnDisable` resets this flag, so it must be set again
    /// before each enable.
    /// </summary>
    public bool autoMode = false;
    public int autoNextStage = 0;
    public int autoNowStage = 0;
    /// <summary>
    /// Set only at the end of `typeStageName`; gates the keyboard shortcut in `Update` so a stage
    /// cannot be entered while its title is still being typed.
    /// </summary>
    bool isShowOver = false;

    private LangPack lang;
    private string[] tipContant;

    protected override void OnEnable()
    {
        base.OnEnable();
        langChange();
        // Runs after `langChange` so `lang` is already loaded when auto mode calls `moveFocusTo`
        // and later `typeStageName`.
        modeDisplay(autoMode);
        isShowOver = false;
        // Subscribed here and removed in `OnDisable`, so repeated enables do not stack handlers.
        GameManager.LANGSWITCH += langChange;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        autoMode = false;
        isShowOver = false;
        GameManager.LANGSWITCH -= langChange;
    }
    void langChange()
    {
        lang = GameManager.Instance.myLangPack;
        tipContant = lang.tipContant;
        titleTxt.text = lang.map_title;
        entryTipTxt.text = lang.map_entryTip;
        titleTxt.font = entryTipTxt.font = lang.lang_Font;
        // Button captions are matched by GameObject name under "winPanel"; buttons with other
        // names keep their text.
        foreach (var item in transform.Find("winPanel").GetComponentsInChildren<Button>())
        {
            switch (item.name)
            {
                case "easy":
                    var easyTxt = item.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();
                    easyTxt.text = lang.map_easy;
                    easyTxt.font = lang.lang_Font;
                    break;
                case "normal":
                    var normalTxt = item.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();
                    normalTxt.text = lang.map_normal;
                    normalTxt.font = lang.lang_Font;
                    break;
                case "hard":
                    var hardTxt = item.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();
                    hardTxt.text = lang.map_hard;
                    hardTxt.font = lang.lang_Font;
                    break;
                case "expert":
                    var expertTxt = item.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();
                    expertTxt.text = lang.map_expert;
                    expertTxt.font = lang.lang_Font;
                    break;
                case "upBtn":
                    var upTxt = item.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();
                    upTxt.text = lang.map_upgrade;
                    upTxt.font = lang.lang_Font;
                    break;
                case "backBtn":
                    var backTxt = item.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();
                    backTxt.text = lang.map_back;
                    backTxt.font = lang.lang_Font;
                    break;
                default:
                    break;
            }
        }
        var enterTxt = stageEntryBtn.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();
        var stageBackTxt = stageBackBtn.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();
        enterTxt.text = lang.map_entryStage;
        enterTxt.font = lang.lang_Font;
        stageBackTxt.text = lang.map_back;
        stageBackTxt.font = lang.lang_Font;
        tipTxt.font = stageName.font = lang.lang_Font;
        // Started last because the background size depends on the text set just above.
        StartCoroutine(fixBG());
    }

    IEnumerator fixBG()
    {
        // Waiting until the end of the frame lets TextMeshPro lay out the new string, so
        // `textBounds` measures the current text and not the previous language's.
        yield return new WaitForEndOfFrame();
        // Pads the background by 20 horizontally and 10 vertically around the measured text.
        entryTipBG.rectTransform.sizeDelta = new Vector2(entryTipTxt.textBounds.size.x+20f,entryTipTxt.textBounds.size.y+10f);
    }

    void modeDisplay(bool _mode)
    {
        if (_mode == true)
        {
            titleTxt.gameObject.SetActive(false);
            upBtn.gameObject.SetActive(false);
            backBtn.gameObject.SetActive(false);
            easyBtn.gameObject.SetActive(false);
            normalBtn.gameObject.SetActive(false);
            hardBtn.gameObject.SetActive(false);
            expertBtn.gameObject.SetActive(false);
            selectBoard.gameObject.SetActive(false);
            tipTxt.gameObject.SetActive(false);
            entryTipBG.gameObject.SetActive(false);
            entryTipTxt.gameObject.SetActive(false);
            // In auto mode the focus area sits at the centre; manual mode shifts it 103 units left
            // to leave room for the menu.
            focusMask.transform.localPosition = Vector2.zero;
            // An `autoNextStage` of 0 means no target, so no focus movement is started.
            if (autoNextStage != 0)
            {
                moveFocusTo(focusMask.transform.Find("Stage_" + (autoNextStage - 1)).GetComponent<LevelPoint>());
            }
        }
        else
        {
            titleTxt.gameObject.SetActive(true);
            upBtn.gameObject.SetActive(true);
            backBtn.gameObject.SetActive(true);
            easyBtn.gameObject.SetActive(true);
            normalBtn.gameObject.SetActive(true);
            hardBtn.gameObject.SetActive(true);
            expertBtn.gameObject.SetActive(true);
            selectBoard.gameObject.SetActive(true);
            tipTxt.gameObject.SetActive(true);
            entryTipBG.gameObject.SetActive(true);
            entryTipTxt.gameObject.SetActive(true);
            focusMask.transform.localPosition = new Vector2(-103, 0);
        }
    }

    void Awake()
    {
        // Collects every `LevelPoint` child once; `getLvReport` later reads each point's stage
        // number from its name.
        pathList = transform.GetComponentsInChildren<LevelPoint>();
        stagetImgAnim = stageImg.GetComponent<Animator>();
        // Only normal, hard and expert get hover tips; easy is never locked.
        GameManager.Instance.AddEventTriggerTo(normalBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) => { goTips(normalBtn); });
        GameManager.Instance.AddEventTriggerTo(hardBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) => { goTips(hardBtn); });
        GameManager.Instance.AddEventTriggerTo(expertBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) => { goTips(expertBtn); });
        GameManager.Instance.AddEventTriggerTo(normalBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerExit, (e) => { removeTips(normalBtn); });
        GameManager.Instance.AddEventTriggerTo(hardBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerExit, (e) => { removeTips(hardBtn); });
        GameManager.Instance.AddEventTriggerTo(expertBtn.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerExit, (e) => { removeTips(expertBtn); });

        upBtn.onClick.AddListener(showUpgrade);
        easyBtn.onClick.AddListener(() =>
        {
            getLvReport(gameMode.Easy);
        });
        normalBtn.onClick.AddListener(() =>
        {
            getLvReport(gameMode.Normal);
        });
        hardBtn.onClick.AddListener(() =>
        {
            getLvReport(gameMode.Hard);
        });
        expertBtn.onClick.AddListener(() =>
        {
            getLvReport(gameMode.Expert);
        });
        stageBackBtn.onClick.AddListener(closeStageInfo);
        stageEntryBtn.onClick.AddListener(enterStage);
        stageEntryImgBtn.onClick.AddListener(enterStage);
    }
    protected override void Update()
    {
        base.Update();
        // Entry by keyboard needs the title typing to have finished and the entry box to be the
        // topmost UI.
        if (Input.GetKeyUp(GameManager.Instance.myKeymap.Berserk) && isShowOver && GameManager.Instance.isLastUI(stageEntry))
        {
            enterStage();
        }
    }
    public override void showMe(string type = "h")
    {
        base.showMe(type);
        getTips();
        // `getBtnShow` ends by calling `getLvReport`, so each showing rebuilds the map for the
        // current difficulty.
        getBtnShow();
    }

    void closeStageInfo()
    {
        GameManager.Instance.closeUI(stageEntry);
        stageEntry.SetActive(false);
    }
    void enterStage()
    {
        stageEntry.SetActive(false);
        gameObject.SetActive(false);
        AudioManager.Instance.PlaySE("s_MouseClick_Heavy");
        // Uses the stage ID stored by `showStage`, mapped through `StageSceneIndex` to a scene
        // index.
        GameManager.Instance.GoLevel(GameManager.StageSceneIndex[GameManager.Instance.selectStageID], true);
    }
    public override void hideMe(string type = "h")
    {
        // Always hides with "v", whatever `type` is passed.
        base.hideMe("v");
    }
    public void moveFocusTo(LevelPoint _target)
    {
        focusTrans.gameObject.SetActive(true);
        // Stops every coroutine on this panel, including an unfinished focus move, title typing or
        // `fixBG`, so only one focus move runs at a time.
        StopAllCoroutines();
        IEnumerator _moveFocusTo(LevelPoint _target)
        {
            if (autoMode)
            {
                // In auto mode the focus first jumps to the previously reached stage, then pauses
                // half a second before gliding on. The waits use real time, so they keep running
                // when `Time.timeScale` is zero.
                yield return new WaitForSecondsRealtime(0.1f);
                focusTrans.localPosition = focusMask.transform.Find("Stage_" + (autoNowStage - 1)).localPosition;
                yield return new WaitForSecondsRealtime(0.5f);
            }
            // Each frame moves 10% of the remaining distance, which slows as it nears the target.
            // The loop stops within 1 unit, and the next line snaps the frame exactly onto the
            // point.
            while (Vector2.Distance(focusTrans.localPosition, _target.transform.localPosition) > 1f)
            {
                focusTrans.localPosition = Vector2.Lerp(focusTrans.localPosition, _target.transform.localPosition, 0.1f);
                yield return null;
            }
            focusTrans.localPosition = _target.transform.localPosition;
            showStage(_target.LevelID);

        }
        StartCoroutine(_moveFocusTo(_target));
    }
    void showStage(int lvID)
    {
        // The name and both buttons start cleared or hidden, so a stale title is not seen while
        // the image animation plays.
        stageName.text = "";
        stageEntryBtn.gameObject.SetActive(false);
        stageBackBtn.gameObject.SetActive(false);
        stageEntry.SetActive(true);
        if (autoMode)
        {
            // Auto mode centres the entry box contents at x = 0 and offers only the entry button.
            // Manual mode shifts them to x = -98 and adds a back button.
            stageName.transform.localPosition = new Vector2(0, stageName.transform.localPosition.y);
            stageImg.transform.localPosition = new Vector2(0, stageImg.transform.localPosition.y);
            stageEntryBtn.transform.localPosition = new Vector2(0, stageEntryBtn.transform.localPosition.y);
            stageBackBtn.transform.localPosition = new Vector2(0, stageBackBtn.transform.localPosition.y);
            stageEntryBtn.gameObject.SetActive(true);
            stageBackBtn.gameObject.SetActive(false);
        }
        else
        {
            stageName.transform.localPosition = new Vector2(-98, stageName.transform.localPosition.y);
            stageImg.transform.localPosition = new Vector2(-98, stageImg.transform.localPosition.y);
            stageEntryBtn.transform.localPosition = new Vector2(-98, stageEntryBtn.transform.localPosition.y);
            stageBackBtn.transform.localPosition = new Vector2(-98, stageBackBtn.transform.localPosition.y);
            stageEntryBtn.gameObject.SetActive(true);
            stageBackBtn.gameObject.SetActive(true);
        }
        GameManager.Instance.selectStageID = lvID;
        // `lvID` indexes `stageImgArr` directly, so the array must hold one sprite per stage, in
        // stage order.
        stageImg.sprite = stageImgArr[lvID];
        // Stopping by name restarts the typing from the beginning when another stage is shown
        // before the previous title finished.
        StopCoroutine("typeStageName");
        StartCoroutine("typeStageName");
        GameManager.Instance.openUI(stageEntry, null);
    }
    IEnumerator typeStageName()
    {
        // Waits until the stage image animation on layer 0 has played once fully (normalized time
        // reaches 1) before typing starts.
        while (stagetImgAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            yield return null;
        }
        var _gameMode = GameManager.Instance.transGameMode();
        typeFlag.gameObject.SetActive(true);
        typeFlag.localPosition = stageName.transform.localPosition;
        // Builds the title from the language's stage word, the 1-based stage number, the mode in
        // brackets and the stage name. For stage ID 0 the text starts with the stage word followed
        // by "1 (".
        string _stageName = lang.lang_stage + (GameManager.Instance.selectStageID + 1) + " (" + _gameMode + "): " + GameManager.StageName[GameManager.Instance.selectStageID];
        int strLength = _stageName.Length;
        // Shows one more character per step, from 1 up to the full length, with a typing sound on
        // each step.
        for (int cur = 1; cur < strLength + 1; cur++)
        {
            AudioManager.Instance.PlaySE("s_type");
            stageName.text = _stageName.Substring(0, cur);
            // Keeps the cursor flag 20 units past the right edge of the text, using half the text
            // width from the label's position.
            typeFlag.localPosition = new Vector2(stageName.transform.localPosition.x + stageName.textBounds.size.x * 0.5f + 20, stageName.transform.localPosition.y);
            // Each character waits 0.02 s of real time plus one more frame.
            yield return new WaitForSecondsRealtime(0.02f);
            yield return null;
        }
        typeFlag.gameObject.SetActive(false);
        isShowOver = true;
    }

    void showUpgrade()
    {
        GameManager.Instance.OP_Panel("Btn_Upgrade");
    }
    void getBtnShow()
    {
        int mode = 1;
        // A difficulty button is enabled only when the report of the difficulty below it holds at
        // least `GameManager.LevelMount` entries. For example, expert unlocks once `hardReport`
        // has that many.
        int checkBtnShow(List<string> _report, Button _btn)
        {
            var btn = _btn.GetComponent<ButtonBase>();
            if (_report.Count >= GameManager.LevelMount)
            {
                _btn.enabled = true;
                btn.setStyle("enable");
                return 1;
            }
            _btn.enabled = false;
            btn.setStyle("disable");
            return 0;
        }
        mode += checkBtnShow(HeroState.State.hardReport, expertBtn);
        mode += checkBtnShow(HeroState.State.normalReport, hardBtn);
        // With no mode chosen yet, Easy is used as the default.
        if (GameManager.Instance.selectGameMode == gameMode.NULL)
        {
            GameManager.Instance.selectGameMode = gameMode.Easy;
        }
        getLvReport(GameManager.Instance.selectGameMode);
    }
    void getLvReport(gameMode _mode)
    {
        // Stores the choice first, so `typeStageName` later shows this mode in the title.
        GameManager.Instance.selectGameMode = _mode;
        List<string> _report;
        Transform _selectBoardTo;
        switch (_mode)
        {
            case gameMode.Easy:
                _report = HeroState.State.easyReport;
                _selectBoardTo = easyBtn.transform;
                break;
            case gameMode.Normal:
                _report = HeroState.State.normalReport;
                _selectBoardTo = normalBtn.transform;
                break;
            case gameMode.Hard:
                _report = HeroState.State.hardReport;
                _selectBoardTo = hardBtn.transform;
                break;
            case gameMode.Expert:
                _report = HeroState.State.expertReport;
                _selectBoardTo = expertBtn.transform;
                break;
            // Any other mode falls back to the easy report and the easy button.
            default:
                _report = HeroState.State.easyReport;
                _selectBoardTo = easyBtn.transform;
                break;
        }
        int leng = pathList.Length;
        for (int i = 0; i < leng; i++)
        {
            LevelPoint path = pathList[i];
            // Takes the stage number from the text after the first underscore in the point's name,
            // so "Stage_3" gives 3; each point needs a name in that form.
            var lv = int.Parse(path.name.Split('_')[1]);
            path.reportTxt.font = lang.lang_Font;
            path.LevelID = lv;
            // A report entry exists for every cleared stage. With 2 entries, Stage_0 and Stage_1
            // show their results, and Stage_2 and later are hidden at first.
            if (_report.Count >= lv + 1)
            {
                path.gameObject.SetActive(true);
                path.pointAnim.Play("LevelPointStay");
                path.reportTxt.text = _report[lv];
            }
            else
            {
                path.reportTxt.text = "";
                path.gameObject.SetActive(false);
            }
            // The point whose number equals the report count is the next stage to play and gets
            // the "LevelPoint" animation, so with 2 entries Stage_2 reappears. Once the report
            // reaches `LevelMount`, the last point in `pathList` is also shown with that
            // animation.
            if (_report.Count == lv || (_report.Count >= GameManager.LevelMount && lv >= leng - 1))
            {
                path.gameObject.SetActive(true);
                path.pointAnim.Play("LevelPoint");
            }
        }
        selectBoard.transform.localPosition = _selectBoardTo.localPosition;
        AudioManager.Instance.PlaySE("s_MouseClick_02");
        // Parks the focus frame at a fixed corner. It stays visible only in auto mode, where
        // `moveFocusTo` is expected to move it.
        focusTrans.localPosition = new Vector2(-280, 180);
        if (!autoMode)
        {
            focusTrans.gameObject.SetActive(false);
        }
    }
    void goTips(Button _btn)
    {
        // Tips appear only while the button is disabled, to explain its unlock condition.
        if (!_btn.enabled)
        {
            string tipText = "";
            switch (_btn.name)
            {
                case "normal":
                    // The condition text is wrapped in a rich-text colour tag that TextMeshPro
                    // renders.
                    tipText = lang.lang_unlockCondition + ": \n<color=#ffcc00>" + lang.beatEasyMode + "</color>";
                    break;
                case "hard":
                    tipText = lang.lang_unlockCondition + ": \n<color=#ffcc00>" + lang.beatNormalMode + "</color>";
                    break;
                case "expert":
                    tipText = lang.lang_unlockCondition + ": \n<color=#ffcc00>" + lang.beatHardMode + "</color>";
                    break;
                default:
                    break;
            }
            GameManager.Instance.showTips(tipText);
        }
    }
    void removeTips(Button _btn)
    {
        GameManager.Instance.removeTips();
    }
    void getTips()
    {
        // The integer `Random.Range` excludes its upper bound, so `id` is a valid index into
        // `tipContant`.
        int id = Random.Range(0, tipContant.Length);
        var keyMap = GameManager.Instance.myKeymap;
        switch (id)
        {
            // Tips 3 and 4 contain a format placeholder filled with the player's current key
            // bindings; other tips are shown unformatted.
            case 3:
                tipTxt.text = string.Format(tipContant[id], keyMap.Defence);
                break;
            case 4:
                tipTxt.text = string.Format(tipContant[id], keyMap.Defence + "+" + keyMap.LightAtk);
                break;
            default:
                tipTxt.text = tipContant[id];
                break;
        }
    }
}
