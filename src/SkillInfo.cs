using UnityEngine;

/// <summary>
/// 技能信息
/// One attack of a fighter, as written in the Skill_X tables. The fighter points mySK
/// at an entry when its hit box opens (hitBoxOnEnable), and HitBox / HitBoxFly copy it into an
/// AttackInfo at contact time. The entries are shared by reference, so a fighter swaps mySK for
/// a fresh SkillInfo instead of clearing it (reSetSkillInfo).
/// Damage and costs are negative: they are the change applied to the target's hp and to the
/// user's mp / pow / hp.
/// </summary>
public class SkillInfo
{
    public string skillName;        //技能名（显示用，不是状态名）
    public float atkDamage;         //伤害，负数
    public int addScore;            //每次命中的加分
    public int decreaseDef;         //虚防值（无视对方的防御量）
    public string weaponType;       //武器类型 "Bullet" "Sword" "Bomb" "lightBall" "Dangger"

    //消耗（负数）
    public int needMp;
    public int needHp;
    public int needPow;

    //受击反应
    public string reactAnimName;    //受击者播放的状态，空则用默认受击动作
    public string switchName;       //交给switchState的状态名，空则同reactAnimName
    public float animStartTime;     //受击动作从这个时间开始播
    public string afterHurtAnim;    //受击动作播完之后播的状态
    public Vector2 afterHurtAnimV;  //以及那时的速度
    public Vector2 addRepulse;      //推力，x朝离开攻击者的方向
    public Vector2 addRepulse2;     //第二推力（目标在空中时）
    public float freezeTime;        //顿帧时间（秒）
    public float stiffTime;         //僵直时间（秒）
    public bool isAirSlowAtk;       //浮空技能：目标在空中放慢
    public bool isAreaAtk;          //群体技能
    public bool isStrikeStuff;      //能撞动物件（油桶滚动）

    //表现
    public string[] effectList;     //特效名
    public Vector4[] effectPos;     //特效偏移 (x, y, 跟随受击者≠0, 未用)
    public string[] soundList;      //命中音效，随机一个
    public float shakeTime;         //震屏次数
    public float shakeLevel = 3;    //震屏幅度
    public object[] otherParam;     //{"superAtk"} {"flashBody", time, Color, rate} {"rangeColor", Color}

    //AI：技能范围与概率（analyzeSkill 读取）
    public float atkChance;
    public float atkRangeX;
    public float atkRangeXStart;
    public float atkRangeYStart;
    public float atkRangeYScale = 1;    //高度 = 身体高度 × 此值
}
