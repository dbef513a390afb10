using UnityEngine;

/// <summary>
/// 特效基类
/// A one-shot effect (hit sparks, dust, steam, rings…): it plays its clip once, drifts
/// by moveMent per second meanwhile, and when the clip is over it goes back to the pool
/// (inCache) or is destroyed. Effects that a script Instantiates itself set inCache = false.
/// </summary>
public class EffectBase : CacheBase
{
    [Header("每秒位移")]
    public Vector3 moveMent;
    [Header("是否回收进缓存池")]
    public bool inCache = true;

    private Animator anim;

    protected override void Start()
    {
        base.Start();
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        transform.position += moveMent * Time.deltaTime;

        // The clip has played through once: the effect is over.
        if (anim != null && anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
        {
            removeMe();
        }
    }

    /// <summary>
    /// 特效结束
    /// </summary>
    void removeMe()
    {
        if (inCache)
        {
            backToPool();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
