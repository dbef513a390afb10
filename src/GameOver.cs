/*
 * Game-over screen. Enabling it wires the three buttons, shows the score and the submit button,
 * saves progress when a data slot is set and applies the language. It also starts changeColor,
 * which closes the other panels and fades the background material from white to red. The buttons
 * replay from the last save, go back to the Main scene, or submit the score once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class GameOver : MonoBehaviour
{
    public Button replayBtn,exitBtn, submitBtn;
    public Image backImg;
    public Material mat;
    public Image gameOverImg;
    public TextMeshProUGUI scoreTxt;
    LangPack lang;
    int upscore;
    void Awake()
    {
        mat = backImg.material;
    }
    private void OnEnable()
    {
        // OnEnable adds these listeners every time, so OnDisable removes them to keep one listener
        // per button across repeated enables.
        replayBtn.onClick.AddListener(rePlay);
        exitBtn.onClick.AddListener(quitGame);
        submitBtn.onClick.AddListener(submitScore);
        submitBtn.gameObject.SetActive(true);
        scoreTxt.gameObject.SetActive(true);
        mat.SetColor("_Color",Color.white);
        StartCoroutine(changeColor());
        AudioManager.Instance.PlayBGM("bgm_over", false);
        // An empty dataSlot skips saving.
        if(HeroState.State.dataSlot != "")
        {
            GameManager.Instance.saveGameData(); //保存游戏进度
        }
        upscore = HeroState.State.score;
        scoreTxt.text = upscore.ToString();
        langChange();
        GameManager.LANGSWITCH += langChange;
    }
    private void OnDisable()
    {
        replayBtn.onClick.RemoveListener(rePlay);
        exitBtn.onClick.RemoveListener(quitGame);
        submitBtn.onClick.RemoveListener(submitScore);
        StopAllCoroutines();
        GameManager.LANGSWITCH -= langChange;
    }
    void langChange()
    {
        lang = GameManager.Instance.myLangPack;
        // Each button needs a child at Contant/Text.
        TextMeshProUGUI submitText = submitBtn.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI replayText = replayBtn.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI exitText = exitBtn.transform.Find("Contant/Text").GetComponent<TextMeshProUGUI>();
        gameOverImg.sprite = lang.stage_gameover;
        gameOverImg.SetNativeSize();
        replayText.font = exitText.font= submitText.font= lang.lang_Font;
        replayText.text = lang.pause_try;
        exitText.text = lang.lang_exit;
        submitText.text = lang.pause_submit;
    }
    IEnumerator changeColor()
    {
        // This is a scaled-time wait, so nothing after it runs while Time.timeScale is 0.
        yield return new WaitForSeconds(0.01f);
        GameManager.Instance.closeAllPanel();
        GameManager.Instance.pauseMenuPanel.gameObject.SetActive(false);
        // Starting from white, green and blue shrink by a tenth each frame. The distance is about
        // 1.41 × 0.9^n, which drops under 0.05 after about 32 frames; the color is then set to
        // exact red.
        while (Vector4.Distance(mat.GetColor("_Color"), Color.red)>0.05f)
        {
            Color c = mat.GetColor("_Color");
            c = Color.Lerp(c,Color.red,0.1f);
            mat.SetColor("_Color", c);
            yield return null;
        }
        mat.SetColor("_Color", Color.red);
    }
    private void quitGame()
    {
        GameManager.Instance.GoLevel("Main", true, LoadMode.Smart, false);
        GameManager.Instance.lastSceneName = SceneManager.GetActiveScene().name;
    }
    //重玩
    public void rePlay()
    {
        // This reloads the slot's saved data and resets the game values. score is set to lastScore
        // after InitGameValue, so that value stands when the current scene reloads.
        GameManager.Instance.loadGameData(HeroState.State.dataSlot);
        GameManager.Instance.InitGameValue();
        HeroState.State.score = HeroState.State.lastScore;
        GameManager.Instance.GoLevel(SceneManager.GetActiveScene().name, true, LoadMode.Smart, false);
    }
    public void submitScore()
    {
        GameManager.Instance.submitScore(gameObject);
        // Hiding the button and the score after submitting allows one submission per showing; the
        // next OnEnable shows them again.
        submitBtn.gameObject.SetActive(false);
        scoreTxt.gameObject.SetActive(false);
    }
}
