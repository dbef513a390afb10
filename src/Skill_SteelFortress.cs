using UnityEngine;

/// <summary>
/// 钢铁堡垒技能表
/// Read in field order by analyzeSkill: entries 0 and 1 (Attack_0, Attack_1)
/// are also the ones the boss uses on an oil drum in front of it, so they strike stuff.
/// StandForward is the gun volley (its Shoot events fire Bullet); Bullet has chance 0 and only
/// carries the hit data of the fired bullets. loadSkill overwrites every atkDamage by difficulty.
/// </summary>
public class Skill_SteelFortress
{
    /** 左右挥击 */
    public SkillInfo Attack_0 = new SkillInfo
    {
        skillName = "左右挥击",
        atkDamage = -20,
        addRepulse = new Vector2(5, 0),
        stiffTime = 0.5f,
        shakeTime = 3,
        freezeTime = 0.1f,
        isStrikeStuff = true,
        effectList = new[] { "HitEff_1" },
        soundList = new[] { "hit_2" },

        // The swing advances about 3 units while it lands.
        atkRangeX = 4f,
        atkRangeYScale = 1f,
        atkChance = 0.6f,
    };

    /** 前拍击 */
    public SkillInfo Attack_1 = new SkillInfo
    {
        skillName = "前拍击",
        atkDamage = -20,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(6, 8),
        shakeTime = 5,
        freezeTime = 0.1f,
        isStrikeStuff = true,
        effectList = new[] { "HitEff_3" },
        soundList = new[] { "hit_5" },

        atkRangeX = 4f,
        atkRangeYScale = 1f,
        atkChance = 0.5f,
    };

    /** 连续左右 */
    public SkillInfo Attack_2 = new SkillInfo
    {
        skillName = "连续左右",
        atkDamage = -20,
        // Several blows in a row: each one pushes and stuns instead of knocking down.
        addRepulse = new Vector2(4, 0),
        stiffTime = 0.5f,
        shakeTime = 3,
        freezeTime = 0.1f,
        effectList = new[] { "HitEff_1" },
        soundList = new[] { "hit_6" },

        // It charges further than the other two (MoveX 8 then 6).
        atkRangeX = 5f,
        atkRangeYScale = 1f,
        atkChance = 0.3f,
    };

    /** 机枪扫射 */
    public SkillInfo StandForward = new SkillInfo
    {
        skillName = "机枪扫射",

        // Out of reach of the fists: the volley fans from 26° down up to level.
        atkRangeXStart = 3f,
        atkRangeX = 9f,
        atkRangeYScale = 1.5f,
        atkChance = 0.3f,
    };

    /** 机枪子弹 */
    public SkillInfo Bullet = new SkillInfo
    {
        skillName = "机枪子弹",
        atkDamage = -5,

        weaponType = "Bullet",
        addRepulse = new Vector2(3, 0),
        freezeTime = 0.1f,
        effectList = new[] { "GunHurt" },
        soundList = new[] { "s_bulletHurt0" },

        atkChance = 0f,
    };
}
