/*
 * Declares the shared contract for anything that can fight or be hit: its camp, current action,
 * physics and animation handles, combat stats, hurt and freeze hooks, and a family of setAnim
 * overloads. It also declares the enums those members and other code rely on. Only signatures are
 * given, so all behaviour lives in the implementing classes. Members with only a getter, such as
 * the animator, collider, rigidbody and the hurt animation and sound names, can be read through
 * the interface but not replaced by callers.
 */
using UnityEngine;
using System;

public interface ICharacter
{
    Camp MyCamp { get; set; }
    enemyType MyEnemyType { get; set; }
    SkillInfo MySK { get; set; }
    ICharacter HitMeIC { get; set; }
    AttackInfo HitMeAtkInfo { get; set; }
    Action MyAction { get; set; }
    Animator MyAnim { get;}
    Collider2D MyCollider { get;}
    BodyChecker MyBodyBox { get; }
    Rigidbody2D MyRB{ get; }
    int MyRenderOrder { get; set; }
    int CrossTarget { get; set; }
    string AfterFreezeAnim { get; set; }
    string MyHurtAnim { get; }
    string MyHurtSound { get; }


    float Facing { get; set; }//朝向
    bool InAir { get; set; }
    bool IsAirSlow { get; set; }
    float NowAirSlowTime { get; set; }
    bool IsDead { get; set; }
    bool IsBerserk { get; set; }
    bool IsSolidBody { get; set; }
    bool IsDeadAtk { get; set; }
    bool IsFallDownBeat { get; set; }
    bool IsFallDownCross { get; set; }
    float HitDir { get; set; }//受击方向
    bool InAirSkill { get; set; }
    bool IsHitFreeze { get; set; }
    float Darg { get; set; }//阻尼
    int Hp { get; set; }
    int Mp { get; set; }
    int Pow { get; set; }
    int Def { get; set; }
    float Gravity { get; set; }
    float DefaultGravity { get; set; }
    string MyAfterHurtAnim { get; set; }
    Vector2 MyAfterHurtAnimV { get; set; }
    float MyStiffTime { get; set; }
    int AddExp { get;}
    int AddMp { get;}
    int AddHp { get;}
    float AddExpChance { get; }
    float AddMpChance { get; }
    float AddHpChance { get; }
    void setValue(string val, int n);
    void onHurt(AttackInfo atkInfo);
    void startFreezeMe(float time, Vector2 repulse, float dir);
    /// <summary>
    /// Callers that omit flashRate get 0.2f; as a C# default parameter, that value is compiled into
    /// each call site rather than read from here.
    /// </summary>
    void startFlashBody(float time, Color color, float flashRate = 0.2f);
    void checkEnemyHit(AttackInfo atkInfo);
    void reSetVaule();
    void loadSkill();
    void reSetSkillInfo();
    void reSetTempAtkInfo();
    void airSlow(float n);
    void airSlow(float n,float drag);
    void stepOnMoveX(float x);
    void setRepulse(Vector2 _velocity, float _dir);

    /// <summary>
    /// When a call could match several overloads, C# prefers one whose parameters are all supplied
    /// over one that needs defaults filled in. So setAnim(name) binds to the single-parameter
    /// overload and setAnim(name, 2) to the (string, int) one, and this full form is reached only
    /// with four or five arguments or with named ones.
    /// </summary>
    void setAnim(string stateName, int comboNum = 0, bool cleanVelocity = false, float beginTime = 0, int layer = 0);

    void setAnim(string stateName);

    void setAnim(string stateName, float beginTime);

    void setAnim(string stateName, string switchName, float beginTime = 0);

    /// <summary>
    /// An integer literal matches int exactly, so setAnim(name, 0) picks this comboNum overload,
    /// not the beginTime one; write 0f to mean a start time.
    /// </summary>
    void setAnim(string stateName, int comboNum);

    void setAnim(string stateName, float beginTime, bool cleanVelocity);

    void setAnim(string stateName, float beginTime, Vector2 velocity);

    void setAnim(string stateName, string switchName, float beginTime, Vector2 velocity);

    void setAnim(string stateName, int comboNum, bool cleanVelocity);

    void setAnim(string stateName, int comboNum, Vector2 velocity);

    void setAnim(string stateName, Vector2 velocity);

    /// <summary>
    /// A bare bool, as in setAnim(name, true), lands here, while setAnim(name, 0.3f, true) goes to
    /// the (string, float, bool) overload.
    /// </summary>
    void setAnim(string stateName, bool cleanVelocity);

}

//角色阵营
[System.Serializable]
public enum Camp
{
    /// <summary>
    /// Serialized enum fields are stored by numeric value, so inserting or reordering members
    /// changes the meaning of values already saved in scenes or assets; Player is 0.
    /// </summary>
    Player,
    Enemy,
    Npc,
    Stuff,
    FlyItem
}
//游戏难度
public enum gameMode
{
    Easy,
    Normal,
    Hard,
    Expert,
    /// <summary>
    /// NULL sits last, so it is not the default of a gameMode field; an unset field reads as Easy.
    /// </summary>
    NULL
}

public enum LoadMode
{
    Smart,
    ShowLoadBar,
    NonLoadBar
}

[System.Serializable]
public enum Action
{
    /// <summary>
    /// Follows the same positional storage rule as Camp, so new actions belong at the end if
    /// serialized values must keep their meaning.
    /// </summary>
    Idle,
    Move,
    Crouch,
    Dash,
    JumpUp,
    JumpFall,
    JumpFallSuper,
    JumpRoll,
    Landed, 
    Berserk,
    F2G,
    F2S,
    G2F,
    G2S,
    S2G,
    S2F,
    F2GAir,
    F2SAir,
    G2FAir,
    G2SAir,
    S2GAir,
    S2FAir,
    SwitchInAir,
    DefenceBefore,
    Defence,
    DefenceAfter,
    BreakDefence,
    DefenceInAir,
    DefenceInAirBefore,
    Hurt0,
    Hurt1,
    Stiff,
    HurtAir,
    FallFly,
    FallFly2,
    FallDown,
    GetUp,
    GetUpRoll,
    Dead,
    CrouchAtk_0,
    CrouchAtk_heavy,
    ChaseAttack,
    BackKick,
    DashKick,
    UpHook,
    BlastStraightPunch,
    BlastStraightPunchSuper,
    RiseDragon,
    RiseDragon_2,
    RiseDragonS,
    RiseDragonS_2,
    RiseDragonCon,
    RiseDragonSuper,
    RiseDragonSuper_2,
    Attack_0,
    Attack_1,
    Attack_2,
    Attack_3,
    Attack_4,
    Attack_5,
    Attack_6,
    Attack_k0,
    Attack_k1,
    Attack_k1_2,
    Attack_heavy,
    Doom,
    SetPose,
    Hurl,
    Revive,
    ReviveBreak,
    Angry,
    AttackS_0,
    UnquePunch,
    UnquePunch_2,
    GetUpSuper,
    Meteorolite,
    MeteoroliteLand,
    AirAttack_0,
    AirAttack_1,
    AirAttack_2,
    AirAttack_heavy,
    AirAttack_3,
    StandForward,
    StandToUp,
    AirForward,
    AirToDown,
    CrouchForward,
    CrouchToUp,
    StandForward_NON,
    StandToUp_NON,
    AirForward_NON,
    AirToDown_NON,
    CrouchForward_NON,
    CrouchToUp_NON,
    HideStandIn,
    HideStandOut,
    HideReadyIn,
    HideReadyOut,
    HideMoveOut
}

[System.Serializable]
public enum WeaponState
{
    Fist,
    Gun,
    Sword
}
public enum alignType
{
    LEFT,
    CENTER,
    RIGHT
}

public enum enemyType
{
    /// <summary>
    /// NULL is first, so an unset enemyType field reads as NULL; BOSS is the only other value.
    /// </summary>
    NULL,
    BOSS
}
