using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// Skill table for the cyborg boss; like the cannon's, public fields become skill entries.
/// </summary>
public class Skill_Cyborg
{
    public SkillInfo Attack_0 = new SkillInfo//攻击1
    {
        skillName = "攻击1",//设置简称
        atkDamage = -10,//基础攻撃力
        addRepulse = new Vector2(2, 0),//击退力
        atkRangeX = 2.3f,//x轴范围
        atkChance = 1f,//释放概率
    };
    public SkillInfo Attack_1 = new SkillInfo//攻击2
    {
        skillName = "攻击2",//设置简称
        atkDamage = -10,//基础攻撃力
        addRepulse = new Vector2(2, 0),//击退力
        atkRangeX = 2.3f,//x轴范围
        atkChance = 1,//释放概率
    };
    public SkillInfo Attack_2 = new SkillInfo//攻击3
    {
        skillName = "攻击3",//设置简称
        atkDamage = -11,//基础攻撃力
        addRepulse = new Vector2(2f, 0),//击退力
        isStrikeStuff = true,
        atkRangeX = 2.3f,//x轴范围
        atkChance = 1,//释放概率
    };
    /// <summary>
    /// atkChance 0 keeps this out of random range-based choice; it only occurs when triggered by
    /// other code.
    /// </summary>
    public SkillInfo Attack_3 = new SkillInfo//攻击4
    {
        skillName = "攻击4",//设置简称
        atkDamage = -12,//基础攻撃力
        reactAnimName = "FallFly",
        addRepulse = new Vector2(3, 8),//击退力
        shakeTime = 3,
        freezeTime = 0.1f,//顿帧时间
        isStrikeStuff = true,
        atkChance = 0,//释放概率
    };

    /// <summary>
    /// Heavy blow launches the target via FallFly with strong repulse and a long shake.
    /// </summary>
    public SkillInfo Attack_heavy = new SkillInfo//重击
    {
        skillName = "重击",//设置简称
        atkDamage = -15,//基础攻撃力
        reactAnimName = "FallFly",
        addRepulse = new Vector2(7, 5),//击退力
        shakeTime = 5,
        freezeTime = 0.1f,//顿帧时间
        effectList = new string[] { "HitEff_1" },
        isStrikeStuff = true,
        atkChance = 0,//释放概率
    };

    public SkillInfo AirAttack_0 = new SkillInfo//飞踢
    {
        skillName = "飞踢",//设置简称
        atkDamage = -10,//基础攻撃力
        freezeTime = 0.1f,
        addRepulse = new Vector2(3, 0),//击退力（x，y）
        atkRangeX = 3,//x轴范围
        atkChance = 0f,//释放概率
    };

    public SkillInfo Bullet = new SkillInfo
    {
        skillName = "机枪子弹",//技能的简称
        atkDamage = -6,//基础攻撃力
        weaponType = "Bullet",//武器类型名
        addRepulse = new Vector2(3, 0),//击退力
        effectList = new string[] { "GunHurt" },//击中特效，在HurtBehavior上的obj中取一个名字
        soundList = new string[] { "s_bulletHurt0" },//击中音效
        freezeTime = 0.1f,//顿帧时间
        atkChance = 0,
    };

    public SkillInfo StandForward = new SkillInfo//向前射击
    {
        skillName = "向前射击",//设置简称
        atkRangeX = 8,//x轴范围
        atkRangeXStart = 2.5f,//开始位置
        atkRangeYScale = 1.4f,//y轴范围
        atkChance = 0.2f,//释放概率
    };

    public SkillInfo StandToUp = new SkillInfo//向上射击
    {
        skillName = "向上射击",//设置简称
        atkRangeX = 8,//x轴范围
        atkRangeXStart = 2.5f,//开始位置
        atkRangeYStart = 4,
        atkRangeYScale = 2,//y轴范围
        atkChance = 0.2f,//释放概率
    };

    /// <summary>
    /// Half chance to start the special mode when a target is within 10 units beyond a 2.5 offset.
    /// </summary>
    public SkillInfo SetPose = new SkillInfo//启动无双
    {
        skillName = "无双启动",//设置简称
        atkRangeX = 10,//x轴范围
        atkRangeXStart = 2.5f,//开始位置
        atkChance = 0.5f,//释放概率
    };

    /// <summary>
    /// Low damage per hit with chance 0; it is only used once the special mode runs.
    /// </summary>
    public SkillInfo BlastStraightPunch = new SkillInfo//无双攻击
    {
        skillName = "无双攻击",//设置简称
        atkDamage = -4,
        addRepulse = new Vector2(4, 0),
        soundList = new string[] { "hit_6" },//音效列表
        atkChance = 0f,//释放概率
    };

}
