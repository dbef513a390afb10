using UnityEngine;

/// <summary>
/// 攻击信息
/// One hit of one target, built by HitBox / HitBoxFly from the attacker's SkillInfo and
/// handed to the target's checkEnemyHit, then to the attacker's isHitTarget. atkIC is null for
/// projectiles (HitBoxFly).
/// </summary>
public class AttackInfo
{
    //双方
    public GameObject atkObj;       //攻击者（子弹时是子弹本身）
    public ICharacter atkIC;        //攻击者脚本，子弹为null
    public Collider2D hitCol;       //攻击盒
    public GameObject defObj;       //受击者
    public ICharacter defIC;
    public Collider2D defCol;       //受击者身体

    //技能
    public string atkName;          //技能名
    public string weaponType;
    public float damageNumer;       //伤害，负数
    public int decreaseDef;         //虚防值
    public int addScore;
    public bool isAreaAtk;
    public bool isStrikeStuff;
    public object[] otherParam;

    //受击反应
    public string animName;
    public string switchName;
    public float animStartTime;
    public string afterHurtAnim;
    public Vector2 afterHurtAnimV;
    public Vector2 atkRepulse;
    public Vector2 atkRepulse2;
    public float freezeTime;
    public float stiffTime;
    public bool isAirSlowAtk;

    //表现
    public string[] effName;
    public Vector4[] effPos;
    public string[] atkSound;
    public float shakeTime;
    public float shakeLevel;
}
