/*
 * Counts frames over windows of at least half a second of unscaled time, then writes their average
 * rate to the TextMeshPro text on this object.
 */
using UnityEngine;
using TMPro;

public class FPS : MonoBehaviour
{

    private TextMeshProUGUI fpsTxt;
    private float FPSdeltarTime = 0.5f;
    private float passedTime = 0;
    private int frameCount = 0;
    private float realtimeFPS = 0;

    private void Awake()
    {
        fpsTxt = this.GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        frameCount++;
        passedTime += Time.unscaledDeltaTime;

        if (passedTime >= FPSdeltarTime)
        {
            // Example: 31 frames over 0.52 s gives about 59.615, shown as "FPS:59.62".
            realtimeFPS = frameCount / passedTime;
            fpsTxt.text = string.Format("FPS:{0:f2}", realtimeFPS);

            passedTime = 0;
            frameCount = 0;
        }
    }
}
