/*
 * Skill table for a soldier enemy, held as public SkillInfo fields with default damage, knockback,
 * range, chance and hit effects. Every new instance builds its own SkillInfo objects from these
 * initialisers.
 */
using UnityEngine;

public class Skill_Soldier
{
    public SkillInfo Attack_0 = new SkillInfo
    {
        skillName = "枪托攻击",
        atkDamage = -15,
        
        addRepulse = new Vector2(5,0),

        shakeTime = 3f,
        stiffTime = 0.5f,
        effectList = new[] {"HitEff_1"},
        
     
        atkRangeX = 2.3f,
        atkChance = 1,
    };
    /// <summary>
    /// Unlike the melee entry, this one sets a weaponType and a FallFly reaction, with upward
    /// knockback.
    /// </summary>
    public SkillInfo Hurl = new SkillInfo
    {
        skillName = "手雷",
        atkRangeXStart = 5,
        atkRangeX = 6,
        atkRangeYScale = 4,
        atkChance = 0.1f,
        weaponType = "Bomb",
        atkDamage = -20,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(5,8),

        effectList = new[] {"HitEff_1"},
        soundList = new[] {"hit_2"},
    };
    
    
    public SkillInfo StandForward = new SkillInfo
    {
        skillName = "向前射击",
        
      
        atkRangeX = 8,
        atkRangeXStart = 2.5f,
        atkRangeYScale = 1.4f,
        atkChance = 0.2f,
    
    };
    
    public SkillInfo StandToUp = new SkillInfo
    {
        skillName = "向上射击",
        
      
        atkRangeX = 8,
        atkRangeXStart = 2.5f,
        atkRangeYStart = 4,
        atkRangeYScale = 2f,
        atkChance = 0.2f,
    
    };
    /// <summary>
    /// Bullet has atkChance 0 and no range fields, unlike the other entries. It sets a short
    /// freezeTime.
    /// </summary>
    public SkillInfo Bullet = new SkillInfo
    {
        skillName = "机枪子弹",
        atkDamage = -8,


        weaponType = "Bullet",
        addRepulse = new Vector2(3,0),

        effectList = new[] {"GunHurt"},
        soundList = new[] {"s_bulletHurt0"},
  
        freezeTime = 0.1f,
        atkChance = 0f,
    };
}
