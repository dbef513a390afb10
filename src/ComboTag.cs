/*
 * Combo banner: Start picks a sprite from the language pack by matching the GameObject's name.
 * showMe then slides the banner in from x 500 to 0 while fading it in, holds it for one second,
 * slides it out to -500 while fading it, and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboTag : MonoBehaviour
{
    private Vector3 startPos = new Vector3(500,-50,0);
    private Vector3 targetPos = new Vector3(0, -50, 0);
    private Vector3 endPos = new Vector3(-500, -50, 0);
    Image render;
    CanvasGroup cg;
    LangPack lang;
    void Awake()
    {
        render = GetComponent<Image>();
        cg = GetComponent<CanvasGroup>();
        // The pack is cached at Awake, so a language switch during the banner's short life does
        // not change its sprite.
        lang = GameManager.Instance.myLangPack;
    }
    // Start is called before the first frame update
    void Start()
    {
        cg.alpha = 0;
        transform.localPosition = startPos;
        // A name that matches no case keeps the sprite the Image already has.
        switch (name)
        {
            case "comboTag_1":
                render.sprite = lang.stage_combo01;
                break;
            case "comboTag_2":
                render.sprite = lang.stage_combo02;
                break;
            case "comboTag_3":
                render.sprite = lang.stage_combo03;
                break;
            case "comboTag_4":
                render.sprite = lang.stage_combo04;
                break;
            case "reviveTag":
                render.sprite = lang.stage_enableNecklace;
                break;
        }
        render.SetNativeSize();
        StartCoroutine("showMe");
    }

    IEnumerator showMe()
    {
        AudioManager.Instance.PlaySE2(AudioManager.Instance.s_show);
        // The Lerp factor 10 * deltaTime is about 0.17 per frame at 60 fps, so the gap shrinks by
        // roughly a sixth each frame until x is within 0.1.
        while (Mathf.Abs(transform.localPosition.x - targetPos.x)>0.1f)
        {
            cg.alpha += 0.1f;
            transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, 10 * Time.deltaTime);
            yield return null;
        }
        cg.alpha = 1;
        // This is a scaled-time wait, so the hold stops while Time.timeScale is 0.
        yield return new WaitForSeconds(1);
        while (Mathf.Abs(transform.localPosition.x - endPos.x) > 0.1f)
        {
            cg.alpha -= 0.1f;
            transform.localPosition = Vector3.Lerp(transform.localPosition, endPos, 10 * Time.deltaTime);
            yield return null;
        }
        Destroy(gameObject);
    }
}
