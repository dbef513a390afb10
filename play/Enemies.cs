using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// The enemies' side of the scene list: the thrown and fired objects' prefabs (EffectManager's
/// BombBar, Dangger, Bomb, BombGrenade, nail and the pool's "Bullet"/"Bullet2"), and the props
/// a stage holds (oil drum, gas tank, conveyor belt), built as the scripts need them.
/// </summary>
public static partial class Host
{
    static partial void SetupEnemies()
    {
        Preset<E_FlyMechani>(f => f.verticalPos = new Vector2(2, 3));
    }

    /// <summary>The projectiles' prefabs, on the persistent EffectManager and in the pool's Resources.</summary>
    static void ProjectilesInto(EffectManager em)
    {
        em.BombBar = Prop("BombBar", typeof(BombBar), "Default", null, new Vector2(0.5f, 0.5f), new Vector2(3, 3), true, Camp.Enemy, Camp.Stuff, Camp.FlyItem);
        em.Dangger = Prop("Dangger", typeof(Dangger), "Default", null, new Vector2(0.6f, 0.2f), new Vector2(0.6f, 0.4f), true, Camp.Enemy, Camp.FlyItem);
        em.Dangger.GetComponent<Rigidbody2D>().gravityScale = 0;
        em.Bomb = Shot("Bomb", typeof(Bomb), true);
        em.BombGrenade = Shot("BombGrenade", typeof(Bomb), true);
        em.nail = Shot("nail", typeof(Bullet), false);
        em.nail.GetComponent<Bullet>().isCache = false;
        foreach (var name in new[] { "Bullet", "Bullet2" })
            Shot(Resources.Load<GameObject>(name), typeof(Bullet));
        // The hits' sparks, the dust, the steam and the explosions play once and go (EffectBase).
        foreach (var name in new[] { "HitEff_0", "HitEff_1", "HitEff_2", "HitEff_3", "HitEff_4", "CutEff", "GunHurt", "Bomb_0", "Bomb_2", "Bomb_3" })
            typeof(EffectManager).GetField(name).SetValue(em, Effect(Engine.Prefab(name)));
        foreach (var name in new[] { "MoveDust", "Steam" })
            Effect(Resources.Load<GameObject>(name));
    }

    static GameObject Effect(GameObject go)
    {
        go.AddComponent<Animator>();
        Engine.AddBlank(go, typeof(EffectBase));
        return go;
    }

    /// <summary>The fortress's two machine guns sit on its chest: their volleys fan up from 26° downward to level.</summary>
    static void GunsAbove(BOSS_SteelFortress boss)
    {
        boss.shootPos = Engine.Blank("shootPos", boss.transform).transform;
        boss.shootPos.localPosition = new Vector2(0.8f, 0.8f);
        boss.shootPos2 = Engine.Blank("shootPos2", boss.transform).transform;
        boss.shootPos2.localPosition = new Vector2(0.8f, 0.5f);
    }

    /// <summary>A fired object: the script (Bullet or Bomb, both CacheBase) and the child "HitBox" that carries HitBoxFly.</summary>
    static GameObject Shot(string name, Type cls, bool body) => Shot(Engine.Prefab(name), cls, body);
    static GameObject Shot(GameObject go, Type cls, bool body = false)
    {
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<AudioSource>();
        if (body)
        {
            go.AddComponent<Rigidbody2D>().gravityScale = 3;
            go.AddComponent<Animator>();
        }
        var hit = Child(go, "HitBox", "Default", new Vector2(0.6f, 0.4f), Vector2.zero);
        hit.AddComponent<HitBoxFly>().ignoreCamp = new[] { Camp.Enemy, Camp.Stuff, Camp.FlyItem };
        Engine.AddBlank(go, cls);
        if (body) go.AddComponent<Clips>();
        return go;
    }

    /// <summary>
    /// A thrown or standing object that is a CharacterBase (BombBar, Dangger, Buildings, GasTank):
    /// body, HitBox (shut until the clips or the code open it), HurtBox, Body, and the clips' part.
    /// A standing prop has its pivot at its foot, where its own ground check looks.
    /// </summary>
    static GameObject Prop(string name, Type cls, string layer, string tag, Vector2 size, Vector2 hitSize, bool prefab, params Camp[] ignore)
    {
        GameObject go = null;
        Engine.Build(() =>
        {
            go = prefab ? Engine.Prefab(name) : Engine.Blank(name);
            var mid = new Vector2(0, prefab ? 0 : size.y / 2);
            if (tag != null) go.tag = tag;
            go.layer = LayerMask.NameToLayer(layer);
            go.AddComponent<Rigidbody2D>().gravityScale = 3;
            var box = go.AddComponent<BoxCollider2D>();
            box.size = size; box.offset = mid;
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>();
            var hit = Child(go, "HitBox", "HitBox", hitSize, mid);
            hit.AddComponent<HitBox>().ignoreCamp = ignore;
            hit.SetActive(false);
            Child(go, "HurtBox", "HurtBox", size, mid);
            Child(go, "Body", "Default", new Vector2(size.x, 0.2f), new Vector2(0, mid.y - size.y / 2)).AddComponent<BodyChecker>();
            Engine.AddBlank(go, cls);
            go.AddComponent<Clips>();
        });
        return go;
    }

    /// <summary>An oil drum standing at the foot point given (tag OilDrum, on the Building layer).</summary>
    public static Buildings OilDrum(Vector2 at) => Place<Buildings>(Prop("OilDrum", typeof(Buildings), "Building", "OilDrum", new Vector2(1, 1.2f), new Vector2(1.2f, 1.2f), false, Camp.Stuff), at);

    /// <summary>A gas tank standing at the foot point given; its explosion reaches 2 units around it.</summary>
    public static GasTank GasTank(Vector2 at) => Place<GasTank>(Prop("GasTank", typeof(GasTank), "Building", null, new Vector2(1, 1.4f), new Vector2(4, 3), false, Camp.Stuff), at);

    /// <summary>A conveyor belt in the loaded stage: a trigger of the given width that carries what stands on it.</summary>
    public static Belt Belt(Vector2 at, float width, bool rollRight = true)
    {
        var go = Engine.Blank("Belt");
        go.transform.position = at;
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(width, 1);
        var belt = (Belt)Engine.AddBlank(go, typeof(Belt));
        belt.rollRight = rollRight;
        return belt;
    }

    static T Place<T>(GameObject go, Vector2 at) where T : Component
    {
        go.transform.position = at;
        return go.GetComponent<T>();
    }

    /// <summary>
    /// An enemy as a level spawns it: the EffectManager prefab of that name (Enemy_01 …), placed
    /// dx beside the hero (dy above). A boss gets the level's "BossHpbar" under AnyCanvas, as its
    /// wave does.
    /// </summary>
    public static CharacterBase PlaceEnemy(string prefab, float dx, float dy = 0, bool bossBar = false)
    {
        var hero = GameObject.FindWithTag("Player").transform.position;
        var go = UnityEngine.Object.Instantiate((GameObject)typeof(EffectManager).GetField(prefab).GetValue(EffectManager.Instance), new Vector2(hero.x + dx, hero.y + dy), Quaternion.identity);
        var enemy = go.GetComponent<CharacterBase>();
        if (bossBar)
        {
            UnityEngine.Object.Instantiate(EffectManager.Instance.BossHpbar, GameObject.FindWithTag("AnyCanvas").transform).name = "BossHpbar";
            enemy.hpbarObj = GameObject.Find("BossHpbar");
        }
        return enemy;
    }
}

/// <summary>
/// The enemies' and the props' clips: a long attack's box as far as its entry of the skill table
/// reaches (the box the AI picked the attack with), the events that throw and fire (HurlBomb,
/// HurlDagger, Shoot), steam, flash, the lion's leap, the drone's fall, and the hit boxes that the
/// props' clips open.
/// </summary>
public partial class Clips
{
    /// <summary>Where in its clip each event of a state fires (normalized time).</summary>
    static readonly float[] Throw = { 0.5f }, Burst = { 0.3f, 0.5f, 0.7f }, Start0 = { 0f };
    /// <summary>The fortress's volley: eleven pairs, the last one level.</summary>
    static readonly float[] Volley = Enumerable.Range(0, 11).Select(i => 0.05f + i * 0.09f).ToArray();
    readonly Dictionary<string, List<(float at, System.Action call)>> events = new Dictionary<string, List<(float, System.Action)>>();
    Dictionary<string, SkillInfo> reach;
    BoxCollider2D box, body;
    Vector2 boxSize, boxOffset;

    void EnemyClips()
    {
        box = hitBox.GetComponent<BoxCollider2D>();
        body = GetComponents<BoxCollider2D>().FirstOrDefault();   // (GetComponent would give a blank one a body)
        boxSize = box.size; boxOffset = box.offset;
        object table = fighter?.GetType().GetField("mySkList", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(fighter);
        reach = table == null ? new Dictionary<string, SkillInfo>() : table.GetType().GetFields().Where(f => f.FieldType == typeof(SkillInfo)).ToDictionary(f => f.Name, f => (SkillInfo)f.GetValue(table));

        // Throwing and firing states call their event instead of opening the fist's box, and a
        // state that does no damage (a wind-up, a turn) opens no box.
        var fire = new[] { On("Hurl", Throw, null, "HurlBomb", "HurlDagger", "Shoot"), On("StandForward", fighter is BOSS_SteelFortress ? Volley : Burst, "forward", "Shoot"), On("StandToUp", Burst, "up", "Shoot") };
        attacks.RemoveWhere(s => fire.Contains(s) || !(fighter is PlayerControl) && reach[s].atkDamage == 0);
        On("Move", Start0, null, "showSteam");
        On("Dead", Start0, null, "flashScreen");
        // The lion's pounce leaps; the drone's fall ends lying (the clip's transition enters FallDown).
        if (fighter is E_Lion) Add("Attack_1", 0.2f, () => { fighter.MoveX(8); fighter.MoveYF(9); });
        if (fighter is E_FlyMechani) Add("FallFly", 1, () => fighter.setAnim("FallDown", true));
        // The props' boxes: the bomb bottle explodes, the dagger cuts while it flies, the gas tank
        // rolls, slides and explodes; a fired bomb that lands explodes and goes.
        if (fighter is BombBar) Window("Dead");
        if (fighter is Dangger) Window("");   // the controller's default clip: nothing plays another until it falls
        if (fighter is GasTank) { Window("GetUpRoll"); Window("Dash"); Window("Dead"); }
        if (GetComponents<Bomb>().FirstOrDefault() is Bomb bomb) { Window(""); On("Dead", Start0, "normal", "showExplode"); Add("Dead", 1, Event(bomb, "destroyMe")); }
    }

    void Window(string state) => Add(state, 0, () => hitBox.SetActive(true));

    /// <summary>The first of the methods that this object's scripts have, called with arg when it takes one; the state, or null when there is none.</summary>
    string On(string state, float[] times, object arg, params string[] methods)
    {
        foreach (var c in GetComponents<MonoBehaviour>())
            foreach (var m in methods)
            {
                var call = Event(c, m, arg);
                if (call == null) continue;
                foreach (var t in times) Add(state, t, call);
                return state;
            }
        return null;
    }

    void Add(string state, float at, System.Action call)
    {
        if (!events.TryGetValue(state, out var list)) events[state] = list = new List<(float, System.Action)>();
        list.Add((at, call));
    }

    static System.Action Event(object target, string name, object arg = null)
    {
        for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            if (m == null) continue;
            var args = m.GetParameters().Select(p => arg ?? p.DefaultValue).ToArray();
            return () =>
            {
                try { m.Invoke(target, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            };
        }
        return null;
    }

    /// <summary>The events of the current state whose moment lies in (from, to].</summary>
    void Events(float from, float to)
    {
        if (state == null || !events.TryGetValue(state, out var list)) return;
        foreach (var (at, call) in list)
            if (from < at && to >= at) call();
    }

    /// <summary>
    /// The attack's box: the clip's own box, or for an attack that reaches farther, its table
    /// entry's reach from the body (x from its start, y from the body's centre).
    /// </summary>
    void Reach(string attack)
    {
        if (reach.TryGetValue(attack, out var sk) && body != null && sk.atkRangeXStart + sk.atkRangeX > boxOffset.x + boxSize.x / 2)
        {
            box.size = new Vector2(sk.atkRangeX, body.size.y * sk.atkRangeYScale);
            box.offset = new Vector2(body.offset.x + sk.atkRangeXStart + sk.atkRangeX / 2, body.offset.y + sk.atkRangeYStart);
        }
        else
        {
            box.size = boxSize;
            box.offset = boxOffset;
        }
    }
}
