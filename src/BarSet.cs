using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数值条 (hp, mp, gun heat, sword durability, boss hp). The main bar shows the value at once;
/// the mid bar behind it trails down after a short wait, so a loss shows as a fading strip.
/// A gain moves both at once.
/// </summary>
public class BarSet : MonoBehaviour
{
    [Header("主条")]
    public Image bar;
    [Header("跟随条")]
    public Image midBar;
    [Header("所在画布（敌人头顶的血条）")]
    public Canvas canvas;
    [Header("跟随条等待时间")]
    public float midDelay = 0.4f;
    [Header("跟随条每秒减少量")]
    public float midSpeed = 0.8f;

    private float maxValue;
    private float midWait;

    /// <summary>
    /// 初始化：both bars show now of max.
    /// </summary>
    public void initBar(float now, float max)
    {
        maxValue = max;
        bar.fillAmount = rate(now);
        midBar.fillAmount = bar.fillAmount;
        midWait = 0;
    }

    /// <summary>
    /// 设置当前值
    /// </summary>
    public void setBar(float now)
    {
        bar.fillAmount = rate(now);
        if (midBar.fillAmount <= bar.fillAmount)
        {
            midBar.fillAmount = bar.fillAmount;
        }
        else
        {
            midWait = midDelay;
        }
    }

    /// <summary>
    /// 移除血条 (the boss bar when the fight is over).
    /// </summary>
    public void removeThis()
    {
        Destroy(gameObject);
    }

    void Update()
    {
        if (midBar.fillAmount <= bar.fillAmount) return;
        if (midWait > 0)
        {
            midWait -= Time.deltaTime;
            return;
        }
        midBar.fillAmount = Mathf.Max(bar.fillAmount, midBar.fillAmount - midSpeed * Time.deltaTime);
    }

    // An empty gauge (no sword yet: max 0) shows empty.
    float rate(float now)
    {
        return maxValue > 0 ? Mathf.Clamp01(now / maxValue) : 0f;
    }
}
