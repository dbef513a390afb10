using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fighters' prefabs as the scripts need them: the body (rigidbody and collider on the camp's
/// layer), and the children the scripts find: HurtBox, HitBox (opened by the clips), Body, HpBar.
/// </summary>
public static partial class Host
{
    /// <summary>
    /// Which class each EffectManager enemy prefab carries. From the code: the stage that first
    /// spawns each prefab, Level11's names beside its spawns (02 "FD男刑警", 03 "精锐特战", 04 "猫人杰克",
    /// 05 "携带式检查站", 09 "特战机器人", 12 "蜂巢女士兵", 13 "蜂巢女干事", 14 "旋翼无人机", 15_1 "领主犬",
    /// 16 "蜂巢指挥官", 18 "蜂巢行政干事"), Level07's colours (08 red, 12 blue), the damage tiers of
    /// the Skill_* tables, and the bosses each level fetches by class (07, 15, 17, 19).
    /// 16 and 18, later tiers with no class of their own, reuse the strongest brawler and the soldier.
    /// </summary>
    static readonly (string field, Type cls)[] EnemyPrefabs =
    {
        ("Enemy_01", typeof(E_Worker)), ("Enemy_02", typeof(E_Worker2)), ("Enemy_03", typeof(E_Soldier)), ("Enemy_04", typeof(E_Rogue)),
        ("Enemy_05", typeof(E_StrongMan)), ("Enemy_06", typeof(E_StrongMan2)), ("Enemy_07", typeof(E_FatBob)), ("Enemy_08", typeof(E_GlassRed)),
        ("Enemy_09", typeof(E_RobotSoldier)), ("Enemy_10", typeof(E_Cannon)), ("Enemy_11", typeof(E_StrongMan3)), ("Enemy_12", typeof(E_GlassBlue)),
        ("Enemy_13", typeof(E_GlassPurple)), ("Enemy_14", typeof(E_FlyMechani)), ("Enemy_15", typeof(E_Cyborg)), ("Enemy_15_1", typeof(E_Lion)),
        ("Enemy_16", typeof(E_StrongMan3)), ("Enemy_17", typeof(BOSS_SteelFortress)), ("Enemy_18", typeof(E_Soldier)), ("Enemy_19", typeof(E_BossBloodFox)),
    };

    static void EnemyPrefabsInto(EffectManager em)
    {
        foreach (var (field, cls) in EnemyPrefabs)
        {
            var enemy = Fighter(field, cls, false, null, true);
            if (cls == typeof(E_FatBob) || cls == typeof(E_Cyborg) || cls == typeof(BOSS_SteelFortress) || cls == typeof(E_BossBloodFox))
                enemy.GetComponent<CharacterBase>().ThisEnemyType = enemyType.BOSS;
            if (cls == typeof(E_FlyMechani)) enemy.GetComponent<Rigidbody2D>().gravityScale = 0;
            if (cls == typeof(BOSS_SteelFortress)) GunsAbove((BOSS_SteelFortress)enemy.GetComponent<CharacterBase>());
            typeof(EffectManager).GetField(field).SetValue(em, enemy);
        }
        ProjectilesInto(em);
    }

    /// <summary>A fighter: the hero (tag Player) or an enemy (tag Enemy), in the scene or as a prefab (or into a given prefab).</summary>
    public static GameObject Fighter(string name, Type cls, bool hero, Transform parent = null, bool prefab = false, GameObject into = null)
    {
        var go = into ?? (prefab ? Engine.Prefab(name) : Engine.Blank(name, parent));
        go.tag = hero ? "Player" : "Enemy";
        go.layer = LayerMask.NameToLayer(hero ? "Player" : "Enemies");
        go.AddComponent<Rigidbody2D>().gravityScale = 3;
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        Child(go, "HurtBox", "HurtBox", new Vector2(1, 2), Vector2.zero);
        var hit = Child(go, "HitBox", "HitBox", new Vector2(1.6f, 1.6f), new Vector2(0.9f, 0.2f));
        hit.AddComponent<HitBox>().ignoreCamp = hero ? new[] { Camp.Player, Camp.Npc } : new[] { Camp.Enemy };
        hit.SetActive(false);
        Child(go, "Body", "Default", new Vector2(1, 0.4f), new Vector2(0, -0.9f)).AddComponent<BodyChecker>();
        if (!hero) Engine.Blank("HpBar", go.transform, typeof(BarSet));
        Engine.AddBlank(go, cls);
        go.AddComponent<Clips>();
        return go;
    }

    static GameObject Child(GameObject parent, string name, string layer, Vector2 size, Vector2 offset)
    {
        var c = Engine.Blank(name, parent.transform);
        c.layer = LayerMask.NameToLayer(layer);
        var box = c.AddComponent<BoxCollider2D>();
        box.isTrigger = true; box.size = size; box.offset = offset;
        return c;
    }
}
