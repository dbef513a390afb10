/*
 * Opens a link when the Button on this object is clicked, falling back to a URL held by
 * GameManager when none is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetUrl : MonoBehaviour
{
    Button button;

    public string urlPath;

    private void OnEnable()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(getURL);
    }

    private void OnDisable()
    {
        button.onClick.RemoveListener(getURL);
    }

    private void getURL()
    {
        // The fallback is written back into urlPath, so later clicks reuse it without asking
        // GameManager again.
        if(urlPath == "")
        {
            urlPath = GameManager.Instance.brarotoURL;
        }

        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            GameManager.Instance.getURL(urlPath);
        }
        else
        {
            Application.OpenURL(urlPath);
        }
    }
}
