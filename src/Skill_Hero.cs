/*
 * Holds the hero's moves as SkillInfo records, each giving a name plus damage, cost, score, hit
 * reaction, knockback, freeze, shake, effect and sound settings. The numbers join a fixed base
 * with bonuses read from HeroState.State: allAddPow for most attacks, swordAddPow added on top for
 * the blade moves, gunAddPow alone for GunHit and GunHitUp, and mpDown for MP costs. Damage and
 * costs are written as negated sums. Several attacks come in pairs where a _noFallFly record
 * repeats the other but drops its FallFly reaction and knockback.
 */
using UnityEngine;

/// <summary>
/// Field initializers run in declaration order each time a Skill_Hero is constructed, so every
/// HeroState.State bonus is read at that moment. Changing a bonus later leaves an existing
/// instance's records as they were unless the fields are reassigned. Example with allAddPow = 3 and
/// mpDown = 2: Dash gets needMp -(9 + 2) = -11, Attack_0 gets atkDamage -(8 + 3) = -11, and
/// DashKick gets atkDamage -15 and needMp -17. GunHit and GunHitUp share damage, score, effects,
/// sounds and otherParam, but differ in knockback, and only GunHit sets addRepulse2.
/// </summary>
public class Skill_Hero
{
    #region 动作

    //伤害取负值
    /// <summary>
    /// 冲锋
    /// </summary>
    public SkillInfo Dash=new SkillInfo() { skillName="冲锋",needMp=-(9+HeroState.State.mpDown) };
    /// <summary>
    /// 完美防御
    /// </summary>
    public SkillInfo PrefectDefence = new SkillInfo() { skillName = "完美防御",addScore=10};
    /// <summary>
    /// 翻滚闪避
    /// </summary>
    public SkillInfo GetUpRoll=new SkillInfo() { skillName="翻滚闪避",needMp=-(7+ HeroState.State.mpDown) };
    /// <summary>
    /// 空中调整
    /// </summary>
    public SkillInfo GetUpSuper=new SkillInfo() { skillName="空中调整",needMp=-(7+ HeroState.State.mpDown) };

    //枪的技能
    /// <summary>
    /// 枪击
    /// </summary>
    public SkillInfo GunHit=new SkillInfo() {
        skillName="枪击",weaponType="Bullet",atkDamage=-(4+HeroState.State.gunAddPow),
        addScore=20,addRepulse=new Vector2(2,0),addRepulse2=new Vector2(1,5),
        //跟着身体闪烁
        effectList=new string[] { "GunHurt" },soundList=new string[] { "s_bulletHurt0" },
        otherParam=new object[] { "flashBody",0.2f,Color.red,0.1f }};
    /// <summary>
    /// 向上枪击
    /// </summary>
    public SkillInfo GunHitUp=new SkillInfo() { skillName="向上枪击",weaponType = "Bullet",atkDamage=-(4+HeroState.State.gunAddPow),
        addScore = 20,addRepulse=new Vector2(0.5f,5),
        //跟着身体闪烁
        effectList = new string[] { "GunHurt" }, soundList = new string[] { "s_bulletHurt0" },
        otherParam = new object[] { "flashBody", 0.2f, Color.red, 0.1f }};

    //动作技能
    /// <summary>
    /// Dash冲击——倒地追击
    /// </summary>
    public SkillInfo ChaseAttack=new SkillInfo() { skillName="倒地追击",isAreaAtk=false,atkDamage=-(10+HeroState.State.allAddPow),
        addScore = 20,animStartTime=0.5f,reactAnimName="FallDown",switchName="FallDown_noParam"};
    /// <summary>
    /// Dash爆裂脚x3
    /// </summary>
    public SkillInfo DashKick = new SkillInfo() {skillName = "爆裂脚x3", atkDamage = -(12+HeroState.State.allAddPow), needMp = -(15+HeroState.State.mpDown),
        addScore = 200,freezeTime=0.05f,shakeTime=3,effectList=new string[] { "HitEff_1","HitEff_3" },reactAnimName="FallFly",addRepulse=new Vector2(5,5) };
    /// <summary>
    /// 裂空脚x5
    /// </summary>
    public SkillInfo AirAttack_3 = new SkillInfo() {skillName = "裂空脚x5", atkDamage = -(12+HeroState.State.allAddPow), needMp = -(13+HeroState.State.mpDown),
        addScore = 150,freezeTime=0.05f,stiffTime=0.6f,addRepulse=new Vector2(5,0) };
    /// <summary>
    /// 回身踢
    /// </summary>
    public SkillInfo BackKick = new SkillInfo() {skillName = "回身踢", atkDamage = -(18+HeroState.State.allAddPow), addScore = 300, freezeTime = 0.1f, shakeTime = 3, isStrikeStuff = true,
        effectList = new string[] { "HitEff_1", "HitEff_3" },soundList=new string[] { "hit_2","hit_6" },reactAnimName = "FallFly",addRepulse=new Vector2(3,8) };
    /// <summary>
    /// 上勾拳
    /// </summary>
    public SkillInfo UpHook = new SkillInfo()
    {
        skillName = "上勾拳",atkDamage=-(18+HeroState.State.allAddPow),addScore=300,freezeTime=0.21f,shakeTime=3,
        isStrikeStuff=true,effectList=new string[] { "HitEff_1" ,"HitEff_3"},reactAnimName="FallFly",addRepulse=new Vector2(2,14)
    };
    /// <summary>
    /// 音速冲击x5
    /// </summary>
    public SkillInfo BlastStraightPunch = new SkillInfo()
    {
        skillName = "音速冲击x5", otherParam = new object[] { "superAtk" },
        atkDamage = -(8 + HeroState.State.allAddPow), needMp = -(22 + HeroState.State.mpDown), addScore = 100, freezeTime = 0.1f,
        effectList = new string[] { "HitEff_1", "HitEff_2" }, effectPos = new Vector4[] { new Vector4(0.1f, 0, 1, 0),
            new Vector4(1, 0, 0, 0) }, soundList = new string[] { "hit_5" }, shakeTime = 4, addRepulse = new Vector2(5, 0)
    };
    /// <summary>
    /// 超音速冲击x7
    /// </summary>
    public SkillInfo BlastStraightPunchSuper = new SkillInfo()
    {
        skillName = "超音速冲击x7",
        otherParam = new object[] { "superAtk" },
        atkDamage = -(26 + HeroState.State.allAddPow),
        needPow = -1,
        addScore = 95,
        effectList = new string[] { "HitEff_1", "HitEff_2" },
        effectPos = new Vector4[] { new Vector4(0.1f, 0, 1, 0), new Vector4(1, 0, 0, 0) },
        soundList = new string[] { "hit_2", "hit_6" },
        shakeTime = 6,
        addRepulse = new Vector2(5, 0)
    };

    //剑的技能
    /// <summary>
    /// 音速冲斩
    /// </summary>
    public SkillInfo BlastStraightPunchS = new SkillInfo() { skillName = "音速冲斩x3",weaponType="Sword",
        atkDamage=-(14+HeroState.State.swordAddPow+HeroState.State.allAddPow),addScore=220,shakeTime=4,shakeLevel=5,
        reactAnimName="FallFly",freezeTime=0.1f,addRepulse=new Vector2(3,3),
        effectList = new string[] { "GunHurt", "HitEff_4", "CutEff" }, soundList = new string[] { "s_cutin" } };
    /// <summary>
    /// 无双连拳x7
    /// </summary>
    public SkillInfo UnquePunch = new SkillInfo() { skillName = "无双连拳x7", atkDamage = -(6 + HeroState.State.allAddPow), needMp = -(25 + HeroState.State.mpDown),addScore=100 };
    /// <summary>
    /// 无双连拳.强
    /// </summary>
    public SkillInfo UnquePunch_2 = new SkillInfo()
    {
        skillName = "无双连拳.强",atkDamage=-(15+HeroState.State.allAddPow),
        addScore = 150,freezeTime=0.2f,effectList=new string[] { "HitEff_1","HitEff_3" },soundList=new string[] { "hit_2","hit_6" },
        shakeTime = 6,reactAnimName = "FallFly",addRepulse=new Vector2(3,8)
    };

    /// <summary>
    /// 无双连斩x8
    /// </summary>
    public SkillInfo UnquePunchS = new SkillInfo()
    {
        skillName = "无双连斩x8",
        atkDamage = -(10 + HeroState.State.swordAddPow + HeroState.State.allAddPow),
        needMp = -(25 + HeroState.State.mpDown),addScore=90
        ,
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" }
    };
    /// <summary>
    /// 无双连斩.强
    /// </summary>
    public SkillInfo UnquePunchS_2 = new SkillInfo()
    {
        skillName = "无双连斩.强",weaponType="Sword",
        atkDamage = -(20+ HeroState.State.swordAddPow + HeroState.State.allAddPow),
        addScore=65,freezeTime=0.1f,
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },shakeTime=6,reactAnimName="FallFly",addRepulse=new Vector2(5,6)
    };

    /// <summary>
    /// 陨石落
    /// </summary>
    public SkillInfo Meteorolite = new SkillInfo() { skillName = "陨石落",otherParam=new object[] { "superAtk" },
        atkDamage=-(20+HeroState.State.allAddPow),needMp=0,addScore=80,
        effectList=new string[] { "HitEff_1","HitEff_2" },effectPos=new Vector4[] { new Vector4( 0,0,1,0),new Vector4(0.8f,0,0,0)},
        soundList=new string[] { "hit_2","hit_6" },shakeTime=5,freezeTime=0.1f,addRepulse=new Vector2(0,-5) };
    /// <summary>
    /// 陨石落强
    /// </summary>
    public SkillInfo MeteoroliteLand = new SkillInfo()
    {
        skillName = "陨石落x2",
        otherParam = new object[] { "superAtk" },
        atkDamage=-(25+HeroState.State.allAddPow),
        needMp = -(30 + HeroState.State.mpDown),
        addScore = 120
        ,
        effectList = new string[] { "HitEff_1", "HitEff_2" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0),
            new Vector4(0.8f,0, 0, 0) },
        soundList = new string[] { "hit_2", "hit_6" },
        shakeTime = 15,freezeTime=0.1f,reactAnimName="FallFly",addRepulse=new Vector2(5,10)
    };
    /// <summary>
    /// 终极毁灭
    /// </summary>
    public SkillInfo Doom = new SkillInfo() { skillName = "终极毁灭", weaponType = "lightBall",
        atkDamage = -(28 + HeroState.State.allAddPow),
       needPow=-1,addScore=50,soundList=new string[] { "s_bomb" },shakeTime=10,reactAnimName="FallFly",addRepulse=new Vector2(3,5)};

    /// <summary>
    /// 升龙击
    /// </summary>
    public SkillInfo RiseDragon = new SkillInfo()
    {
        skillName = "升龙击.首",otherParam = new object[] { "superAtk" },
        atkDamage=-(20+HeroState.State.allAddPow),
        needMp=-(16+HeroState.State.mpDown),addScore=100,shakeTime=3,freezeTime=0.1f
    };
    /// <summary>
    /// 升龙击.尾
    /// </summary>
    public SkillInfo RiseDragon_2 = new SkillInfo()
    {
        skillName = "升龙击.尾",
        otherParam = new object[] { "superAtk" },
        atkDamage=-(30+HeroState.State.allAddPow),
        addScore=250,
        effectList = new string[] { "HitEff_1", "HitEff_3" },
        soundList = new string[] { "hit_2", "hit_6" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0), new Vector4(0, 0, 0, 0) },
        shakeTime=3,freezeTime=0.1f,reactAnimName="FallFly",addRepulse=new Vector2(1,17)
    };

    /// <summary>
    /// 升龙斩
    /// </summary>
    public SkillInfo RiseDragonS = new SkillInfo()
    {
        skillName = "升龙斩.首x2",weaponType="Sword",
        otherParam = new object[] { "superAtk" },
        atkDamage = -(20 + HeroState.State.swordAddPow + HeroState.State.allAddPow),
        needMp = -(18+HeroState.State.mpDown),addScore=100,shakeTime=3,freezeTime=0.05f,
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" }
    };
    /// <summary>
    /// 升龙斩.尾
    /// </summary>
    public SkillInfo RiseDragonS_2 = new SkillInfo()
    {
        skillName = "升龙斩.尾",
        weaponType="Sword",
        otherParam = new object[] { "superAtk" },
        atkDamage=-(30+HeroState.State.swordAddPow+HeroState.State.allAddPow),
        addScore=250,
        effectList = new string[] { "GunHurt", "CutEff" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0), new Vector4(0, 0, 0, 0) },
        shakeTime=3,freezeTime=0.2f,reactAnimName="FallFly",addRepulse=new Vector2(1,18),soundList=new string[] { "s_cutin" }
    };

    /// <summary>
    /// 升龙击接龙击
    /// </summary>
    public SkillInfo RiseDragonCon = new SkillInfo()
    {
        skillName = "升龙击.续",
        otherParam = new object[] { "superAtk" },
        atkDamage = -(20 + HeroState.State.allAddPow),addScore=200,
        shakeTime = 3,
        freezeTime = 0.1f,
        reactAnimName = "FallFly",
        
        effectList = new string[] { "HitEff_1", "HitEff_2" },
        effectPos = new Vector4[] { new Vector4(0.1f, 0, 1, 0),  new Vector4(1, 0, 0, 0) },
        addRepulse = new Vector2(3, 10)
    };

    /// <summary>
    /// 超升龙击
    /// </summary>
    public SkillInfo RiseDragonSuper = new SkillInfo()
    {
        skillName = "超升龙击.首x8",
        otherParam = new object[] { "superAtk" },
        atkDamage=-(28+HeroState.State.allAddPow),
        needPow=-1,addScore=100,
        shakeTime=3,freezeTime=0.1f,
        effectList = new string[] { "HitEff_1", "HitEff_2" },
        effectPos = new Vector4[] { new Vector4(0.1f, 0, 1, 0), new Vector4(1, 0, 0, 0) },
        soundList = new string[] { "hit_2", "hit_6" }
    };
    /// <summary>
    /// 超升龙击.尾
    /// </summary>
    public SkillInfo RiseDragonSuper_2 = new SkillInfo()
    {
        skillName = "超升龙击.尾",
        otherParam = new object[] { "superAtk" },
        atkDamage = -(40 + HeroState.State.allAddPow),
        addScore=250,
        effectList = new string[] { "HitEff_1", "HitEff_2" },
        effectPos = new Vector4[] { new Vector4(0.1f, 0, 1, 0), new Vector4(1, 0, 0, 0) },
        soundList = new string[] { "hit_2", "hit_6" },
        shakeTime=3,freezeTime=0.1f,reactAnimName="FallFly",addRepulse=new Vector2(1,18)
    };

    /// <summary>
    /// 攻击技能——轻斩
    /// </summary>

    public SkillInfo AttackS_0 = new SkillInfo() { skillName = "轻斩-1", weaponType = "Sword",
        atkDamage = -(12 + HeroState.State.swordAddPow + HeroState.State.allAddPow),
        addScore=40,effectList=new string[] { "GunHurt", "CutEff" }, soundList = new string[] { "s_cutin" } };
    /// <summary>
    /// Matches AttackS_0 in every value except skillName, so tuning one without the other makes the
    /// two light slashes differ. Sword damage stacks both bonuses: with swordAddPow = 4 and
    /// allAddPow = 3, atkDamage = -(12 + 4 + 3) = -19. It sets no needMp, freezeTime, shake,
    /// reaction or knockback, so those SkillInfo members keep their defaults. It has no effectPos
    /// either, so only effectList names its hit effects.
    /// </summary>
    public SkillInfo AttackS_1 = new SkillInfo()
    {
        skillName = "轻斩-2", weaponType = "Sword",
        atkDamage = -(12 + HeroState.State.swordAddPow + HeroState.State.allAddPow), addScore = 40
        , effectList = new string[] { "GunHurt", "CutEff" }, soundList = new string[] { "s_cutin" }
    };
    /// <summary>
    /// The only blade record that sets isStrikeStuff. It launches the target with reactAnimName
    /// FallFly and knockback (3, 6), and its score of 300 is 7.5 times the 40 of each light slash.
    /// Like Revive, ReviveBreak and the Attack_heavy pair, it sets shakeLevel but leaves shakeTime
    /// unset. The line holding only a comma is just layout inside the initializer.
    /// </summary>
    public SkillInfo AttackS_heavy = new SkillInfo()
    {
        skillName = "重斩x2", weaponType = "Sword",
        atkDamage = -(15 + HeroState.State.swordAddPow + HeroState.State.allAddPow),
        addScore = 300
    ,
        reactAnimName = "FallFly",
        freezeTime = 0.1f,
        isStrikeStuff = true,
        addRepulse = new Vector2(3, 6),
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },shakeLevel=6
    };
    /// <summary>
    /// 下段轻斩
    /// </summary>
    public SkillInfo CrouchAtkS_0 = new SkillInfo() { skillName = "下段轻斩",weaponType = "Sword",addRepulse=new Vector2(2,0),
        atkDamage = -(12 + HeroState.State.swordAddPow + HeroState.State.allAddPow), addScore = 40
        , effectList = new string[] { "GunHurt", "CutEff" }, soundList = new string[] { "s_cutin" } };
    /// <summary>
    /// 下段重斩
    /// </summary>
    public SkillInfo CrouchAtkS_heavy = new SkillInfo()
    {
        skillName = "下段重斩",
        weaponType = "Sword",
        reactAnimName = "FallFly",
        addRepulse = new Vector2(2, 14),
        atkDamage = -(20 + HeroState.State.swordAddPow + HeroState.State.allAddPow),
        addScore = 200
        ,
        shakeTime = 6,
        effectList = new string[] { "GunHurt", "HitEff_4", "CutEff" },
        soundList = new string[] { "s_cutin" }
        ,freezeTime=0.2f
    };
    /// <summary>
    /// 空中重斩
    /// </summary>
    public SkillInfo AirAttackS_heavy = new SkillInfo()
    {
        skillName = "空中重斩x2",
        weaponType = "Sword",
        atkDamage = -(15 + HeroState.State.swordAddPow + HeroState.State.allAddPow),
        addScore = 240 ,
        shakeTime = 4,
        shakeLevel = 5,
        reactAnimName = "FallFly",
        freezeTime = 0.1f,
        addRepulse = new Vector2(2, 5),
        effectList = new string[] { "GunHurt", "HitEff_4", "CutEff" },
        soundList = new string[] { "s_cutin" }
    };
    /// <summary>
    /// 狂暴
    /// </summary>
    public SkillInfo Berserk = new SkillInfo() { skillName = "狂暴",needPow=-1,
        atkDamage=-(15+HeroState.State.allAddPow),
        effectList=new string[] { "HitEff_1","HitEff_3" },effectPos=new Vector4[] { new Vector4(0,0,1,0),new Vector4(0,0,0,0) },
        soundList=new string[] { "hit_2","hit_6" },shakeTime=10,reactAnimName="FallFly",addRepulse=new Vector2(8,12)
    };
    /// <summary>
    /// 复活之力
    /// </summary>
    public SkillInfo Revive = new SkillInfo() { skillName = "复活之力",
        atkDamage=-(20+HeroState.State.allAddPow),afterHurtAnim="FallFly",afterHurtAnimV=new Vector2(8,12),
        effectList=new string[] { "HitEff_1","HitEff_2" },effectPos=new Vector4[] { new Vector4(0,0,1,0),new Vector4(0.8f,0,0,0) },
        soundList=new string[] { "hit_2","hit_6" },shakeLevel=6
    };
    /// <summary>
    /// 保护技
    /// </summary>
    public SkillInfo ReviveBreak = new SkillInfo()
    {
        skillName = "保护技",otherParam = new object[] { "superAtk" },
        atkDamage = -(20 + HeroState.State.allAddPow),
        needHp = -15,afterHurtAnim = "FallFly",afterHurtAnimV = new Vector2(8, 6) ,
       effectList = new string[] { "HitEff_1", "HitEff_3" },
       soundList= new string[] { "s_bomb2" },shakeLevel=3
    };

    /// <summary>
    /// 轻拳
    /// </summary>
    public SkillInfo Attack_0 = new SkillInfo() { skillName = "轻拳-1", atkDamage = -(8 + HeroState.State.allAddPow), addScore = 50 };
    /// <summary>
    /// A copy of Attack_0 apart from skillName: -(8 + allAddPow) damage and 50 score, with no
    /// effects, sounds, shake, knockback, reaction or cost. With allAddPow = 0 it deals -8.
    /// Attack_2 to Attack_6 then grow from 10 to 18 base damage. Some costs elsewhere are fixed
    /// rather than scaled: needPow is -1 on BlastStraightPunchSuper, Doom, RiseDragonSuper, Berserk
    /// and AirAttack_Aid, ReviveBreak's needHp is -15, and Meteorolite's needMp is 0.
    /// </summary>
    public SkillInfo Attack_1 = new SkillInfo()
    {
        skillName = "轻拳-2",
        atkDamage = -(8 + HeroState.State.allAddPow),
        addScore = 50
    };
    /// <summary>
    /// 摆拳
    /// </summary>
    public SkillInfo Attack_2 = new SkillInfo()
    {
        skillName = "摆拳",
        atkDamage = -(10 + HeroState.State.allAddPow),
        addScore = 80,
        effectList = new string[] { "HitEff_1" },
        soundList = new string[] { "hit_1" },
        addRepulse = new Vector2(4, 0),shakeTime=3
    };
    /// <summary>
    /// 冲击勾拳
    /// </summary>
    public SkillInfo Attack_3 = new SkillInfo()
    {
        skillName = "冲击勾拳",
        atkDamage = -(15 + HeroState.State.allAddPow),
        addScore = 120,
        effectList = new string[] { "HitEff_1", "HitEff_3" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0), new Vector4(0, 0, 0, 0) },
        soundList = new string[] { "hit_5" },
        shakeTime=3,reactAnimName="FallFly",addRepulse=new Vector2(0,8)
    };
    /// <summary>
    /// Has the same skillName, damage, score, shakeTime, effects, effectPos and sound as Attack_3.
    /// It drops reactAnimName and addRepulse and adds stiffTime 0.8 instead, which no other
    /// _noFallFly record does. Because both records share a skillName, only the field chosen tells
    /// them apart. As with every effectPos in this class, it has one entry per effectList entry.
    /// </summary>
    public SkillInfo Attack_3_noFallFly = new SkillInfo()
    {
        skillName = "冲击勾拳",
        atkDamage = -(15 + HeroState.State.allAddPow),
        addScore = 120,
        stiffTime=0.8f,
        effectList = new string[] { "HitEff_1", "HitEff_3" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0), new Vector4(0, 0, 0, 0) },
        soundList = new string[] { "hit_5" },
        shakeTime = 3
    };
    /// <summary>
    /// 前突重击一式
    /// </summary>
    public SkillInfo Attack_4 = new SkillInfo()
    {
        skillName = "前突重击一式",
        atkDamage = -(15 + HeroState.State.allAddPow),
        addScore = 150,
        shakeTime = 3,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(2, 5),
    };
    /// <summary>
    /// Attack_4 without its FallFly reaction and (2, 5) knockback. Damage -(15 + allAddPow), score
    /// 150 and shakeTime 3 match, and neither record lists effects or sounds. Nothing links the
    /// two, so a damage or score change must be made in both.
    /// </summary>
    public SkillInfo Attack_4_noFallFly = new SkillInfo()
    {
        skillName = "前突重击一式",
        atkDamage = -(15 + HeroState.State.allAddPow),
        addScore = 150,
        shakeTime = 3
    };

    /// <summary>
    /// Base damage 15 with isStrikeStuff, a FallFly reaction and (2, 8) knockback. Compared with
    /// Attack_4, which has the same damage, it scores 160 instead of 150 and raises knockback y
    /// from 5 to 8. isStrikeStuff appears on seven records: BackKick, UpHook, AttackS_heavy, this
    /// pair and the Attack_heavy pair.
    /// </summary>
    public SkillInfo Attack_5 = new SkillInfo()
    {
        skillName = "下勾拳",
        atkDamage = -(15 + HeroState.State.allAddPow),
        addScore = 160,
        shakeTime = 3,
        isStrikeStuff=true,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(2, 8),
        
    };
    /// <summary>
    /// Attack_5 with reactAnimName and addRepulse removed but isStrikeStuff kept, so the pair
    /// differs only in reaction and knockback. With allAddPow = 5, both give atkDamage -20. The
    /// trailing comma after isStrikeStuff is accepted in an object initializer.
    /// </summary>
    public SkillInfo Attack_5_noFallFly = new SkillInfo()
    {
        skillName = "下勾拳",
        atkDamage = -(15 + HeroState.State.allAddPow),
        addScore = 160,
        shakeTime = 3,
        isStrikeStuff = true,
    };
    /// <summary>
    /// 重击二
    /// </summary>
    public SkillInfo Attack_6 = new SkillInfo()
    {
        skillName = "前突重击二式",
        atkDamage = -(18 + HeroState.State.allAddPow),
        addScore = 160,
        freezeTime = 0.2f, shakeTime = 5,
        
        effectList = new string[] { "HitEff_1", "HitEff_2" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0),  new Vector4(0.8f, 0, 0, 0) },
        soundList = new string[] { "hit_2", "hit_6" },
        reactAnimName = "FallFly",
        addRepulse = new Vector2(2, 14)
    };
    /// <summary>
    /// 重击
    /// </summary>
    public SkillInfo Attack_heavy = new SkillInfo()
    {
        skillName = "重击",
        atkDamage = -(26 + HeroState.State.allAddPow),
        addScore = 260, freezeTime = 0.2f,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(2, 14),
        isStrikeStuff=true,
        effectList = new string[] { "HitEff_1", "HitEff_2" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0), new Vector4(0.8f, 0, 0, 0) },
        soundList = new string[] { "hit_2", "hit_6" },
        shakeLevel = 6
    };
    /// <summary>
    /// Attack_heavy without reactAnimName and its (2, 14) knockback. Damage -(26 + allAddPow),
    /// score 260, freezeTime 0.2, isStrikeStuff, effects, effectPos, sounds and shakeLevel 6 all
    /// match. Unlike the other _noFallFly records, it has its own skillName, the base name with 2
    /// appended, so the two can be told apart by name. Its base of 26 is the highest among the
    /// Attack_ records; with allAddPow = 4 it deals -30.
    /// </summary>
    public SkillInfo Attack_heavy_noFallFly = new SkillInfo()
    {
        skillName = "重击2",
        atkDamage = -(26 + HeroState.State.allAddPow),
        addScore = 260, freezeTime = 0.2f,
        isStrikeStuff = true,
        effectList = new string[] { "HitEff_1", "HitEff_2" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0), new Vector4(0.8f, 0, 0, 0) },
        soundList = new string[] { "hit_2", "hit_6" },
        shakeLevel = 6
    };

    /// <summary>
    /// 鞭腿
    /// </summary>
    public SkillInfo Attack_k0 = new SkillInfo()
    {
        skillName = "鞭腿",
        atkDamage = -(16 + HeroState.State.allAddPow),
        addScore = 100,
        shakeTime = 3,stiffTime=0.5f,
        addRepulse=new Vector2(2,0)
    };
    /// <summary>
    /// Base damage 22 and score 300, with a FallFly reaction and knockback (0, 8), which is purely
    /// vertical. Attack_k0 above instead pushes purely sideways with (2, 0), sets stiffTime 0.5 and
    /// has no reaction. Its two effectPos entries pair in order with HitEff_1 and HitEff_2.
    /// </summary>
    public SkillInfo Attack_k1 = new SkillInfo()
    {
        skillName = "回旋踢",
        atkDamage = -(22 + HeroState.State.allAddPow),
        addScore = 300,
        shakeTime = 4,
        effectList = new string[] { "HitEff_1", "HitEff_2" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0), new Vector4(0.8f, 0, 0, 0) },
        soundList = new string[] { "hit_2", "hit_6" },
        reactAnimName = "FallFly",
        addRepulse = new Vector2(0, 8)
    };
    /// <summary>
    /// Attack_k1 without reactAnimName and the (0, 8) knockback; it keeps damage -(22 + allAddPow),
    /// score 300, shakeTime 4, effects and sounds. With allAddPow = 2, both records give -24. The
    /// comma after soundList is accepted by C#. The CrouchAtk_ and AirAttack_ records below have no
    /// _noFallFly twin.
    /// </summary>
    public SkillInfo Attack_k1_noFallFly = new SkillInfo()
    {
        skillName = "回旋踢",
        atkDamage = -(22 + HeroState.State.allAddPow),
        addScore = 300,
        shakeTime = 4,
        effectList = new string[] { "HitEff_1", "HitEff_2" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0), new Vector4(0.8f, 0, 0, 0) },
        soundList = new string[] { "hit_2", "hit_6" },
    };
    /// <summary>
    /// 下段轻击——前突下段轻击
    /// </summary>
    public SkillInfo CrouchAtk_0 = new SkillInfo()
    {
        skillName = "下段轻击",
        atkDamage = -(8 + HeroState.State.allAddPow),
        addScore = 55,addRepulse=new Vector2(3,0)
    };
    /// <summary>
    /// 下段重击
    /// </summary>
    public SkillInfo CrouchAtk_heavy = new SkillInfo()
    {
        skillName = "下段重击",
        reactAnimName = "FallFly",
        addRepulse = new Vector2(2, 14),
        atkDamage = -(20 + HeroState.State.allAddPow),
        addScore = 225,
        shakeTime = 4,
        effectList = new string[] { "HitEff_1", "HitEff_4" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0), new Vector4(0, 0, 0, 0) },
        soundList = new string[] { "hit_2", "hit_5" },
        freezeTime=0.2f
    };
    //空中攻击
    /// <summary>
    /// 空中轻击
    /// </summary>
    public SkillInfo AirAttack_0 = new SkillInfo() { skillName = "空中轻击", isAirSlowAtk = true, atkDamage = -(5 + HeroState.State.allAddPow), addScore = 50 };
    /// <summary>
    /// 空中中击
    /// </summary>
    public SkillInfo AirAttack_1 = new SkillInfo() { skillName = "空中中击", isAirSlowAtk = true, atkDamage = -(10 + HeroState.State.allAddPow), addScore = 100 };
    /// <summary>
    /// 空中飞踢
    /// </summary>
    public SkillInfo AirAttack_2 = new SkillInfo()
    {
        skillName = "空中飞踢",
        isAirSlowAtk = true,
        atkDamage = -(15 + HeroState.State.allAddPow),
        addScore = 220,
        shakeTime=4,
        shakeLevel=3,
        effectList = new string[] { "HitEff_1", "HitEff_4" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0), new Vector4(0, 0, 0, 0) },
        soundList = new string[] { "hit_1" }
    };
    /// <summary>
    /// 空中重击
    /// </summary>
    public SkillInfo AirAttack_heavy = new SkillInfo()
    {
        skillName = "空中重击",
        atkDamage = -(25 + HeroState.State.allAddPow),
        addScore = 260, shakeTime = 4,
        shakeLevel=5,
        reactAnimName = "FallFly",
        freezeTime = 0.3f,
        addRepulse = new Vector2(8, -10),
        effectList = new string[] { "HitEff_1", "HitEff_2" },
        effectPos = new Vector4[] { new Vector4(0, 0, 1, 0), new Vector4(0.8f, 0, 0, 0) },
        soundList = new string[] { "hit_2", "hit_6" },
    };
    /// <summary>
    /// 空中援护
    /// </summary>
    public SkillInfo AirAttack_Aid= new SkillInfo() { skillName = "援护攻击",needPow=-1};
    #endregion
}
