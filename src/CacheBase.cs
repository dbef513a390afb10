using UnityEngine;

/// <summary>
/// 缓存物件基类
/// Base of the objects that PoolManager hands out and takes back (bullets, bombs,
/// damage numbers, effects). A projectile carries the skill it hits with in thisSK; its child
/// HitBoxFly reads it, and null means the projectile does no damage.
/// </summary>
public class CacheBase : MonoBehaviour
{
    /// <summary>
    /// 飞行物携带的技能，由发射者赋值
    /// </summary>
    [HideInInspector]
    public SkillInfo thisSK;
    /// <summary>
    /// 缓存池编号：the pool name this object was made under (set by PoolManager), handed back
    /// in ReturnPool.
    /// </summary>
    [HideInInspector]
    public string cacheID;
    [HideInInspector]
    public AudioSource thisAudio;
    /// <summary>
    /// 命中记在谁身上: the hero that threw this projectile through an aid or a super skill, so
    /// its hits count for his combo like his own (PoolManager.ShowHandsword / ShowDoomball).
    /// </summary>
    [HideInInspector]
    public PlayerControl hostPlayer;

    protected virtual void Start()
    {
        thisAudio = GetComponent<AudioSource>();
    }

    /// <summary>
    /// 命中目标后
    /// Called by the child HitBoxFly after the targets took the hit. A plain pooled
    /// projectile credits the hit to its hero and goes back to the pool; Bullet and Bomb replace
    /// this with their own ending.
    /// </summary>
    public virtual void isHitTarget(Collider2D[] hitTargets, AttackInfo atkInfo)
    {
        if (hitTargets.Length <= 0) return;
        if (hostPlayer != null)
        {
            hostPlayer.isHitTarget(hitTargets, atkInfo);
        }
        backToPool();
    }

    /// <summary>
    /// 回收：back to its pool, or destroyed when it was not made by the pool.
    /// </summary>
    protected void backToPool()
    {
        if (string.IsNullOrEmpty(cacheID))
        {
            Destroy(gameObject);
        }
        else
        {
            PoolManager.Instance.ReturnPool(gameObject, cacheID);
        }
    }
}
