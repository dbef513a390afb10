/*
 * Holds fixed SkillInfo presets for one enemy: a melee strike, two shooting ranges with no damage
 * set, and per-bullet hit data.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skill_RobotSoldier
{
    #region 枪托攻击
    /// <summary>
    /// Damage is stored negative (-15, like the bullet's -8), and the repulse pushes only along x.
    /// </summary>
    public SkillInfo Attack_0 = new SkillInfo
    {
        skillName = "枪托攻击",
        atkDamage = -15,
        addRepulse = new Vector2(5, 0),
        shakeTime = 3f,
        effectList = new string[] { "HitEff_1" },
        atkRangeX = 2.3f,
        atkChance = 1
    };
    #endregion


    //技能范围
    #region 射击
    public SkillInfo StandForward = new SkillInfo
    {
        skillName = "向前射击",
        atkRangeX = 8,
        atkRangeYScale = 1.4f,
        atkChance = 0.2f
    };
    #endregion
    #region 向上射击
    /// <summary>
    /// Unlike the forward shot, this range starts 4 up in Y, with a wider Y scale and shorter
    /// reach.
    /// </summary>
    public SkillInfo StandToUp = new SkillInfo
    {
        skillName = "向上射击",
        atkRangeX = 6,
        atkRangeYStart = 4,
        atkRangeYScale = 2,
        atkChance = 0.2f
    };
    #endregion

    #region 机枪子弹
    /// <summary>
    /// Bullet carries the damage, effect, sound and freeze data, with atkChance 0.
    /// </summary>
    public SkillInfo Bullet = new SkillInfo
    {
        skillName = "机枪子弹",
        atkDamage = -8,
        weaponType = "Bullet",
        addRepulse = new Vector2(3, 0),
        effectList = new string[] { "GunHurt" },
        soundList = new string[] { "s_bulletHurt0" },
        freezeTime = 0.1f,
        atkChance = 0
    };
    #endregion
}
