/*
 * Shows a hit-combo counter. Each call to shwoNumber sets the digits through NumberArt and replays
 * the named animation. It also restarts a two-second real-time timer and picks a rating sprite
 * from the language pack by combo size. If no new hit arrives before the timer runs out, the
 * counter hides, the shared HeroState hit count resets and the parent object is destroyed half a
 * second later. The language pack is read in OnEnable, so shwoNumber needs the object to have been
 * enabled first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HitCombo : MonoBehaviour
{
    public NumberArt numberArt;
    public Animator anim;
    public Image comboTxt;
    public Image reportImg;
    public Animator reportAnim;

    private LangPack lang;
    private void OnEnable()
    {
        lang = GameManager.Instance.myLangPack;
        comboTxt.sprite = lang.stage_combo;
        comboTxt.SetNativeSize();
    }

    private void OnDisable()
    {
        HeroState.State.hitCombo = 0;       
    }

    public void shwoNumber(int n,string str)
    {
        numberArt.number = n;
        numberArt.showNumber();
        anim.Play(str, 0, 0);
        // Stopping by name before starting restarts the countdown, so only the latest hit's timer
        // keeps running.
        StopCoroutine("checkComboTime");
        StartCoroutine("checkComboTime");

        Sprite sprite;
        // Thresholds are tested from highest to lowest. For example, n = 50 fails every test down
        // to 45 and gets stage_sweet, while n below 5 gets no sprite and the report image is
        // hidden.
        if (n >= 200)
        {
            sprite = lang.stage_gorgeous;
        }
        else
        if (n >= 160)
        {
            sprite = this.lang.stage_brilliant;
        }
        else if (n >= 135)
        {
            sprite = this.lang.stage_fabulous;
        }
        else if (n >= 115)
        {
            sprite = this.lang.stage_wonderful;
        }
        else if (n >= 95)
        {
            sprite = this.lang.stage_excellent;
        }
        else if (n >= 75)
        {
            sprite = this.lang.stage_great;
        }
        else if (n >= 60)
        {
            sprite = this.lang.stage_awesome;
        }
        else if (n >= 45)
        {
            sprite = this.lang.stage_sweet;
        }
        else if (n >= 30)
        {
            sprite = this.lang.stage_cool;
        }
        else if (n >= 15)
        {
            sprite = this.lang.stage_nice;
        }
        else if (n >= 5)
        {
            sprite = this.lang.stage_good;
        }
        else
        {
            sprite = null;
        }

        

        if(sprite)reportImg.gameObject.SetActive(true);
        else reportImg.gameObject.SetActive(false);

        // The "Move" animation replays only when the rating band changes, not on every hit within
        // the same band.
        if (reportImg.sprite != sprite && sprite != null)
        {
            reportImg.sprite = sprite;
            reportImg.SetNativeSize();
            reportAnim.Play("Move", 0, 0);
        }
    }

    IEnumerator checkComboTime()
    {
        // Real-time waits keep counting even if Time.timeScale is changed.
        yield return new WaitForSecondsRealtime(2f);
        anim.Play("Hide");
        HeroState.State.hitCombo = 0;
        yield return new WaitForSecondsRealtime(0.5f);
        Destroy(transform.parent.gameObject);
    }
}
