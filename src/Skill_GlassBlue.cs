/*
 * Holds four SkillInfo presets as public fields, each giving damage as a negative number along
 * with range, hit chance, knockback, sounds and effects.
 */
using BRAROTO;
using UnityEngine;

public class Skill_GlassBlue
{
    /// <summary>
    /// A short-range hit with horizontal knockback that only stiffens the target for 0.5.
    /// </summary>
    public SkillInfo Attack_1 = new SkillInfo
    {
        skillName = "直拳",
        atkDamage = -7f,
        addRepulse = new Vector2(3, 0),
        soundList = new string[] { "hit_0" },
        effectList = new string[] { "HitEff_1" },
        stiffTime = .5f,

        atkRangeX = 2f,
        atkChance = 1,
    };
    /// <summary>
    /// Chosen half as often as the others. Like Attack_heavy, it sends the target into FallFly with
    /// upward knockback.
    /// </summary>
    public SkillInfo Attack_k0 = new SkillInfo
    {
        skillName = "踹击",
        atkDamage = -8f,
        freezeTime = .1f,
        shakeTime = 3,
        isStrikeStuff = true,
        reactAnimName = dName.FallFly,
        addRepulse = new Vector2(5, 5),
        soundList = new string[] { "hit_1" },
        effectList = new string[] { "HitEff_3" },

        atkRangeX = 2f,
        atkChance = .5f,
    };
    public SkillInfo Attack_heavy = new SkillInfo
    {
        skillName = "重击",
        atkDamage = -12f,
        shakeTime = 3,
        isStrikeStuff = true,
        reactAnimName = dName.FallFly,
        addRepulse = new Vector2(5, 6),
        effectList = new string[] { "HitEff_1" },
        freezeTime = .1f,

        atkRangeX = 2.2f,
        atkChance = 1f,
    };
    /// <summary>
    /// A ranged attack whose reach starts 3.3 units out and extends 7, with hit chance 0.18.
    /// </summary>
    public SkillInfo Hurl = new SkillInfo
    {
        skillName = "射钉枪",
        atkRangeXStart = 3.3f,
        atkRangeX = 7,
        atkRangeYScale = 1,
        atkChance = .18f,
        atkDamage = -3,
        addRepulse = new Vector2(2, 0),
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_bulletHurt0" },
    };
}
