/*
 * Slides this Transform between an off-screen spot and the origin, using coroutines timed with
 * unscaled time so timeScale does not affect them. FlyIn and FlyOut take a type code: h and h2 for
 * horizontal, v and v2 for bottom and top, and non to hide UIPanel at once. Each move eases with
 * Lerp until it is within 2 units, snaps to the end, and then fires OnFlyInOver, or hides UIPanel
 * and fires OnFlyOutOver. UIPanel is hidden in the inspector, so another script must set it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class winPanelMove : MonoBehaviour{

    [HideInInspector] public GameObject UIPanel;

    public delegate void FlyInOver();
    public FlyInOver OnFlyInOver;

    public delegate void FlyOutOver();
    public FlyInOver OnFlyOutOver;

    Vector2 originalPos = Vector2.zero;
    /// <summary>
    /// These offsets are in local units from originalPos, the centre the panel rests at.
    /// </summary>
    Vector2 leftTargetPos = new Vector2(-900f, 0);
    Vector2 rightTargetPos = new Vector2(900f, 0);
    Vector2 topTargetPos = new Vector2(0, 600);
    Vector2 bottomTargetPos = new Vector2(0, -600);

    public void FlyIn(string type) {
        // Stopping any running slide first lets a new call take over mid-move. Unknown type codes
        // only stop the motion and leave the panel where it is.
        StopAllCoroutines();
        switch (type) {
            case "non":
                StopAllCoroutines();
                UIPanel.SetActive(false);
                if (OnFlyOutOver != null) OnFlyOutOver.Invoke();
                break;
            case "h":
                // h enters from the right and leaves to the left, and h2 mirrors that. v and v2
                // enter and leave through the same edge.
                StartCoroutine(flyInX(rightTargetPos));
                break;
            case "h2":
                StartCoroutine(flyInX(leftTargetPos));
                break;
            case "v":
                StartCoroutine(flyInY(bottomTargetPos));
                break;
            case "v2":
                StartCoroutine(flyInY(topTargetPos));
                break;
        }
    }

    public void FlyOut(string type) {
        StopAllCoroutines();
        switch (type) {
            case "non":
                StopAllCoroutines();
                UIPanel.SetActive(false);
                if (OnFlyOutOver != null) OnFlyOutOver.Invoke();
                break;
            case "h":
                StartCoroutine(flyOutX(leftTargetPos));
                break;
            case "h2":
                StartCoroutine(flyOutX(rightTargetPos));
                break;
            case "v":
                StartCoroutine(flyOutY(bottomTargetPos));
                break;
            case "v2":
                StartCoroutine(flyOutY(topTargetPos));
                break;
        }
    }

    IEnumerator flyInX(Vector2 fromPos) {
        transform.localPosition = fromPos;
        float _speed = 10;
        while (Mathf.Abs(transform.localPosition.x - originalPos.x) > 2f) {
            // Each frame covers 10 times dt of the remaining gap. At 60 fps a 900-unit gap closes
            // by about 150 in the first frame, so the motion slows near the end. The 2-unit
            // threshold ends the loop, because Lerp alone only approaches the target.
            float x = Mathf.Lerp(transform.localPosition.x, originalPos.x, _speed * Time.unscaledDeltaTime);
            transform.localPosition = new Vector2(x, transform.localPosition.y);
            yield return null;
        }
        // The snap removes the leftover gap of up to 2 units. StopAllCoroutines also ends any
        // other coroutine on this component.
        transform.localPosition = originalPos;
        StopAllCoroutines();
        if (OnFlyInOver != null) OnFlyInOver.Invoke();
    }

    IEnumerator flyInY(Vector2 fromPos) {
        transform.localPosition = fromPos;
        float _speed = 10;
        while (Mathf.Abs(transform.localPosition.y - originalPos.y) > 2f) {
            float y = Mathf.Lerp(transform.localPosition.y, originalPos.y, _speed * Time.unscaledDeltaTime);
            transform.localPosition = new Vector2(transform.localPosition.x, y);
            yield return null;
        }
        transform.localPosition = originalPos;
        StopAllCoroutines();
        if (OnFlyInOver != null) OnFlyInOver.Invoke();
    }

    IEnumerator flyOutX(Vector2 targetPos) {
        float _speed = 10;
        while (Mathf.Abs(transform.localPosition.x - targetPos.x) > 2f) {
            float x = Mathf.Lerp(transform.localPosition.x, targetPos.x, _speed * Time.unscaledDeltaTime);
            transform.localPosition = new Vector2(x, transform.localPosition.y);
            yield return null;
        }
        transform.localPosition = targetPos;
        StopAllCoroutines();
        // UIPanel is hidden before the callback runs, so handlers see it already inactive.
        UIPanel.SetActive(false);
        if (OnFlyOutOver != null) OnFlyOutOver.Invoke();
    }

    IEnumerator flyOutY(Vector2 targetPos) {
        float _speed = 10;
        while (Mathf.Abs(transform.localPosition.y - targetPos.y) > 2f) {
            float y = Mathf.Lerp(transform.localPosition.y, targetPos.y, _speed * Time.unscaledDeltaTime);
            transform.localPosition = new Vector2(transform.localPosition.x, y);
            yield return null;
        }
        transform.localPosition = targetPos;
        StopAllCoroutines();
        UIPanel.SetActive(false);
        if (OnFlyOutOver != null) OnFlyOutOver.Invoke();
    }

}
