using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the clips' part on a fighter: the Animator has no clips here, so what a clip's keyframes and
/// events would do happens at the moment the clip would do it. An attack state (a state named after
/// an entry of the fighter's skill table) opens the fighter's HitBox from 30 % to 60 % of the clip.
/// </summary>
public partial class Clips : MonoBehaviour
{
    public const float Open = 0.3f, Close = 0.6f;
    CharacterBase fighter;
    Animator anim;
    GameObject hitBox;
    HashSet<string> attacks;
    string state;
    float last;

    void Start()
    {
        fighter = GetComponent<CharacterBase>();
        anim = GetComponent<Animator>();
        hitBox = transform.Find("HitBox").gameObject;
        var table = fighter?.GetType().GetField("mySkList", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.FieldType;
        attacks = new HashSet<string>(table == null ? new string[0] : table.GetFields().Where(f => f.FieldType == typeof(SkillInfo)).Select(f => f.Name));
        EnemyClips();
        if (fighter is PlayerControl) HeroAttacks();
    }

    void LateUpdate()
    {
        var info = anim.GetCurrentAnimatorStateInfo(0);
        float t = info.normalizedTime;
        string now = anim.CurrentState;
        bool entered = now != state, restarted = entered || t < last;
        if (restarted)
        {
            if (hitBox.activeSelf) hitBox.SetActive(false);
            state = now;
            last = 0;
        }
        if (attacks.Contains(state ?? ""))
        {
            if (last < Open && t >= Open) { Reach(state); hitBox.SetActive(true); }
            if (last < Close && t >= Close) hitBox.SetActive(false);
        }
        Events(restarted ? -1 : last, t);
        if (fighter is PlayerControl) HeroEvents(entered, t);
        last = t;
    }

    // ------------------------------------------------------------------ the hero's clips (PlayerControl)
    /// <summary>Transitions of the hero's controller: a clip that passes on to its second part near its end.</summary>
    static readonly Dictionary<string, string> HeroFollows = new Dictionary<string, string>
    {
        ["RiseDragon"] = "RiseDragon_2", ["RiseDragonS"] = "RiseDragonS_2", ["UnquePunch"] = "UnquePunch_2",
        ["RiseDragonSuper"] = "RiseDragonSuper_2", ["RiseDragonSuper_2"] = "RiseDragonSuperLast",
    };
    /// <summary>The gun clips and the angle of their shot (0 ahead, 45 up, -45 down).</summary>
    static readonly Dictionary<string, float> HeroShots = new Dictionary<string, float>
    {
        ["StandForward"] = 0, ["CrouchForward"] = 0, ["AirForward"] = 0, ["StandToUp"] = 45, ["CrouchToUp"] = 45, ["AirToDown"] = -45,
    };
    /// <summary>The sword clips and the light each leaves.</summary>
    static readonly Dictionary<string, string> HeroSwordLights = new Dictionary<string, string>
    {
        ["Attack_0"] = "SL00", ["Attack_1"] = "SL01", ["Attack_heavy"] = "SL02", ["CrouchAtk_0"] = "SL00_2",
        ["CrouchAtk_heavy"] = "SL02_2", ["BlastStraightPunch"] = "SL01_2", ["AirAttack_heavy"] = "SL03",
    };
    public const float Exit = 0.9f;

    /// <summary>The hero's attack clips are those that hit: not the dash, the rolls, nor Doom (its light balls hit).</summary>
    void HeroAttacks()
    {
        var table = new Skill_Hero();
        attacks.RemoveWhere(n => typeof(Skill_Hero).GetField(n).GetValue(table) is SkillInfo s && (s.atkDamage == 0 || s.weaponType == "lightBall"));
    }

    /// <summary>
    /// The hero's clip events, sent to its scripts as an animation event is: a clip entered through a
    /// transition announces itself (switchState); a gun clip fires (ShowGunFire, goShootRay) and a sword
    /// clip leaves its light (addSwordLight) when its hit would land; the idle clip rolls its
    /// alternative idle at each loop (IdleRan).
    /// </summary>
    void HeroEvents(bool entered, float t)
    {
        bool at(float moment) => last < moment && t >= moment;
        if (entered && HeroFollows.ContainsValue(state)) SendMessage("switchState", state);
        if (HeroFollows.TryGetValue(state, out var next) && at(Exit)) anim.Play(next, 0, 0);
        if (HeroShots.TryGetValue(state, out var rot) && at(Open))
        {
            SendMessage("ShowGunFire", rot);
            SendMessage("goShootRay", rot);
        }
        if (fighter.ThisWeapon == WeaponState.Sword && HeroSwordLights.TryGetValue(state, out var light) && at(Open)) SendMessage("addSwordLight", light);
        if (state == "Idle" && Mathf.Floor(t) > Mathf.Floor(last)) SendMessage("IdleRan", "FistIdle");
    }
}
