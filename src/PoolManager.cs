using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 缓存池
/// Hands out effect and projectile objects by name and takes them back: each name has a
/// queue of inactive objects, and a new one is made from the prefab only when the queue is
/// empty. The prefab of a name is EffectManager's GameObject field of that name, else the
/// Resources prefab of that name. Objects live in the current scene, so a scene change destroys
/// them; destroyed ones are skipped when a queue is read.
/// It also flies the objects that have no script of their own: the exp/hp/mp lights, the Doom
/// light balls and Shell's hand swords.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public static PoolManager Instance;

    private Dictionary<string, Queue<GameObject>> pool = new Dictionary<string, Queue<GameObject>>();
    private Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    private List<FlyItem> flyList = new List<FlyItem>();

    //光点
    [Header("光点飞向主角前的停留时间")]
    public float lightWait = 0.5f;
    [Header("光点最高速度")]
    public float lightMaxSpeed = 25f;
    //末日光球
    [Header("光球速度")]
    public float doomSpeed = 15f;
    [Header("光球存在时间")]
    public float doomLife = 3f;
    //手里剑
    [Header("手里剑速度")]
    public float swordSpeed = 20f;

    /// <summary>
    /// 由缓存池驱动飞行的物件
    /// </summary>
    private class FlyItem
    {
        public GameObject obj;
        public string name;
        public int value;               //光点的数值
        public PlayerControl hero;      //光点飞向的主角
        public Transform target;        //光球追踪的目标
        public Vector3 velocity;
        public float time;
        public System.Func<FlyItem, float, bool> move;   //每帧移动，返回 true 时结束
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    #region 缓存池
    /// <summary>
    /// 取出特效 at the prefab's own position and rotation.
    /// </summary>
    public GameObject ShowEffect(string name)
    {
        GameObject prefab = getPrefab(name);
        return takeObject(name, prefab, prefab.transform.position, prefab.transform.rotation);
    }

    /// <summary>
    /// 取出特效 at a position (EffectManager.AddEff).
    /// </summary>
    public GameObject ShowEffect(string name, Vector3 pos, Quaternion rot)
    {
        return takeObject(name, getPrefab(name), pos, rot);
    }

    /// <summary>
    /// 回收进缓存池
    /// An object already inactive is already in its pool.
    /// </summary>
    public void ReturnPool(GameObject obj, string id)
    {
        if (!obj.activeSelf) return;
        obj.SetActive(false);

        Queue<GameObject> queue;
        if (!pool.TryGetValue(id, out queue))
        {
            queue = new Queue<GameObject>();
            pool[id] = queue;
        }
        queue.Enqueue(obj);
    }

    GameObject takeObject(string name, GameObject prefab, Vector3 pos, Quaternion rot)
    {
        Queue<GameObject> queue;
        if (pool.TryGetValue(name, out queue))
        {
            while (queue.Count > 0)
            {
                GameObject obj = queue.Dequeue();
                // Destroyed with the scene it lived in.
                if (obj == null) continue;

                // Back to the state a new copy of the prefab would have.
                obj.transform.SetParent(null);
                obj.transform.position = pos;
                obj.transform.rotation = rot;
                obj.transform.localScale = prefab.transform.localScale;
                obj.SetActive(true);
                return obj;
            }
        }

        GameObject newObj = Instantiate(prefab, pos, rot);
        CacheBase cache = newObj.GetComponent<CacheBase>();
        if (cache != null)
        {
            cache.cacheID = name;
        }
        return newObj;
    }

    /// <summary>
    /// 预制体：EffectManager's GameObject field of that name, else Resources/name.
    /// </summary>
    GameObject getPrefab(string name)
    {
        GameObject prefab;
        if (prefabs.TryGetValue(name, out prefab)) return prefab;

        FieldInfo field = typeof(EffectManager).GetField(name);
        if (field != null && field.FieldType == typeof(GameObject))
        {
            prefab = (GameObject)field.GetValue(EffectManager.Instance);
        }
        if (prefab == null)
        {
            prefab = Resources.Load<GameObject>(name);
        }
        prefabs[name] = prefab;
        return prefab;
    }
    #endregion

    #region 光点
    /// <summary>
    /// 掉落光点: one light worth n that pops out at pos and then flies into the hero.
    /// Point_Red gives exp, Point_Green hp, Point_Blue mp.
    /// </summary>
    public void ShowLights(string name, Vector2 pos, int n)
    {
        GameObject obj = ShowEffect(name, pos, Quaternion.identity);
        GameObject heroObj = GameObject.FindWithTag("Player");

        FlyItem item = new FlyItem();
        item.obj = obj;
        item.name = name;
        item.value = n;
        item.hero = heroObj != null ? heroObj.GetComponent<PlayerControl>() : null;
        item.velocity = new Vector3(Random.Range(-3f, 3f), Random.Range(3f, 6f), 0);
        item.move = moveLight;
        addFly(item);
    }

    /// <summary>
    /// Moves a light; true when it is done (collected or without a hero).
    /// </summary>
    bool moveLight(FlyItem item, float dt)
    {
        if (item.hero == null || item.hero.IsDead)
        {
            return true;
        }

        Transform t = item.obj.transform;
        if (item.time < lightWait)
        {
            //弹出
            t.position += item.velocity * dt;
            item.velocity = Vector3.MoveTowards(item.velocity, Vector3.zero, 10f * dt);
            return false;
        }

        //飞向主角
        Vector3 heroPos = item.hero.MyCollider.bounds.center;
        float speed = Mathf.Min(lightMaxSpeed, 5f + (item.time - lightWait) * 30f);
        t.position = Vector3.MoveTowards(t.position, heroPos, speed * dt);
        if (Vector2.Distance(t.position, heroPos) > 0.3f)
        {
            return false;
        }

        //收集
        switch (item.name)
        {
            case "Point_Red":
                HeroState.State.addExp(item.value);
                break;
            case "Point_Green":
                item.hero.setValue("hp", item.value);
                break;
            case "Point_Blue":
                item.hero.setValue("mp", item.value);
                break;
        }
        return true;
    }
    #endregion

    #region 飞行道具
    /// <summary>
    /// 手里剑: Shell throws one blade straight ahead from his body; it hits with sk, and its hits
    /// count for the hero pc.
    /// </summary>
    public void ShowHandsword(string name, GameObject host, SkillInfo sk, PlayerControl pc)
    {
        float facing = Mathf.Sign(host.transform.localScale.x);
        GameObject obj = ShowEffect(name, host.GetComponent<Collider2D>().bounds.center, Quaternion.identity);
        obj.transform.localScale = new Vector3(obj.transform.localScale.x * facing, obj.transform.localScale.y, obj.transform.localScale.z);

        CacheBase cache = obj.GetComponent<CacheBase>();
        cache.thisSK = sk;
        cache.hostPlayer = pc;

        FlyItem item = new FlyItem();
        item.obj = obj;
        item.name = name;
        // A little spread up and down, so a volley fans out.
        item.velocity = new Vector3(facing * swordSpeed, Random.Range(-1.5f, 1.5f), 0);
        item.move = moveSword;
        addFly(item);
    }

    /// <summary>
    /// 末日光球: a light ball rises from the host's body and homes in on target (straight on
    /// when there is none or it is gone). It hits with sk; a hero host gets the hits.
    /// </summary>
    public void ShowDoomball(string name, GameObject host, GameObject target, SkillInfo sk)
    {
        GameObject obj = ShowEffect(name, host.GetComponent<Collider2D>().bounds.center, Quaternion.identity);

        CacheBase cache = obj.GetComponent<CacheBase>();
        cache.thisSK = sk;
        cache.hostPlayer = host.GetComponent<PlayerControl>();

        FlyItem item = new FlyItem();
        item.obj = obj;
        item.name = name;
        item.target = target != null ? target.transform : null;
        item.velocity = new Vector3(Random.Range(-6f, 6f), Random.Range(8f, 12f), 0);
        item.move = moveDoom;
        addFly(item);
    }

    bool moveSword(FlyItem item, float dt)
    {
        Transform t = item.obj.transform;
        t.position += item.velocity * dt;

        // Gone once it leaves the view on its side.
        Vector4 camRange = GameManager.Instance.getCamLRUB();
        return (t.position.x > camRange.y && item.velocity.x > 0) || (t.position.x < camRange.x && item.velocity.x < 0);
    }

    bool moveDoom(FlyItem item, float dt)
    {
        Transform t = item.obj.transform;
        if (item.target != null && item.target.gameObject.activeInHierarchy)
        {
            Vector3 aim = item.target.GetComponent<Collider2D>().bounds.center;
            Vector3 dir = (aim - t.position).normalized;
            // Turns toward the target, so the balls curve in after rising.
            item.velocity = Vector3.MoveTowards(item.velocity, dir * doomSpeed, 60f * dt);
        }
        t.position += item.velocity * dt;
        return item.time >= doomLife;
    }
    #endregion

    /// <summary>
    /// A pooled object that went back and came out again in the same frame still has its old
    /// entry; that one is dropped.
    /// </summary>
    void addFly(FlyItem item)
    {
        flyList.RemoveAll(f => f.obj == item.obj);
        flyList.Add(item);
    }

    void Update()
    {
        float dt = Time.deltaTime;
        for (int i = flyList.Count - 1; i >= 0; i--)
        {
            FlyItem item = flyList[i];
            // Destroyed with its scene, or already taken back (a projectile that hit).
            if (item.obj == null || !item.obj.activeSelf)
            {
                flyList.RemoveAt(i);
                continue;
            }

            item.time += dt;
            if (item.move(item, dt))
            {
                flyList.RemoveAt(i);
                ReturnPool(item.obj, item.name);
            }
        }
    }
}
