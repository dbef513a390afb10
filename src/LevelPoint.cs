/*
 * Level-select button that passes its click to SelectLevel.moveFocusTo and shows a highlight board
 * while the pointer hovers over it. All input is ignored while SelectLevel is in auto mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class LevelPoint : ButtonBase {
    public GameObject selectBoard;
    public Animator pointAnim;
    public TextMeshProUGUI reportTxt;
    public SelectLevel selectLevel;

    public int LevelID;
    private Button btn;

    protected override void Awake()
    {
        btn = GetComponent<Button>();
    }

    private void OnEnable()
    {
        // Adding on enable and removing on disable keeps clickMe registered once across repeated
        // enables.
        btn.onClick.AddListener(clickMe);
    }

    private void OnDisable()
    {
        btn.onClick.RemoveListener(clickMe);
    }

    private void clickMe()
    {
        if (selectLevel.autoMode) return;
        selectBoard.SetActive(false);
        selectLevel.moveFocusTo(this);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (selectLevel.autoMode) return;
        selectBoard.SetActive(true);       
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (selectLevel.autoMode) return;
        selectBoard.SetActive(false);     
    }
}
