/*
 * Fills the credits panel's texts from the current language pack and refreshes them whenever the
 * language switches while the panel is enabled.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class Credits : PanelBase
{
    protected override void OnEnable()
    {
        base.OnEnable();
        GameManager.LANGSWITCH += langChange;
        langChange();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GameManager.LANGSWITCH -= langChange;
    }

    private void langChange()
    {
        LangPack lang = GameManager.Instance.myLangPack;
        var rollbox = transform.Find("winPanel");
        // Texts are matched by object name; any other TextMeshPro child under winPanel is left
        // untouched.
        foreach (var i in rollbox.GetComponentsInChildren<TextMeshProUGUI>())
        {
            switch (i.name)
            {
                case "Job":
                    i.font = lang.lang_Font;
                    // Reads six job labels, whose lines pair row by row with the six lines built
                    // for "Name".
                    i.text = lang.credits_jobs[0] + ": \n";
                    i.text += lang.credits_jobs[1] + ": \n";
                    i.text += lang.credits_jobs[2] + ": \n";
                    i.text += lang.credits_jobs[3] + ": \n";
                    i.text += lang.credits_jobs[4] + ": \n";
                    i.text += lang.credits_jobs[5];
                    break;

                case "Name":
                    i.font = lang.lang_Font;
                    // The first line joins the first two names, so five entries fill six lines,
                    // one per job line.
                    i.text = lang.credits_names[0] + " / " + lang.credits_names[1] + "\n";
                    i.text += lang.credits_names[0] + "\n";
                    i.text += lang.credits_names[1] + "\n";
                    i.text += lang.credits_names[2] + "\n";
                    i.text += lang.credits_names[3] + "\n";
                    i.text += lang.credits_names[4];
                    break;

                case "Title":
                    i.text = lang.credits_title;
                    i.font = lang.lang_Font;
                    break;
            }
        }

        var c = backBtn.GetComponent<Image>();
        c.sprite = lang.backS;
        c.SetNativeSize();

    }
}
