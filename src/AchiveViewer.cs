/*
 * Achievement popup. Awake gives the image its own copy of a shader material, and Update sweeps
 * that material's _CenterOffset every frame. Start writes msg in the current language font and
 * launches moveOut, which slides the popup in two stages, holds it, fades it out and destroys it.
 * msg must be set before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AchiveViewer : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public TextMeshProUGUI text;
    public Image image;
    public Vector2 targetPos;
    [HideInInspector]
    public string msg;
    public float fontSize = 20;
    Material mat;
    void Awake()
    {
        // Each popup builds its own Material, so changing _CenterOffset affects this image only.
        mat = new Material(Shader.Find("BRAROTO/UI/WaveLight"));
        image.material = mat;
    }
    void Start()
    {
        StartCoroutine(moveOut());
        text.text = msg;
        text.font = GameManager.Instance.myLangPack.lang_Font;
        text.fontSize = fontSize;
    }
    private void Update()
    {
        var offset = mat.GetFloat("_CenterOffset");
        // The offset drops by 0.05 per frame and jumps back to 1 once it is at or below -1, so one
        // sweep takes about 40 frames.
        if (offset > -1f)
        {
            offset -= 0.05f;
            mat.SetFloat("_CenterOffset",offset);
        }
        else
        {
            mat.SetFloat("_CenterOffset", 1f);
        }
    }
    IEnumerator moveOut()
    {
        targetPos = new Vector2(280, -219);
        while(Vector2.Distance(transform.localPosition, targetPos) > 10)
        {
            transform.localPosition = Vector2.Lerp(transform.localPosition, targetPos, 0.15f);
            yield return null;
        }
        transform.localPosition = targetPos;
        targetPos = new Vector2(324, -219);
        while (Vector2.Distance(transform.localPosition, targetPos) > 10)
        {
            transform.localPosition = Vector2.Lerp(transform.localPosition, targetPos, 0.2f);
            yield return null;
        }
        transform.localPosition = targetPos;
        // This is a realtime wait, so the 2.5 s hold still passes when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(2.5f);
        image.material = null;
        while(canvasGroup.alpha > 0)
        {
            canvasGroup.alpha -= 0.1f;
            yield return null;
        }
        GameObject.Destroy(gameObject);
    }


}
