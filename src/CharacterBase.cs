/*
 * Base behaviour for every fighter and breakable object, and the one path through which they
 * change animation state and take hits. Start fetches the components, masks, hero and level data,
 * and the subclass's own Start ends with afterStart. Each frame, Update copies the Animator's
 * progress into clipTime and _Act and counts down the hit-stop and air-slow timers, while
 * FixedUpdate refreshes the ground and slope flags. Every setAnim overload funnels into goAnim,
 * which plays the state, records the combo and calls the virtual switchState. An attacker's hit
 * box calls checkEnemyHit on the target, which drives setValue, startFreezeMe/setRepulse and, at
 * zero hp, onDead and the drop helpers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 角色基类
/// Base of the hero, every enemy, the helpers and the breakable / thrown objects.
/// It holds what they share: the components, the state machine entry (setAnim → switchState),
/// clipTime/_Act, the ground check, the hit pipeline (checkEnemyHit: guard and perfect defence,
/// damage, effects, hurt reactions, knockback, hit-stop), death and drops, the AI skill tables
/// (analyzeSkill), and the small helpers the fighters call (facing, sorting order, sounds,
/// flashes and after-images).
/// Components are taken in Start, not in Awake: Buildings.OnEnable treats a set anim as "already
/// started".
/// </summary>
public class CharacterBase : MonoBehaviour, ICharacter
{
    #region 状态
    [Header("阵营、类型与当前状态")]
    public Camp ThisCamp;
    public enemyType ThisEnemyType;
    /// <summary>
    /// Set by the subclasses' switchState; checkLand, the guard test in checkEnemyHit and JumpMove
    /// all read it.
    /// </summary>
    public Action ThisAction;
    public WeaponState ThisWeapon;
    public WeaponState ThisMeleeWeapon;

    [HideInInspector] public SkillInfo mySK;            //当前技能（打击盒打开时设置）
    [HideInInspector] public AttackInfo hitMeAtkInfo;   //最近一次受击

    /// <summary>
    /// A value of 1 or more means the clip has run through at least once; checkHurt waits for it.
    /// </summary>
    [HideInInspector] public float clipTime;            //动画播放进度（normalizedTime，不截断）
    /// <summary>
    /// goAnim clears it and Update sets it again only once the Animator reports the requested
    /// state, so clipTime read while it is false still belongs to the previous state.
    /// </summary>
    [HideInInspector] public bool _Act;                 //动画机已在setAnim要求的状态里
    [HideInInspector] public float facing = 1;          //朝向 ±1
    [HideInInspector] public bool inAir;
    [HideInInspector] public bool isSlope;
    /// <summary>
    /// Velocity is summed once per physics step rather than as a distance in units; the value is
    /// positive while the body is still rising.
    /// </summary>
    [HideInInspector] public float floorDis;            //离地累计（空中每步累加y速度）
    [HideInInspector] public bool isDead;
    /// <summary>
    /// In checkEnemyHit a solid body still loses hp but skips the hurt reaction, unless its guard
    /// was broken.
    /// </summary>
    [HideInInspector] public bool isSolidBody;          //霸体：扣血不受击
    [HideInInspector] public bool isBerserk;
    [HideInInspector] public bool isAtkStat;            //攻击中
    /// <summary>
    /// setValue ignores negative hp changes while this is set, but heals still apply.
    /// </summary>
    [HideInInspector] public bool isLockHP;             //锁血
    [HideInInspector] public bool isHitFreeze;          //顿帧中
    /// <summary>
    /// When set, checkEnemyHit treats every hit as a perfect defence, whatever the facing or state.
    /// </summary>
    [HideInInspector] public int isAlwaysPDEF;          //1 = 必定完美防御（教学）
    /// <summary>
    /// FixedUpdate applies a change of this value to the collision with the hero's collider only;
    /// the value is never read in any other place.
    /// </summary>
    [HideInInspector] public int crossTarget;           //1 = 可穿过目标的身体
    /// <summary>
    /// Set just before entering Stiff, either on the attacker by a perfect defence or on the target
    /// from the hit's stiffTime.
    /// </summary>
    [HideInInspector] public float myStiffTime;
    [HideInInspector] public float nowLieTime;
    public bool noAI;
    #endregion

    #region 组件
    [HideInInspector] public Animator anim;
    [HideInInspector] public Rigidbody2D rb;
    [HideInInspector] public Collider2D col;
    [HideInInspector] public SpriteRenderer render;
    [HideInInspector] public Material myMat;
    [HideInInspector] public AudioSource thisAudio;
    [HideInInspector] public Transform hurtBox;
    [HideInInspector] public HitBox hitBox;
    [HideInInspector] public BodyChecker bodyBox;
    [Header("脚下影子")]
    public Transform footShadow;

    [HideInInspector] public BarSet myHpBar;
    [HideInInspector] public BarSet myMpBar;
    [HideInInspector] public BarSet myGunBar;
    [HideInInspector] public BarSet mySwordBar;
    [HideInInspector] public PowAction myPowBar;
    [HideInInspector] public Animator gunBarAnim;
    [HideInInspector] public GameObject hpbarObj;       //关卡给BOSS的血条

    [HideInInspector] public LevelBase lvData;
    [HideInInspector] public CameraMove cameraMove;
    [HideInInspector] public LangPack lang;
    #endregion

    #region 数值
    [Header("数值")]
    public int hp;
    public int maxHp = 100;
    public int mp;
    public int maxMp = 100;
    public int pow;
    public int maxPow = 3;
    public int def;
    public int maxDef;
    [HideInInspector] public int gunCoolNow, gunCoolMax, swordDurableNow, swordDurableMax;

    public float moveSpeed = 3;
    public float defaultMoveSpeed = 3;
    [Header("倒地时间")]
    public float lieTime = 1.5f;
    [Header("材质亮度")]
    public float shader_Value = 1;
    public float defaultAnimSpeed = 1;
    /// <summary>
    /// Captured in Start; endFreeze, endAirSlow and reSetVaule restore it.
    /// </summary>
    [HideInInspector] public float defaultGravity;
    [HideInInspector] public RigidbodyConstraints2D defaultConstraints;
    [HideInInspector] public float moveFieldX;          //画面边缘留空
    #endregion

    #region AI
    [Header("AI")]
    public float autoJumpHigh = 12;
    public float attackChance = 0.3f;
    public float moveChance = 0.3f;
    public float jumpPrecent = 0.3f;
    public float beatPrecent = 0.3f;
    [Header("离目标的距离范围")]
    public Vector2 roundX = new Vector2(1, 3);
    [Header("每次移动时间范围")]
    public Vector2 moveRTime = new Vector2(1, 2);
    [HideInInspector] public float moveTime, nowMoveTime;
    [HideInInspector] public Vector2 targetPos;
    [HideInInspector] public string releaseSkill;

    //技能表（analyzeSkill按字段声明顺序建立）
    [HideInInspector] public string[] skillName;
    /// <summary>
    /// Parallel arrays: index i of each one describes skillName[i], and OnDrawGizmos draws the
    /// range box from them.
    /// </summary>
    [HideInInspector] public float[] skillDis, skillDisStart, skillDisYStart, skillDisYScale, skillChance;

    [HideInInspector] public string[] hurtAnimList, hurtSoundList, dieSoundList, atkSoundList;

    [HideInInspector] public LayerMask targetMask, playerMask, enemiesMask, buildingMask, groundMask;
    [HideInInspector] public int outPlaceMask;          //OutPlace 图层编号（不是遮罩）
    [HideInInspector] public GameObject targetT;        //主角
    [HideInInspector] public CharacterBase targetTSC;   //主角的脚本
    [HideInInspector] public GameObject hostObj;        //投掷者
    [HideInInspector] public GameObject targetObj;      //投掷目标
    #endregion

    #region 掉落
    [Header("掉落：经验、生命、能量及其概率")]
    public int addExp = 10;
    public int addHp = 5;
    public int addMp = 10;
    public float addExpChance = 1;
    public float addHpChance = 0.3f;
    public float addMpChance = 0.3f;
    [HideInInspector] public int deathExp, deathHp, deathMp;
    public int deathScore = 100;
    #endregion

    /// <summary>
    /// 每次进入状态时回调状态名（教学关用）
    /// </summary>
    public System.Action<string> OnAnim;

    private const float pDefenceStiffTime = 1.5f;   //完美防御让攻击者僵直的时间
    private const int hitMpGain = 2;                //每次命中回复的能量
    private const float airSlowAtkTime = 0.3f;      //浮空技能让目标滞空的时间
    private const float shadowLife = 0.25f;         //残影存在时间

    private string nowAnim;         //最后一次要求播放的状态
    /// <summary>
    /// -1 matches no frame, so the very first request always plays.
    /// </summary>
    private int nowAnimFrame = -1;  //要求它的那一帧
    /// <summary>
    /// Each nonzero comboNum is appended as digits: setAnim("A",1) followed by setAnim("B",2)
    /// leaves "12".
    /// </summary>
    private string combo = "";      //连段记录
    /// <summary>
    /// Captured in Start, then restored by switchState on every state entry unless the body is
    /// dead.
    /// </summary>
    private int defaultLayer;
    /// <summary>
    /// Starts at 0, so a crossTarget of 0 at start causes no IgnoreCollision call.
    /// </summary>
    private int lastCross;
    private float freezeLeft;
    /// <summary>
    /// freezeVelocity is saved when a freeze begins; a freezeDir of 0 tells endFreeze to restore
    /// that saved velocity instead of applying freezeRepulse.
    /// </summary>
    private Vector2 freezeRepulse, freezeVelocity;
    private float freezeDir;
    /// <summary>
    /// Filled by analyzeSkill and used only to colour the gizmos.
    /// </summary>
    private Color[] skillColor;
    /// <summary>
    /// Kept so that starting an effect again first stops the copy that is already running.
    /// </summary>
    private Coroutine flashCo, shadowCo, goldenCo;

    #region ICharacter
    public Camp MyCamp { get => ThisCamp; set => ThisCamp = value; }
    public enemyType MyEnemyType { get => ThisEnemyType; set => ThisEnemyType = value; }
    public SkillInfo MySK { get => mySK; set => mySK = value; }
    /// <summary>
    /// Set from atkInfo.atkIC on each hit and cleared by reSetTempAtkInfo.
    /// </summary>
    public ICharacter HitMeIC { get; set; }
    public AttackInfo HitMeAtkInfo { get => hitMeAtkInfo; set => hitMeAtkInfo = value; }
    public Action MyAction { get => ThisAction; set => ThisAction = value; }
    public Animator MyAnim => anim;
    public Collider2D MyCollider => col;
    public BodyChecker MyBodyBox => bodyBox;
    public Rigidbody2D MyRB => rb;
    public int MyRenderOrder { get => render.sortingOrder; set => render.sortingOrder = value; }
    public int CrossTarget { get => crossTarget; set => crossTarget = value; }
    /// <summary>
    /// Played once by endFreeze when the hit-stop ends, then cleared.
    /// </summary>
    public string AfterFreezeAnim { get; set; }
    /// <summary>
    /// Picks at random on every read; checkEnemyHit reads it only once per hit so that one pick is
    /// used throughout.
    /// </summary>
    public string MyHurtAnim => hurtAnimList == null || hurtAnimList.Length == 0 ? "Hurt0" : hurtAnimList[Random.Range(0, hurtAnimList.Length)];
    public string MyHurtSound => hurtSoundList == null || hurtSoundList.Length == 0 ? "NON" : hurtSoundList[Random.Range(0, hurtSoundList.Length)];
    public float Facing { get => facing; set => facing = value; }
    public bool InAir { get => inAir; set => inAir = value; }
    public bool IsAirSlow { get; set; }
    /// <summary>
    /// Counted down in Update; endAirSlow runs when it reaches 0.
    /// </summary>
    public float NowAirSlowTime { get; set; }
    public bool IsDead { get => isDead; set => isDead = value; }
    public bool IsBerserk { get => isBerserk; set => isBerserk = value; }
    public bool IsSolidBody { get => isSolidBody; set => isSolidBody = value; }
    public bool IsDeadAtk { get; set; }
    public bool IsFallDownBeat { get; set; }
    public bool IsFallDownCross { get; set; }
    /// <summary>
    /// This is +1 when the attacker is to the left of the target. Because Unity's Mathf.Sign
    /// returns 1 for 0, equal x positions also give +1.
    /// </summary>
    public float HitDir { get; set; }
    public bool InAirSkill { get; set; }
    public bool IsHitFreeze { get => isHitFreeze; set => isHitFreeze = value; }
    public float Darg { get; set; } = 5;        //空中放慢的阻尼
    public int Hp { get => hp; set => hp = value; }
    public int Mp { get => mp; set => mp = value; }
    public int Pow { get => pow; set => pow = value; }
    public int Def { get => def; set => def = value; }
    public float Gravity { get; set; } = 0.2f;  //空中放慢时的重力
    public float DefaultGravity { get => defaultGravity; set => defaultGravity = value; }
    public string MyAfterHurtAnim { get; set; }
    public Vector2 MyAfterHurtAnimV { get; set; }
    public float MyStiffTime { get => myStiffTime; set => myStiffTime = value; }
    public int AddExp => addExp;
    public int AddMp => addMp;
    public int AddHp => addHp;
    public float AddExpChance => addExpChance;
    public float AddMpChance => addMpChance;
    public float AddHpChance => addHpChance;
    #endregion

    #region 生命周期
    protected virtual void Awake()
    {
        // A zero x scale also gives +1 here.
        facing = Mathf.Sign(transform.localScale.x);
    }

    protected virtual void Start()
    {
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
        render = GetComponent<SpriteRenderer>();
        thisAudio = GetComponent<AudioSource>();

        // Read before anything alters the rigidbody, so the restored values are the prefab's own.
        defaultGravity = rb.gravityScale;
        defaultConstraints = rb.constraints;
        defaultLayer = gameObject.layer;

        playerMask = LayerMask.GetMask("Player");
        enemiesMask = LayerMask.GetMask("Enemies");
        buildingMask = LayerMask.GetMask("Building");
        groundMask = LayerMask.GetMask("Ground");
        // GetMask returns bit masks for the physics queries; NameToLayer returns the layer index,
        // which is compared with and assigned to gameObject.layer.
        outPlaceMask = LayerMask.NameToLayer("OutPlace");

        // When no Player-tagged object exists, targetTSC stays null and FixedUpdate skips its
        // cross-target step.
        targetT = GameObject.FindWithTag("Player");
        if (targetT != null)
        {
            targetTSC = targetT.GetComponent<CharacterBase>();
        }
        lvData = GameManager.Instance.getLevelData();
        cameraMove = FindObjectOfType<CameraMove>();
        langChange();
    }

    /// <summary>
    /// 后置初始化：子类Start的最后一行
    /// Takes the facing from the scale the subclass left, and
    /// puts the Animator into the state named by ThisAction when nothing was played yet.
    /// </summary>
    public void afterStart()
    {
        // Read again here because the subclass's Start may have flipped the scale after Awake.
        facing = Mathf.Sign(transform.localScale.x);
        if (nowAnim == null)
        {
            nowAnim = ThisAction.ToString();
            // Played directly instead of through setAnim, so switchState and OnAnim do not run for
            // this first state.
            anim.Play(nowAnim, 0, 0);
        }
    }

    protected virtual void Update()
    {
        AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
        clipTime = info.normalizedTime;
        // This stays false while nowAnim is null, which is the case before afterStart or the first
        // setAnim.
        _Act = nowAnim != null && info.IsName(nowAnim);
        // Re-derived every frame, so a scale flip made anywhere shows up in facing on the next
        // frame.
        facing = Mathf.Sign(transform.localScale.x);

        // 顿帧结束
        if (isHitFreeze && (freezeLeft -= Time.deltaTime) <= 0)
        {
            endFreeze();
        }
        // 空中放慢结束
        if (IsAirSlow && (NowAirSlowTime -= Time.deltaTime) <= 0)
        {
            endAirSlow();
        }
    }

    protected virtual void FixedUpdate()
    {
        // 落地判定：脚下 0.2 高的盒子碰到地面
        Bounds b = col.bounds;
        // The box is 90% of the collider's width and spans from the feet to 0.2 below them. For
        // example, with bounds.min.y = 0 it covers y -0.2 to 0.
        inAir = !Physics2D.OverlapBox(new Vector2(b.center.x, b.min.y - 0.1f), new Vector2(b.size.x * 0.9f, 0.2f), 0f, groundMask);
        if (inAir)
        {
            floorDis += rb.velocity.y;
            isSlope = false;
        }
        else
        {
            floorDis = 0;
            // The ray starts 0.1 above the feet and reaches 0.5 down; any ground normal with an x
            // part above 0.01 counts as a slope.
            RaycastHit2D ground = Physics2D.Raycast(new Vector2(b.center.x, b.min.y + 0.1f), Vector2.down, 0.5f, groundMask);
            isSlope = ground && Mathf.Abs(ground.normal.x) > 0.01f;
        }

        // 顿帧中身体停住
        if (isHitFreeze)
        {
            // Zeroed on every physics step because gravity and contacts would otherwise move the
            // body, even with gravityScale at 0.
            rb.velocity = Vector2.zero;
        }

        // 穿透：可穿过目标的身体
        if (crossTarget != lastCross && targetTSC != null && targetTSC != this)
        {
            Physics2D.IgnoreCollision(col, targetTSC.col, crossTarget == 1);
            lastCross = crossTarget;
        }
    }

    protected virtual void OnDrawGizmos()
    {
        // Drawn only after Start has set col and analyzeSkill has built the tables.
        if (col == null || skillName == null || skillColor == null)
        {
            return;
        }
        // 技能范围，与敌人选技能时的检测盒相同
        for (int i = 0; i < skillName.Length; i++)
        {
            Gizmos.color = skillColor[i];
            // The box starts skillDisStart in front of the centre and is skillDis wide. With
            // centre 0, facing 1, skillDis 2 and skillDisStart 0.5, x = 1.5, so the box spans 0.5
            // to 2.5.
            float x = col.bounds.center.x + skillDis[i] * 0.5f * facing + skillDisStart[i] * facing;
            float y = col.bounds.center.y + skillDisYStart[i];
            Gizmos.DrawWireCube(new Vector2(x, y), new Vector2(skillDis[i], col.bounds.size.y * skillDisYScale[i]));
        }
    }
    #endregion

    #region 动画与状态
    /// <summary>
    /// Every overload forwards to goAnim. The ones that take a Vector2 always overwrite the
    /// velocity, and those that take cleanVelocity set it to zero when it is true.
    /// </summary>
    public void setAnim(string stateName, int comboNum = 0, bool cleanVelocity = false, float beginTime = 0, int layer = 0)
    {
        goAnim(stateName, null, comboNum, beginTime, layer, cleanVelocity, Vector2.zero);
    }

    public void setAnim(string stateName)
    {
        goAnim(stateName, null, 0, 0, 0, false, Vector2.zero);
    }

    public void setAnim(string stateName, float beginTime)
    {
        goAnim(stateName, null, 0, beginTime, 0, false, Vector2.zero);
    }

    /// <summary>
    /// The Animator plays stateName, while switchState and OnAnim receive switchName.
    /// </summary>
    public void setAnim(string stateName, string switchName, float beginTime = 0)
    {
        goAnim(stateName, switchName, 0, beginTime, 0, false, Vector2.zero);
    }

    public void setAnim(string stateName, int comboNum)
    {
        goAnim(stateName, null, comboNum, 0, 0, false, Vector2.zero);
    }

    public void setAnim(string stateName, float beginTime, bool cleanVelocity)
    {
        goAnim(stateName, null, 0, beginTime, 0, cleanVelocity, Vector2.zero);
    }

    public void setAnim(string stateName, float beginTime, Vector2 velocity)
    {
        goAnim(stateName, null, 0, beginTime, 0, true, velocity);
    }

    public void setAnim(string stateName, string switchName, float beginTime, Vector2 velocity)
    {
        goAnim(stateName, switchName, 0, beginTime, 0, true, velocity);
    }

    public void setAnim(string stateName, int comboNum, bool cleanVelocity)
    {
        goAnim(stateName, null, comboNum, 0, 0, cleanVelocity, Vector2.zero);
    }

    public void setAnim(string stateName, int comboNum, Vector2 velocity)
    {
        goAnim(stateName, null, comboNum, 0, 0, true, velocity);
    }

    public void setAnim(string stateName, Vector2 velocity)
    {
        goAnim(stateName, null, 0, 0, 0, true, velocity);
    }

    public void setAnim(string stateName, bool cleanVelocity)
    {
        goAnim(stateName, null, 0, 0, 0, cleanVelocity, Vector2.zero);
    }

    /// <summary>
    /// Plays stateName from beginTime (restarting it when it already plays, but not twice in one
    /// frame), records the combo digit, sets the velocity, then enters the state at once through
    /// switchState(switchName, or stateName). A combo digit of 0 ends the combo, after the entry,
    /// so that entry can still read the combo that led to it (the fox's Landed after an air skill).
    /// </summary>
    void goAnim(string stateName, string switchName, int comboNum, float beginTime, int layer, bool setVelocity, Vector2 velocity)
    {
        // 同一帧再要求同一个状态：动画机只开始它一次，入口（会付能量）也只走一次
        if (stateName == nowAnim && Time.frameCount == nowAnimFrame)
        {
            return;
        }
        // Play restarts the state from beginTime even when it is already playing.
        anim.Play(stateName, layer, beginTime);
        nowAnim = stateName;
        nowAnimFrame = Time.frameCount;
        // Update sets this back to true once the Animator confirms the new state.
        _Act = false;
        if (comboNum != 0)
        {
            combo += comboNum;
        }
        if (setVelocity)
        {
            // Set before switchState, so the entry code sees this velocity and can still change
            // it.
            rb.velocity = velocity;
        }
        switchState(string.IsNullOrEmpty(switchName) ? stateName : switchName);
        if (comboNum == 0)
        {
            combo = "";
        }
    }

    /// <summary>
    /// 状态入口
    /// The subclasses call this first and then set ThisAction themselves.
    /// </summary>
    protected virtual void switchState(string stateName)
    {
        // Cleared on every entry, so attack states must set it again themselves.
        isAtkStat = false;
        // 回到原来的图层（翻滚等状态换到OutPlace）；死后保持OutPlace
        if (!isDead)
        {
            gameObject.layer = defaultLayer;
        }
        // Receives switchName when one was given, not the Animator state.
        if (OnAnim != null)
        {
            OnAnim(stateName);
        }
    }

    public bool stName(string name)
    {
        // Reads the Animator directly instead of nowAnim; right after anim.Play, the Animator can
        // still report the previous state until it next updates.
        return anim.GetCurrentAnimatorStateInfo(0).IsName(name);
    }

    public string getCombo()
    {
        return combo;
    }

    /// <summary>
    /// 没脚着地：在空中时改为起跳或下落
    /// </summary>
    public void checkInAir()
    {
        if (inAir)
        {
            // A vertical speed of exactly 0 counts as falling.
            setAnim(rb.velocity.y > 0 ? "JumpUp" : "JumpFall");
        }
    }

    /// <summary>
    /// 着地：受击飞起的倒地，陨石落下碎地，其余着地。
    /// </summary>
    public void checkLand()
    {
        // Returns while the body rises even if the ground box still touches, so a take-off step is
        // not taken for a landing.
        if (inAir || rb.velocity.y > 0)
        {
            return;
        }
        switch (ThisAction)
        {
            case Action.FallFly:
            case Action.FallFly2:
            case Action.HurtAir:
                setAnim("FallDown", true);
                break;
            case Action.Meteorolite:
                setAnim("MeteoroliteLand", true);
                break;
            default:
                setAnim("Landed", true);
                break;
        }
    }

    /// <summary>
    /// 受击结束：动作播完后接受击后动作，死了就倒下，否则回到Idle。
    /// </summary>
    protected virtual void checkHurt()
    {
        // Waits until the requested state is confirmed, has played through at least once (clipTime
        // 0.95 still waits) and no hit-stop is running.
        if (!_Act || clipTime < 1 || isHitFreeze)
        {
            return;
        }
        if (isDead)
        {
            setAnim("Dead", true);
        }
        else if (!string.IsNullOrEmpty(MyAfterHurtAnim))
        {
            string next = MyAfterHurtAnim;
            // Cleared before setAnim so the next hit can set a fresh follow-up, and so the entry
            // code cannot pick this one up again.
            MyAfterHurtAnim = null;
            setAnim(next);
            // Uses HitDir from the last hit, so the follow-up still pushes away from that
            // attacker.
            setRepulse(MyAfterHurtAnimV, HitDir);
        }
        else
        {
            setAnim("Idle");
        }
    }

    /// <summary>
    /// 各种数值重置
    /// </summary>
    public virtual void reSetVaule()
    {
        def = maxDef;
        moveSpeed = defaultMoveSpeed;
        IsAirSlow = false;
        rb.drag = 0;
        rb.gravityScale = defaultGravity;
        // During a hit-stop the speed stays 0; endFreeze restores it later.
        if (!isHitFreeze)
        {
            anim.speed = defaultAnimSpeed;
        }
    }

    /// <summary>
    /// 按名称改数值：hp、mp、pow 加减并限制在 0~最大值，刷新对应的条。
    /// </summary>
    public virtual void setValue(string val, int n)
    {
        switch (val)
        {
            case "hp":
                // The lock blocks only losses, so healing still works.
                if (n < 0 && isLockHP)
                {
                    break;
                }
                // For example, hp 10 with n -25 clamps to 0. Names other than hp, mp and pow
                // change nothing.
                hp = Mathf.Clamp(hp + n, 0, maxHp);
                if (myHpBar != null)
                {
                    myHpBar.setBar(hp);
                }
                break;
            case "mp":
                mp = Mathf.Clamp(mp + n, 0, maxMp);
                if (myMpBar != null)
                {
                    myMpBar.setBar(mp);
                }
                break;
            case "pow":
                pow = Mathf.Clamp(pow + n, 0, maxPow);
                if (myPowBar != null)
                {
                    myPowBar.setPowBar(pow);
                }
                break;
        }
    }
    #endregion

    #region 技能
    public virtual void loadSkill()
    {
    }

    /// <summary>
    /// 技能表解析：every SkillInfo field of the table, in declaration order, becomes one entry of
    /// the AI arrays. The field name is the Animator state the AI plays.
    /// </summary>
    public void analyzeSkill<T>(T list, FieldInfo[] fields)
    {
        List<string> names = new List<string>();
        List<SkillInfo> infos = new List<SkillInfo>();
        foreach (FieldInfo f in fields)
        {
            // Only fields whose type is exactly SkillInfo are taken; they appear in the order the
            // caller's fields array lists them.
            if (f.FieldType == typeof(SkillInfo))
            {
                names.Add(f.Name);
                infos.Add((SkillInfo)f.GetValue(list));
            }
        }
        int n = infos.Count;
        skillName = names.ToArray();
        skillDis = new float[n];
        skillDisStart = new float[n];
        skillDisYStart = new float[n];
        skillDisYScale = new float[n];
        skillChance = new float[n];
        skillColor = new Color[n];
        for (int i = 0; i < n; i++)
        {
            SkillInfo sk = infos[i];
            skillDis[i] = sk.atkRangeX;
            skillDisStart[i] = sk.atkRangeXStart;
            skillDisYStart[i] = sk.atkRangeYStart;
            skillDisYScale[i] = sk.atkRangeYScale;
            skillChance[i] = sk.atkChance;
            // The colour comes from otherParam only when its first element is the string
            // "rangeColor"; otherwise red is used.
            skillColor[i] = sk.otherParam != null && sk.otherParam.Length > 1 && sk.otherParam[0] as string == "rangeColor" ? (Color)sk.otherParam[1] : Color.red;
        }
    }

    /// <summary>
    /// 换上新的技能信息
    /// mySK may point at a shared table entry, so it is replaced, never cleared.
    /// </summary>
    public void reSetSkillInfo()
    {
        mySK = new SkillInfo();
    }

    public void reSetTempAtkInfo()
    {
        hitMeAtkInfo = null;
        HitMeIC = null;
    }

    /// <summary>
    /// 消耗是否足够（消耗为负数）
    /// </summary>
    public bool isMetCondition(SkillInfo sk)
    {
        // Costs are negative. mp and pow may drop to exactly 0, but hp must stay above 0. For
        // example, hp 10 with needHp -10 fails, while mp 20 with needMp -20 passes.
        return mp + sk.needMp >= 0 && pow + sk.needPow >= 0 && hp + sk.needHp > 0;
    }

    /// <summary>
    /// 付出能量与怒气（生命由调用者自己扣）
    /// </summary>
    public void runMetCondition(SkillInfo sk)
    {
        if (sk.needMp != 0)
        {
            // setValue clamps the result, so overspending stops at 0.
            setValue("mp", sk.needMp);
        }
        if (sk.needPow != 0)
        {
            setValue("pow", sk.needPow);
        }
    }

    public virtual void hitBoxOnEnable(Action _thisAction)
    {
    }

    public virtual void hitBoxOnDisable(Action _thisAction, int targetCount)
    {
    }

    /// <summary>
    /// 命中目标：费用回复，每次命中回复 hitMpGain 点能量。
    /// </summary>
    public virtual void isHitTarget(Collider2D[] hitTargets, AttackInfo atkInfo)
    {
        // The gain is applied once per call, not once per target: three targets still give +2.
        if (hitTargets.Length > 0)
        {
            setValue("mp", hitMpGain);
        }
    }
    #endregion

    #region 受击
    /// <summary>
    /// 受击流程：called by the attacker's HitBox / HitBoxFly on this (the target).
    /// 1 a body out of play (OutPlace: rolling, dead) is not hit; 2 guard facing the attacker:
    /// perfect (just raised, or isAlwaysPDEF) takes nothing and stuns the attacker, a normal guard
    /// blocks, a knock-down attack breaks it; 3 damage reduced by def (minus decreaseDef), at
    /// least 1, score, death; 4 effects, sound, shake, flash; 5 onHurt; 6 the reaction unless
    /// solid body: the skill's reaction, else HurtAir in the air, Stiff, or a hurt animation, with
    /// knockback away from the attacker after the hit-stop that both sides share.
    /// </summary>
    public void checkEnemyHit(AttackInfo atkInfo)
    {
        // OutPlace is the layer of rolling and dead bodies. switchState puts living bodies back on
        // their own layer at the next entry.
        if (gameObject.layer == outPlaceMask)
        {
            return;
        }
        hitMeAtkInfo = atkInfo;
        HitMeIC = atkInfo.atkIC;
        HitDir = Mathf.Sign(transform.position.x - atkInfo.atkObj.transform.position.x);
        // This is null when the attacker is only an ICharacter; the perfect-defence stun and the
        // shared hit-stop then skip it.
        CharacterBase atkCB = atkInfo.atkIC as CharacterBase;

        // ** 防御 **
        bool guard = facing == -HitDir && (ThisAction == Action.DefenceBefore || ThisAction == Action.Defence
            || ThisAction == Action.DefenceInAirBefore || ThisAction == Action.DefenceInAir);
        // Because && binds tighter than ||, isAlwaysPDEF == 1 alone is enough. Otherwise only the
        // raising states (the Before states) count as a perfect defence.
        if (isAlwaysPDEF == 1 || guard && (ThisAction == Action.DefenceBefore || ThisAction == Action.DefenceInAirBefore))
        {
            // 完美防御：不受伤，攻击者僵直
            AudioManager.Instance.PlaySE2(AudioManager.Instance.hit_prefactDefence, thisAudio);
            OnPrefectDefence();
            // A solid-body or dead attacker is not stunned.
            if (atkCB != null && !atkCB.isSolidBody && !atkCB.isDead)
            {
                atkCB.myStiffTime = pDefenceStiffTime;
                atkCB.setAnim("Stiff", true);
            }
            return;
        }
        // Any attack that carries its own reaction animation breaks a guard.
        bool breakGuard = guard && !string.IsNullOrEmpty(atkInfo.animName);
        if (guard && !breakGuard)
        {
            // 普通防御：挡下，只被推开
            AudioManager.Instance.PlaySE("hit_defence", thisAudio);
            // A blocked hit pushes the guard back with half of the attack's x force and no lift.
            setRepulse(new Vector2(atkInfo.atkRepulse.x * 0.5f, 0), HitDir);
            return;
        }

        // ** 伤害 **
        int damage = Mathf.RoundToInt(atkInfo.damageNumer);
        // Only negative values harm. Example: damageNumer -10, def 4, decreaseDef 1 gives -10 + 3
        // = -7; with def 20 it gives 9, which Min raises to -1, so at least 1 hp is always lost.
        if (damage < 0)
        {
            damage = Mathf.Min(damage + Mathf.Max(def - atkInfo.decreaseDef, 0), -1);
            setValue("hp", damage);
            AudioManager.Instance.PlaySE(MyHurtSound, thisAudio, true);
        }
        // Score is added even when the hit did no damage.
        if (atkInfo.addScore != 0)
        {
            HeroState.State.addScore(atkInfo.addScore);
        }
        // 物件（油桶、气罐、炸弹）的损坏由它们自己处理，援护角色不会死
        if (hp <= 0 && !isDead && ThisCamp != Camp.Stuff && ThisCamp != Camp.Npc)
        {
            // Death is handled before the effects and the reaction, so the hurt animation below
            // still plays on the dying body and checkHurt later turns it into Dead.
            onDead();
        }

        // ** 特效、音效、震屏 **
        Vector2 hitPoint = new Vector2(col.bounds.center.x - HitDir * col.bounds.extents.x * 0.5f, col.bounds.center.y);
        if (atkInfo.effName != null)
        {
            for (int i = 0; i < atkInfo.effName.Length; i++)
            {
                // A missing effPos entry counts as zero. x is mirrored by HitDir, and a nonzero z
                // attaches the effect to this body.
                Vector4 p = atkInfo.effPos != null && i < atkInfo.effPos.Length ? atkInfo.effPos[i] : new Vector4();
                GameObject eff = EffectManager.Instance.AddEff(atkInfo.effName[i], hitPoint + new Vector2(p.x * HitDir, p.y));
                Vector3 s = eff.transform.localScale;
                // Mirrors the effect so that it faces along HitDir.
                eff.transform.localScale = new Vector3(Mathf.Abs(s.x) * HitDir, s.y, s.z);
                if (p.z != 0)
                {
                    eff.transform.SetParent(transform, true);
                }
            }
        }
        if (atkInfo.atkSound != null && atkInfo.atkSound.Length > 0)
        {
            AudioManager.Instance.PlaySE(atkInfo.atkSound[Random.Range(0, atkInfo.atkSound.Length)], thisAudio, true);
        }
        if (atkInfo.shakeTime > 0)
        {
            GameManager.Instance.shakeCamera(atkInfo.shakeTime, atkInfo.shakeLevel);
        }
        object[] param = atkInfo.otherParam;
        // The expected layout is "flashBody", duration, colour, rate.
        if (param != null && param.Length > 3 && param[0] as string == "flashBody")
        {
            startFlashBody((float)param[1], (Color)param[2], (float)param[3]);
        }

        // This subclass hook runs after damage and effects and before the reaction is chosen.
        onHurt(atkInfo);

        // ** 受击反应 **
        string hurtAnim = MyHurtAnim;
        // A "NON" entry in hurtAnimList turns the reaction off.
        if ((!isSolidBody || breakGuard) && hurtAnim != "NON")
        {
            Vector2 repulse = atkInfo.atkRepulse;
            string react = hurtAnim;
            string switchName = null;
            // Reactions in priority order: broken guard, the attack's own animation, lying down
            // (no animation, knockback or hit-stop), in the air (HurtAir, using atkRepulse2 when
            // given), stiffTime above 0 (Stiff), and otherwise the random hurt animation.
            if (breakGuard)
            {
                react = "BreakDefence";
                // A broken guard keeps only the horizontal push.
                repulse = new Vector2(repulse.x, 0);
            }
            else if (!string.IsNullOrEmpty(atkInfo.animName))
            {
                react = atkInfo.animName;
                switchName = atkInfo.switchName;
            }
            else if (ThisAction == Action.FallDown)
            {
                react = null;   //躺着的只扣血
            }
            else if (inAir)
            {
                react = "HurtAir";
                if (atkInfo.atkRepulse2 != Vector2.zero)
                {
                    repulse = atkInfo.atkRepulse2;
                }
            }
            else if (atkInfo.stiffTime > 0)
            {
                react = "Stiff";
                myStiffTime = atkInfo.stiffTime;
            }

            if (react != null)
            {
                // Overwritten on every reacting hit, even with null, so only the latest hit's
                // follow-up stays pending.
                MyAfterHurtAnim = atkInfo.afterHurtAnim;
                MyAfterHurtAnimV = atkInfo.afterHurtAnimV;
                setAnim(react, switchName, atkInfo.animStartTime);
                if (atkInfo.freezeTime > 0)
                {
                    // The knockback waits until endFreeze applies it.
                    startFreezeMe(atkInfo.freezeTime, repulse, HitDir);
                }
                else
                {
                    setRepulse(repulse, HitDir);
                }
                if (atkInfo.isAirSlowAtk)
                {
                    airSlow(airSlowAtkTime);
                }
            }
        }

        // 攻击者一起顿帧
        if (atkInfo.freezeTime > 0 && atkCB != null)
        {
            atkCB.startFreezeMe(atkInfo.freezeTime, Vector2.zero, 0);
        }

        // 伤害数字
        if (damage < 0 && GameManager.Instance.isShowDmg)
        {
            showDamage(damage);
        }
    }

    public virtual void onHurt(AttackInfo atkInfo)
    {
    }

    protected virtual void OnPrefectDefence()
    {
    }

    /// <summary>
    /// 检查完美防御成就
    /// </summary>
    public void checkPDefenceAchive()
    {
        HeroState.State.PDefenceAmount++;
        HeroState.State.checkPDefence();
    }

    /// <summary>
    /// 伤害数字（缓存池里的DamageNumber）
    /// </summary>
    void showDamage(int damage)
    {
        DamageNumber dn = PoolManager.Instance.ShowEffect("DamageNumber").GetComponent<DamageNumber>();
        // 取出时已经启用过一次（目标还是上次的），用这次的目标和数值重新显示
        dn.StopAllCoroutines();
        // The pooled object may still hold the previous target and number, so both are set again
        // before showMe.
        dn.targetT = transform;
        dn.number = damage;
        dn.showMe();
    }

    /// <summary>
    /// 顿帧：动画与身体停住 time 秒，之后以 dir 方向的 repulse 击退；dir 为 0 时恢复原来的速度（攻击者）。
    /// </summary>
    public void startFreezeMe(float time, Vector2 repulse, float dir)
    {
        // Only the first freeze saves the velocity. A freeze that arrives during another one
        // renews the time, knockback and direction, but keeps the velocity from before the first.
        if (!isHitFreeze)
        {
            freezeVelocity = rb.velocity;
            isHitFreeze = true;
        }
        freezeLeft = time;
        freezeRepulse = repulse;
        freezeDir = dir;
        anim.speed = 0;
        rb.velocity = Vector2.zero;
        // With no gravity and a velocity of zero, an airborne body hangs in place for the
        // hit-stop.
        rb.gravityScale = 0;
    }

    void endFreeze()
    {
        isHitFreeze = false;
        anim.speed = defaultAnimSpeed;
        // If the air slow is still running, its low gravity comes back rather than the default.
        rb.gravityScale = IsAirSlow ? Gravity : defaultGravity;
        if (freezeDir != 0)
        {
            setRepulse(freezeRepulse, freezeDir);
        }
        else
        {
            rb.velocity = freezeVelocity;
        }
        if (!string.IsNullOrEmpty(AfterFreezeAnim))
        {
            string next = AfterFreezeAnim;
            AfterFreezeAnim = null;
            setAnim(next);
        }
    }

    /// <summary>
    /// 击退：x 朝 dir 方向
    /// </summary>
    public void setRepulse(Vector2 _velocity, float _dir)
    {
        // Example: (3, 2) with dir -1 gives (-3, 2).
        rb.velocity = new Vector2(_velocity.x * _dir, _velocity.y);
    }

    /// <summary>
    /// 踩到别人时横向滑开
    /// </summary>
    public void stepOnMoveX(float x)
    {
        rb.velocity = new Vector2(x, rb.velocity.y);
    }

    /// <summary>
    /// 空中放慢 n 秒：重力减小、加阻尼，下落停住。
    /// </summary>
    public void airSlow(float n = 0.5f)
    {
        // Darg defaults to 5.
        airSlow(n, Darg);
    }

    public void airSlow(float n, float drag)
    {
        IsAirSlow = true;
        NowAirSlowTime = n;
        rb.drag = drag;
        // During a hit-stop, gravity stays 0; endFreeze later applies Gravity because IsAirSlow is
        // set.
        if (!isHitFreeze)
        {
            rb.gravityScale = Gravity;
        }
        // Only downward speed is cancelled; a rising body keeps its upward speed.
        if (rb.velocity.y < 0)
        {
            rb.velocity = new Vector2(rb.velocity.x, 0);
        }
    }

    void endAirSlow()
    {
        IsAirSlow = false;
        rb.drag = 0;
        if (!isHitFreeze)
        {
            rb.gravityScale = defaultGravity;
        }
    }
    #endregion

    #region 死亡
    /// <summary>
    /// 死亡：身体与受击盒移出场外，变灰，头上的血条收起，播放死亡音效。
    /// The subclasses guard it with isDead and set it before calling this.
    /// </summary>
    protected virtual void onDead()
    {
        isDead = true;
        playDieSound();
        // With both the hurt box and the body on OutPlace, checkEnemyHit returns early for any
        // further hit. hurtBox must be assigned before death.
        hurtBox.gameObject.layer = outPlaceMask;
        gameObject.layer = outPlaceMask;
        render.sharedMaterial.SetFloat("_Value", 0.5f);
        render.sharedMaterial.SetFloat("_Saturation", 0f);
        // Only a bar that is a child of this body is hidden, so a bar placed by the level stays.
        if (myHpBar != null && myHpBar.transform.parent == transform)
        {
            myHpBar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 自我销毁
    /// </summary>
    protected virtual void deadTask()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// 敌人被击败：累计杀敌数，掉落分数、经验、生命和能量；isFlesh 时（非机械）爆出击倒特效。
    /// </summary>
    protected void onDeadEnemy(bool isFlesh)
    {
        HeroState.State.killEnemyAmount++;
        HeroState.State.checkKillEnemy();
        // UnityEngine.Object's bool conversion makes this false when no level data exists.
        if (lvData)
        {
            lvData._killEnemys++;
        }
        if (isFlesh)
        {
            EffectManager.Instance.AddEff("HitEff_3", col.bounds.center);
        }
        // Uses the amounts rolled by loadProp; if loadProp never ran, they stay 0 and only the
        // score drops.
        makeDeathCapture(deathScore, deathExp, deathHp, deathMp);
    }

    /// <summary>
    /// 读取道具：按各自的概率决定死亡时掉落的经验、生命、能量。
    /// </summary>
    public void loadProp()
    {
        // Random.value includes both 0 and 1, so a chance of 1 always drops.
        deathExp = Random.value <= addExpChance ? addExp : 0;
        deathHp = Random.value <= addHpChance ? addHp : 0;
        deathMp = Random.value <= addMpChance ? addMp : 0;
    }

    /// <summary>
    /// 掉落：分数直接加，经验、生命、能量按每份5个光点撒在身体周围。
    /// </summary>
    public void makeDeathCapture(int _score, int _exp, int _hp, int _mp)
    {
        if (_score > 0)
        {
            GameManager.Instance.makeCapture(capturePos(), "score", _score);
        }
        throwLights("exp", _exp);
        throwLights("hp", _hp);
        throwLights("mp", _mp);
    }

    void throwLights(string type, int n)
    {
        if (n <= 0)
        {
            return;
        }
        // Each part returned by divideNum becomes one pickup at its own random spot.
        foreach (int part in GameManager.Instance.divideNum(n))
        {
            GameManager.Instance.makeCapture(capturePos(), type, part);
        }
    }

    Vector2 capturePos()
    {
        // Pickups land within 1 unit to either side of the centre and up to 1 unit above it.
        return new Vector2(col.bounds.center.x + Random.Range(-1f, 1f), col.bounds.center.y + Random.Range(0f, 1f));
    }
    #endregion

    #region 朝向与移动
    public void lookAtTarget(GameObject target)
    {
        float dx = target.transform.position.x - transform.position.x;
        // At equal x the current facing is kept.
        if (dx == 0)
        {
            return;
        }
        facing = Mathf.Sign(dx);
        Vector3 s = transform.localScale;
        // Only the sign of the scale changes; its size is kept.
        transform.localScale = new Vector3(Mathf.Abs(s.x) * facing, s.y, s.z);
    }

    /// <summary>
    /// 排序：目标的顺序加 n（攻击时在前，受击时在后）
    /// </summary>
    public void setOrder(GameObject target, int n = 1)
    {
        // The target must have a Renderer.
        render.sortingOrder = target.GetComponent<Renderer>().sortingOrder + n;
    }

    /// <summary>
    /// 平时在目标之后，离得越远越靠后
    /// </summary>
    public void dynamicOrder(GameObject target)
    {
        // Example: a target 3.7 away gives far 3 and an order of target-4. The distance is capped
        // at 10, so the lowest order is target-11.
        int far = Mathf.Min((int)Mathf.Abs(target.transform.position.x - transform.position.x), 10);
        setOrder(target, -1 - far);
    }

    /// <summary>
    /// 移动目的地：目标旁边 min~max 远的 x。anySide 时随机选一边，否则留在自己这一边。
    /// </summary>
    public float createMoveX(GameObject target, float min, float max, bool anySide = true)
    {
        float tx = target.transform.position.x;
        // With anySide false and equal x, the side is +1. Example: tx 5, side -1 and min 1, max 3
        // give a destination between 2 and 4.
        float side = anySide ? (Random.value < 0.5f ? -1 : 1) : Mathf.Sign(transform.position.x - tx);
        return tx + side * Random.Range(min, max);
    }

    /// <summary>
    /// 前方 dis 内碰到的 mask 物体，没有则为 null
    /// </summary>
    public Collider2D moveTouchTarget(LayerMask mask, float dis = 0.5f)
    {
        Bounds b = col.bounds;
        // The box starts at the collider's front edge and is dis wide. Example: centre 0,
        // extents.x 0.5, dis 0.5, facing 1 give a box from 0.5 to 1.
        Vector2 center = new Vector2(b.center.x + facing * (b.extents.x + dis * 0.5f), b.center.y);
        foreach (Collider2D c in Physics2D.OverlapBoxAll(center, new Vector2(dis, b.size.y * 0.9f), 0, mask))
        {
            // Skips this body's own colliders. A collider with no rigidbody has a null
            // attachedRigidbody and is therefore returned.
            if (c.attachedRigidbody != rb)
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// 障碍数：盒子里位于自己和各个目标之间的 mask 物体个数，0 表示中间没有阻挡。
    /// </summary>
    public int checkBarrier(Vector2 pos, Vector2 size, Collider2D[] targets, LayerMask mask)
    {
        int n = 0;
        float myX = col.bounds.center.x;
        Collider2D[] barriers = Physics2D.OverlapBoxAll(pos, size, 0, mask);
        foreach (Collider2D t in targets)
        {
            float tx = t.bounds.center.x;
            foreach (Collider2D bar in barriers)
            {
                float bx = bar.bounds.center.x;
                // Counts a barrier only if its centre lies strictly between the two x positions.
                // Counting is done per target, so one barrier lying between this body and two
                // targets counts 2.
                if (bx > Mathf.Min(myX, tx) && bx < Mathf.Max(myX, tx))
                {
                    n++;
                }
            }
        }
        return n;
    }

    /// <summary>
    /// 向前冲 x
    /// </summary>
    public void MoveX(float x)
    {
        // Sets the horizontal speed, whereas MoveXF adds to it on each call.
        rb.velocity = new Vector2(facing * x, rb.velocity.y);
    }

    /// <summary>
    /// 每个物理步向前加 x 的速度（后坐力用负数）
    /// </summary>
    public void MoveXF(float x)
    {
        rb.velocity += new Vector2(facing * x, 0);
    }

    public void MoveYF(float y)
    {
        rb.velocity += new Vector2(0, y);
    }
    #endregion

    #region 表现
    public void shakes(float n)
    {
        GameManager.Instance.shakeCamera(n);
    }

    /// <summary>
    /// 起塵
    /// </summary>
    public void makeDust()
    {
        // The pooled dust effect is placed at the feet.
        PoolManager.Instance.ShowEffect("MoveDust").transform.position = new Vector2(col.bounds.center.x, col.bounds.min.y);
    }

    public void AddEffect(string name)
    {
        EffectManager.Instance.AddEff(name, col.bounds.center);
    }

    /// <summary>
    /// 跟着身体的特效
    /// </summary>
    public void AddBodyEffect(string name)
    {
        // The effect keeps its world position when it is attached to the body.
        EffectManager.Instance.AddEff(name, col.bounds.center).transform.SetParent(transform, true);
    }

    /// <summary>
    /// 动画帧音效（在自己的声源上播放）
    /// </summary>
    public void FrameSound(string name)
    {
        AudioManager.Instance.PlaySE(name, thisAudio);
    }

    /// <summary>
    /// 在管理器的声源上播放，自己销毁后也能听完
    /// </summary>
    public void FrameSoundAtPoint(string name)
    {
        AudioManager.Instance.PlaySE(name);
    }

    public void playDieSound(float vol = 1f)
    {
        if (dieSoundList == null || dieSoundList.Length == 0)
        {
            return;
        }
        if (thisAudio != null)
        {
            // The volume stays on this AudioSource for the sounds that follow.
            thisAudio.volume = vol;
        }
        AudioManager.Instance.PlaySE(dieSoundList[Random.Range(0, dieSoundList.Length)], thisAudio);
    }

    public void playSwordSound()
    {
        FrameSound("s_throwKnife");
    }

    /// <summary>
    /// 身体在 color 与原色之间每 flashRate 秒切换一次，共 time 秒
    /// </summary>
    public void startFlashBody(float time, Color color, float flashRate = 0.2f)
    {
        if (flashCo != null)
        {
            // A flash that is stopped part-way leaves its current tint until the new flash sets
            // one.
            StopCoroutine(flashCo);
        }
        flashCo = StartCoroutine(flashBody(time, color, flashRate));
    }

    IEnumerator flashBody(float time, Color color, float flashRate)
    {
        bool on = true;
        // Example: time 1 and rate 0.2 give five steps (colour, white, colour, white, colour),
        // then the tint ends on white.
        for (float t = 0; t < time; t += flashRate)
        {
            render.color = on ? color : Color.white;
            on = !on;
            yield return new WaitForSeconds(flashRate);
        }
        render.color = Color.white;
        flashCo = null;
    }

    /// <summary>
    /// 残影：time 秒内每 rate 秒留下一个 colorStr 色的身影，time 为 0 时关掉。
    /// isFade: 身影逐渐淡出；isFollow: 身影跟着身体走。
    /// </summary>
    public void startShadowMode(float time, float rate, string colorStr, bool isFade = true, bool isFollow = false)
    {
        if (shadowCo != null)
        {
            StopCoroutine(shadowCo);
            shadowCo = null;
        }
        if (time > 0)
        {
            // The colour string is converted by setColor_16.
            shadowCo = StartCoroutine(shadowMode(time, rate, GameManager.Instance.setColor_16(colorStr), isFade, isFollow));
        }
    }

    IEnumerator shadowMode(float time, float rate, Color color, bool isFade, bool isFollow)
    {
        // The given colour's alpha is replaced by 0.6.
        color.a = 0.6f;
        for (float t = 0; t < time; t += rate)
        {
            GameObject shadow = new GameObject("Shadow");
            SpriteRenderer sr = shadow.AddComponent<SpriteRenderer>();
            sr.sprite = render.sprite;
            sr.flipX = render.flipX;
            sr.color = color;
            sr.sortingOrder = render.sortingOrder - 1;
            shadow.transform.position = transform.position;
            shadow.transform.rotation = transform.rotation;
            // lossyScale carries the world flip, so the copy faces the same way as the body.
            shadow.transform.localScale = transform.lossyScale;
            if (isFollow)
            {
                shadow.transform.SetParent(transform, true);
            }
            if (isFade)
            {
                StartCoroutine(fadeShadow(sr));
            }
            // Each copy is destroyed after shadowLife whether or not it fades. Stopping shadowCo
            // does not remove copies already made. Example: time 1 and rate 0.1 leave ten copies.
            Destroy(shadow, shadowLife);
            yield return new WaitForSeconds(rate);
        }
        shadowCo = null;
    }

    IEnumerator fadeShadow(SpriteRenderer sr)
    {
        float a = sr.color.a;
        // The sr != null test ends the loop once Destroy has removed the copy. The fade is linear:
        // at t = 0.125 the alpha is half of 0.6, which is 0.3.
        for (float t = 0; t < shadowLife && sr != null; t += Time.deltaTime)
        {
            Color c = sr.color;
            c.a = a * (1 - t / shadowLife);
            sr.color = c;
            yield return null;
        }
    }

    /// <summary>
    /// 跳跃的横向移动：在跳起（JumpUp、JumpFall）期间朝面向以 moveSpeed 前进，着地或离开跳跃（空中受击、死亡）即止。
    /// The enemies start it by name just before they enter JumpUp, so it waits one step first.
    /// </summary>
    IEnumerator JumpMove()
    {
        yield return new WaitForFixedUpdate();
        while (ThisAction == Action.JumpUp || ThisAction == Action.JumpFall)
        {
            // Overwrites only x on each physics step; gravity keeps control of y.
            rb.velocity = new Vector2(facing * moveSpeed, rb.velocity.y);
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// 金身（爆气）：time 秒内霸体并闪金光
    /// </summary>
    public void startGoldenBody(float time)
    {
        if (goldenCo != null)
        {
            StopCoroutine(goldenCo);
        }
        goldenCo = StartCoroutine(goldenBody(time));
    }

    IEnumerator goldenBody(float time)
    {
        isBerserk = true;
        isSolidBody = true;
        // The gold tint is given as a hex string and converted by setColor_16.
        Color gold = GameManager.Instance.setColor_16("#FFD700");
        float glowPhase = 0;
        // 死亡时 isBerserk 被清掉，金身随之结束
        while ((time -= Time.deltaTime) > 0 && isBerserk)
        {
            // PingPong keeps _Value between 1.5 and 2.5; a step of 0.2 per frame completes one
            // rise and fall in 10 frames.
            glowPhase += 0.2f;
            render.color = gold;
            render.sharedMaterial.SetFloat("_Value", Mathf.PingPong(glowPhase, 1f) + 1.5f);
            yield return null;
        }
        // Both flags are cleared at the end, even if something else set solid body during the
        // effect.
        isBerserk = false;
        isSolidBody = false;
        // A dead body keeps its grey material.
        if (!isDead)
        {
            reSetMaterialValue();
        }
        goldenCo = null;
    }

    /// <summary>
    /// 材质复原
    /// </summary>
    public void reSetMaterialValue()
    {
        // Restores the brightness from shader_Value, full saturation and no tint, undoing both the
        // death grey and the golden glow.
        render.sharedMaterial.SetFloat("_Value", shader_Value);
        render.sharedMaterial.SetFloat("_Saturation", 1f);
        render.color = Color.white;
    }

    public void langChange()
    {
        lang = GameManager.Instance.myLangPack;
    }
    #endregion
}
