/*
 * Holds four preset SkillInfo attack definitions whose settings come from the object initializers;
 * damage is given as negative values.
 */
using UnityEngine;

public class Skill_GlassRed
{
    public SkillInfo Attack_0 = new SkillInfo
    {
        skillName = "刺拳",
        soundList = new string[] { "hit_1" },
        atkDamage = -6,
        atkRangeX = 2.2f,
        atkChance = 1f
    };

    /// <summary>
    /// With atkChance at 0, this entry is given a zero chance value, unlike the other three.
    /// </summary>
    public SkillInfo Attack_1 = new SkillInfo
    {
        skillName = "直拳",
        atkDamage = -7,
        addRepulse = new Vector2(3, 0),
        effectList = new string[] { "HitEff_1" },
        stiffTime = 0.5f,
        atkChance = 0
    };

    public SkillInfo Attack_k0 = new SkillInfo
    {
        skillName = "踹击",
        atkDamage = -8,
        freezeTime = 0.1f,
        shakeTime = 3,
        isStrikeStuff = true,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(5, 5),
        effectList = new string[] { "HitEff_3" },
        atkRangeX = 2f,
        atkChance = 0.5f
    };

    /// <summary>
    /// Attack_heavy and Attack_k0 both set reactAnimName to FallFly, but the heavy attack has a
    /// stronger upward repulse and more damage.
    /// </summary>
    public SkillInfo Attack_heavy = new SkillInfo
    {
        skillName = "重击",
        atkDamage = -12,
        shakeTime = 3,
        isStrikeStuff = true,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(5, 6),
        effectList = new string[] { "HitEff_1" },
        freezeTime = 0.1f,
        atkRangeX = 2.2f,
        atkChance = 1f
    };
}
