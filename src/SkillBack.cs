/*
 * Plays a skill cut-in that follows the main camera. It freezes the game for half a second of
 * unpaused real time, unfreezes it, then destroys itself 0.3 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillBack : MonoBehaviour
{
    public Animator speedLine;
    public Animator heroFace;
    public Animator lightning;

    private void Awake()
    {
        StartCoroutine("GameFreeze");
        // Unscaled time keeps these animators playing while the game is frozen.
        speedLine.updateMode = AnimatorUpdateMode.UnscaledTime;
        heroFace.updateMode = AnimatorUpdateMode.UnscaledTime;
        lightning.updateMode = AnimatorUpdateMode.UnscaledTime;
    }
    // Update is called once per frame
    void Update()
    {
        this.transform.position = new Vector2( Camera.main.transform.position.x, Camera.main.transform.position.y);
    }

    IEnumerator GameFreeze()
    {
        GameManager.Instance.setGameFreeze(true, 0f);
        float stTime = 0;
        while (stTime < 0.5f)
        {
            // Time spent paused isn't counted, so a pause lengthens both waits.
            if (!GameManager.Instance.isGamePause)
            {
                stTime += Time.unscaledDeltaTime;
            }
            yield return null;
        }
        GameManager.Instance.setGameFreeze(false, 0f);

        stTime = 0;
        while (stTime < 0.3f)
        {
            if (!GameManager.Instance.isGamePause)
            {
                stTime += Time.unscaledDeltaTime;
            }
            yield return null;
        }
        Destroy(gameObject);
    }
}
