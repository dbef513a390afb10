/*
 * Runs one ranged enemy soldier as a state machine keyed on ThisAction. Update chooses idle, move
 * and attack steps toward targetT, and FixedUpdate turns the current state into velocity and
 * landing checks. switchState maps animation state names onto Action values and stamps the timers
 * those states read later (nowMoveTime, moveTime, nowLieTime, isAirAtk). goSkill picks an attack
 * by testing overlap boxes in front of the collider against the player mask. Shoot and HurlBomb
 * spawn projectiles that carry their damage settings from mySkList. The trailing Skill_StrongMan
 * class only holds preset SkillInfo values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

///
/// 小兵单位
/// <summary>
/// 远程吧
/// </summary>
/// 
public class E_Soldier : CharacterBase
{
    #region 数据定义

    /// <summary>
    /// Built in loadSkill with damage set by game mode; hitBoxOnEnable copies its Attack_0 into
    /// mySK, and Shoot and HurlBomb hand its Bullet and Hurl entries to projectiles.
    /// </summary>
    Skill_Soldier mySkList;

    [Header("射击点")]
    public Transform shootPos;

    /// <summary>
    /// Compared against Random.value once per jump, so 0.1 makes roughly one jump in ten an air
    /// attack.
    /// </summary>
    [Header("空中攻击的概率")]
    public float airAtkper = 0.1f;
    /// <summary>
    /// Decided in switchState("JumpUp") and read each physics step of JumpUp, so it holds for that
    /// whole jump.
    /// </summary>
    bool isAirAtk = false;


    /// <summary>
    /// The soldier stays in GameManager.EnemyBox only while enabled; OnDisable removes it again.
    /// </summary>
    void OnEnable()
    {
        GameManager.EnemyBox.Add(this);
    }
    void OnDisable()
    {
        GameManager.EnemyBox.Remove(this);
    }
    #endregion


    #region 生命周期

    protected override void Awake()
    {
        base.Awake();
        ThisCamp = Camp.Enemy;
        moveSpeed = defaultMoveSpeed;
        ThisAction = Action.Idle;
        hp = maxHp;

        hurtAnimList = new string[1] { "Hurt0" };
        hurtSoundList = new string[2] { "e_hurt0", "e_hurt1" };
        dieSoundList = new string[1] { "e_die0" };
        atkSoundList = new string[2] { "e_atk0", "e_atk1" };

        // Reads GameManager.Instance.selectGameMode, so the game manager must already exist when
        // this soldier wakes.
        loadSkill();
        loadProp();

    }

    protected override void Start()
    {
        base.Start();

        // From here on, moveTouchTarget and the goSkill overlap boxes look for players.
        targetMask = playerMask;
        // Needs a child named "HpBar" with a BarSet; without it Find returns null and this line
        // throws.
        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();

        myHpBar.initBar(hp, maxHp);

        // This is a global Physics2D setting, so every 2D query in the scene stops reporting the
        // collider it starts inside, not only this soldier's.
        Physics2D.queriesStartInColliders = false;

        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();

        //生成变色材质
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        // Each soldier gets its own material, so after this assignment sharedMaterial is that copy
        // and setting _Value tints only this soldier.
        render.material = myMat;
        render.sharedMaterial.SetFloat("_Value", shader_Value);

        lookAtTarget(targetT);

        afterStart();
    }

    protected override void Update()
    {
        base.Update();
        #region 影子Order调整
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.canvas != null)
        {
            // Keeps the health bar canvas one step under the sprite's sorting order as that order
            // changes.
            myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
        }

        switch (this.ThisAction)
        {
            case Action.Idle:

                // noAI returns before the hp check, so a noAI soldier in Idle is not killed by
                // this path.
                if (noAI) return;

                // onDead guards itself with isDead, so reaching this on several frames runs the
                // death logic once.
                if (hp <= 0) { onDead(); setAnim("Dead", true); break; }

                checkInAir();

                dynamicOrder(targetT);

                //攻击
                releaseSkill = goSkill(attackChance);
                // goSkill also returns "" after it has started a jump itself, so "" does not
                // always mean nothing happened.
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                    return;
                }

                // Only once clipTime exceeds 2 is moveChance rolled, and it is rolled again every
                // frame after that.
                if (clipTime > 2f && UnityEngine.Random.value <= moveChance)
                {

                    //计算移动位置
                    float thisMoveX = createMoveX(targetT, roundX.x, roundX.y, false);

                    targetPos = new Vector2(thisMoveX, transform.position.y);

                    //距离太近了不执行移动
                    if (Mathf.Abs(transform.position.x - thisMoveX) < 0.5f) return;

                    // behindL/behindR are true when the destination lies opposite the facing, e.g.
                    // facing -1 at x=2 with thisMoveX=4 gives behindL true.
                    bool behindL = facing == -1 && transform.position.x < thisMoveX;
                    bool behindR = facing == 1 && transform.position.x > thisMoveX;
                    // Touching a player still allows a move away from it; touching with the
                    // destination ahead keeps the soldier idle.
                    if ((moveTouchTarget(targetMask) && behindL) ||
                        (moveTouchTarget(targetMask) && behindR))
                    {
                        setAnim("Move"); return;
                    }
                    else if (moveTouchTarget(targetMask)) return;
                    else setAnim("Move");

                }

                break;

            case Action.Move:


                if (noAI) return;

                checkInAir();

                dynamicOrder(targetT);

                //攻击
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill, true);
                    break;
                }

                // Every moveTime seconds a new destination is chosen; being more than 3 units from
                // the target on x forces one without rolling moveChance.
                if (Time.time - nowMoveTime >= moveTime)
                {
                    if (UnityEngine.Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3)
                    {
                        float thisMoveX = createMoveX(targetT, roundX.x, roundX.y, false);
                        targetPos = new Vector2(thisMoveX, transform.position.y);
                        lookAtTarget(targetT);
                        nowMoveTime = Time.time;
                    }
                    else
                    {
                        setAnim("Idle", true);
                    }

                }
                break;

            case Action.Hurt0:
                // Waits until _Act is set before turning toward the target and running checkHurt.
                if (!_Act) break;
                lookAtTarget(targetT);
                checkHurt();
                break;

            case Action.Stiff:
                // Counts myStiffTime down by frame time and clamps it to 0 when it expires.
                if ((myStiffTime -= Time.deltaTime) <= 0f)
                {
                    myStiffTime = 0f;
                    setAnim("Idle"); return;
                }
                break;

            case Action.FallFly:

                // Returns to Idle only after landing, with clipTime past 2 and _Act set.
                if (!inAir && clipTime > 2f && _Act == true) setAnim("Idle");

                if (hp <= 0) onDead();

                break;

            case Action.FallFly2:

                if (hp <= 0) onDead();

                break;

            case Action.HurtAir:

                if (hp <= 0) onDead();

                break;

            case Action.FallDown:

                if (hp <= 0) { onDead(); setAnim("Dead", true); return; }

                //躺够时间后起身
                if (Time.time - nowLieTime >= lieTime && !isDead) setAnim("GetUp", true);


                break;

            case Action.Dead:

                // Once lieTime has passed since entering Dead, deadTask is called on every later
                // frame.
                if (Time.time - nowLieTime >= lieTime) deadTask();


                break;

            case Action.GetUp:


                if (clipTime >= 1f && _Act == true) setAnim("Idle", true);

                break;

            case Action.Landed:
                if (clipTime >= 1f && _Act == true) setAnim("Idle", true);

                break;

            case Action.Attack_0:
            case Action.Hurl:
            case Action.StandForward:
            case Action.StandToUp:
                // The return runs whether or not the if fires, so Update ends here for all four
                // attack states.
                if (clipTime >= 1 && _Act == true) setAnim("Idle"); return;
        }
        #endregion
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        switch (ThisAction)
        {
            case Action.Move:

                if (noAI) return;

                //检测斜坡
                if (isSlope && Mathf.Abs(rb.velocity.x) < 1)
                {
                    // On a slope with horizontal speed under 1, speed is multiplied by 5, e.g. a
                    // default of 2 becomes 10.
                    moveSpeed = defaultMoveSpeed * 5;
                }
                else moveSpeed = defaultMoveSpeed;

                // x velocity is never zero while moving; the move ends only by switching to Idle
                // within 0.1 of targetPos or on touching a player ahead.
                if (transform.position.x > targetPos.x)
                {
                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                }
                else rb.velocity = new Vector2(moveSpeed, rb.velocity.y);

                if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f)
                {
                    setAnim("Idle");
                }

                // Mirrors the Idle check in Update: stop when a player is touched while the
                // destination is still in front.
                if (facing == -1)
                {
                    if ((moveTouchTarget(targetMask) && transform.position.x > targetPos.x)) setAnim("Idle");
                }
                else if (facing == 1)
                {
                    if ((moveTouchTarget(targetMask) && transform.position.x < targetPos.x)) setAnim("Idle");
                }


                break;

            case Action.JumpUp:

                // In the air only skill index 0 is tested, with overall chance 1, so range and
                // skillChance alone decide.
                releaseSkill = goSkill(1, new int[1] { 0 });
                if (releaseSkill != "")
                {
                    setAnim(releaseSkill);
                }
                else
                {
                    // With no skill in range, a jump flagged as an air attack plays Attack_0
                    // anyway; otherwise JumpFall starts once vertical velocity is not positive.
                    if (isAirAtk)
                    {
                        setAnim("Attack_0");
                    }
                    else if (rb.velocity.y <= 0)
                    {
                        setAnim("JumpFall");
                    }
                }

                checkLand();
                break;

            case Action.JumpFall:

                checkLand();
                break;

            case Action.FallFly:
                // Turns into FallFly2 when descending; the return is unconditional, so FallFly
                // never runs checkLand here.
                if (rb.velocity.y < 0) setAnim("FallFly2"); return;

            case Action.FallFly2:

                checkLand();
                break;

            case Action.HurtAir:
                checkLand();
                break;

            case Action.Crouch:

                break;

            case Action.Dash:

                break;
        }
    }


    /// <summary>
    /// Names not listed leave ThisAction as base.switchState set it.
    /// </summary>
    protected override void switchState(string stateName)
    {
        base.switchState(stateName);
        switch (stateName)
        {
            case "Attack_0":
                ThisAction = Action.Attack_0;
                break;

            case "StandForward":
                this.ThisAction = Action.StandForward;
                break;

            case "StandToUp":
                this.ThisAction = Action.StandToUp;
                break;

            case "Hurl":
                this.ThisAction = Action.Hurl;
                break;

            case "Idle":
                reSetVaule();
                lookAtTarget(targetT);
                this.ThisAction = Action.Idle;
                break;

            case "Move":
                lookAtTarget(targetT);
                crossTarget = 1;
                // The random duration between moveRTime.x and moveRTime.y is the interval Update's
                // Move case waits before re-rolling the destination.
                moveTime = UnityEngine.Random.Range(moveRTime.x, moveRTime.y);
                nowMoveTime = Time.time;
                this.ThisAction = Action.Move;

                break;

            case "JumpUp":
                // The jump clears horizontal velocity and sets vertical velocity to autoJumpHigh.
                rb.velocity = new Vector2(0, autoJumpHigh);

                if (Random.value <= airAtkper)
                {
                    isAirAtk = true;
                }
                else isAirAtk = false;

                this.ThisAction = Action.JumpUp;

                break;

            case "JumpFall":
                this.ThisAction = Action.JumpFall;
                break;

            case "Landed":
                this.ThisAction = Action.Landed;
                break;

            case "Hurt0":
                // Hurt states pass -1 to setOrder where attack starts in Update pass 1.
                setOrder(targetT, -1);
                this.ThisAction = Action.Hurt0;
                break;

            case "Hurt1":
                setOrder(targetT, -1);
                this.ThisAction = Action.Hurt1;
                break;

            case "Stiff":
                this.ThisAction = Action.Stiff;
                break;


            case "HurtAir":
                setOrder(targetT, -1);
                this.ThisAction = Action.HurtAir;
                break;

            case "FallFly":
                setOrder(targetT, -1);
                this.ThisAction = Action.FallFly;
                break;

            case "FallFly2":
                setOrder(targetT, -1);
                this.ThisAction = Action.FallFly2;
                break;

            case "FallDown":
                // Starts the lie timer that Update's FallDown case checks before GetUp.
                nowLieTime = Time.time;
                this.ThisAction = Action.FallDown;
                break;

            case "Dead":
                nowLieTime = Time.time;
                this.ThisAction = Action.Dead;
                break;

            case "FallDown_noParam":

                this.ThisAction = Action.FallDown;

                break;

            case "GetUp":
                this.ThisAction = Action.GetUp;
                break;
        }
    }


    public override void hitBoxOnEnable(Action _thisAction)
    {
        // Only Attack_0 assigns mySK; any other action keeps whatever reSetSkillInfo leaves.
        reSetSkillInfo();

        switch (_thisAction)
        {
            case Action.Attack_0: mySK = mySkList.Attack_0; break;

        }
    }

    #endregion


    #region 工作区


    public override void loadSkill()
    {
        mySkList = new Skill_Soldier();
        //自动分析伤害值
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                mySkList.Attack_0.atkDamage = -13;
                mySkList.Hurl.atkDamage = -20;
                mySkList.Bullet.atkDamage = -5;
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                mySkList.Attack_0.atkDamage = -18;
                mySkList.Hurl.atkDamage = -25;
                mySkList.Bullet.atkDamage = -6;
                break;
            case gameMode.Expert:
                mySkList.Attack_0.atkDamage = -19;
                mySkList.Hurl.atkDamage = -30;
                mySkList.Bullet.atkDamage = -8;
                break;
        }

        FieldInfo[] skFields = mySkList.GetType().GetFields();
        // analyzeSkill receives every public field of Skill_Soldier, so skills are read from that
        // field list after the damage values above are in place.
        analyzeSkill(mySkList, skFields);
    }

    protected override void onDead()
    {
        // Makes the call idempotent: base.onDead and onDeadEnemy(true) run once per death.
        if (isDead == true) return;
        else isDead = true;

        base.onDead();
        onDeadEnemy(true);
    }



    protected override void deadTask()
    {
        base.deadTask();
    }




    /// <summary>
    /// t is the overall attack chance, e.g. 0.3 means 70% of calls return "" once the jump and oil
    /// drum checks pass. airSkillRange limits the check to the listed skill indices and allows
    /// attacks while in the air.
    /// </summary>
    string goSkill(float t, int[] airSkillRange = null)
    {

        //往墙跑后概率施放跳跃技能
        var hitWall = moveTouchTarget(LayerMask.GetMask("Building"));
        float yHigh = targetT.transform.position.y - transform.position.y;
        float xDistance = Mathf.Abs(targetT.transform.position.x - transform.position.x);
        // Jumps when touching a Building with chance jumpPrecent, or with a 1% chance per call
        // when the target is more than 3 units higher and under 5 units away on x.
        if ((hitWall && Random.value < jumpPrecent) || (yHigh > 3 && xDistance < 5 && Random.value < 0.01f))
        {
            StopAllCoroutines();
            StartCoroutine("JumpMove");
            setAnim("JumpUp");
            return "";
        }
        else if (hitWall && hitWall.tag == "OilDrum" && Random.value < beatPrecent)
        {
            // Random.Range(0, 1) with ints always returns 0, so this is skillName[0]; the branch
            // also skips the t roll and the target state check.
            return skillName[Random.Range(0, 1)];
        }


        if (Random.value > t) return "";
        if (inAir && airSkillRange == null) return "";

        // No attack while the target lies down, gets up or revives.
        if (targetTSC.MyAction == Action.FallDown ||
            targetTSC.MyAction == Action.GetUp ||
            targetTSC.MyAction == Action.Revive) return "";

        #region 检测是否进入技能范围，进入概率执行

        //判断：是否处于可使用技能的状态

        List<string> rightSkillList = new List<string>();
        if (airSkillRange != null)
        {
            for (int i = 0; i < airSkillRange.Length; i++)
            {
                var skillIndex = airSkillRange[i];
                // Box center x is the collider center plus half of skillDis plus skillDisStart,
                // all toward the facing. E.g. center 0, facing 1, skillDis 4, skillDisStart 0.5
                // gives a box from 0.5 to 4.5.
                var boxPosX = col.bounds.center.x + skillDis[skillIndex] * .5f * facing;
                var boxPosY = col.bounds.center.y;
                var boxH = col.bounds.size.y;
                //检测盒起点和范围
                Vector2 checkPoint = new Vector2(
                    boxPosX + skillDisStart[skillIndex] * facing,
                    boxPosY + skillDisYStart[skillIndex]);
                Vector2 checkRange = new Vector2(
                    skillDis[skillIndex],
                    boxH * skillDisYScale[skillIndex]);
                var hitTarget = Physics2D.OverlapBoxAll(checkPoint, checkRange, 0, (int)targetMask);
                // A skill in range is kept only if its own skillChance roll also passes.
                if (hitTarget.Length != 0 && UnityEngine.Random.value <= skillChance[skillIndex])
                    rightSkillList.Add(skillName[skillIndex]);
            }
        }
        else
        {
            for (int i = 0; i < skillName.Length; i++)
            {
                var boxPosX = col.bounds.center.x + skillDis[i] * .5f * facing;
                var boxPosY = col.bounds.center.y;
                var boxH = col.bounds.size.y;
                //检测盒起点和范围
                Vector2 checkPoint = new Vector2(
                    boxPosX + skillDisStart[i] * facing,
                    boxPosY + skillDisYStart[i]);
                Vector2 checkRange = new Vector2(
                    skillDis[i],
                    boxH * skillDisYScale[i]);
                var hitTarget = Physics2D.OverlapBoxAll(checkPoint, checkRange, 0, (int)targetMask);
                if (hitTarget.Length != 0 && UnityEngine.Random.value <= skillChance[i])
                    rightSkillList.Add(skillName[i]);
            }
        }



        //在可用技能表中随机选一个技能使用
        if (rightSkillList.Count > 0)
        {
            // A uniform pick among the skills that passed both tests.
            return rightSkillList[UnityEngine.Random.Range(0, rightSkillList.Count)];
        }
        else return "";
        #endregion
    }




    void Shoot(string dirStr = "forward")
    {
        var bulletPF = PoolManager.Instance.ShowEffect("Bullet2");
        Bullet thisBullet = bulletPF.GetComponent<Bullet>();
        thisBullet.transform.position = shootPos.position;
        // The x scale follows facing, which mirrors the bullet sprite for left shots.
        thisBullet.transform.localScale = new Vector2(facing, thisBullet.transform.localScale.y);
        Vector2 dir;
        // "up" gives (facing, 0.5), normalized to about (0.894, 0.447), roughly 26.6 degrees above
        // horizontal; any other string shoots straight ahead.
        if (dirStr == "up") dir = new Vector2(facing, .5f);
        else dir = new Vector2(facing, 0);
        thisBullet.goDir = dir.normalized;
        thisBullet.thisSK = mySkList.Bullet;
        // Rotates from the plain horizontal facing to dir, so forward shots get no rotation.
        thisBullet.transform.rotation = Quaternion.FromToRotation(new Vector2(facing, 0), dir);
    }

    void HurlBomb()
    {
        var bomb = EffectManager.Instance.BombGrenade;
        var pos = shootPos.position;
        // The grenade is instantiated fresh at shootPos rather than taken from PoolManager as
        // bullets are.
        var thisBomb = Instantiate(bomb, pos, Quaternion.identity).GetComponent<Bomb>();
        thisBomb.facing = facing;
        thisBomb.targetObj = targetT;
        thisBomb.thisSK = mySkList.Hurl;
    }
    #endregion
}

/// <summary>
/// Holds preset SkillInfo values for five skills, each with a name, damage and knockback, effects
/// and range/chance fields; only its field initializers are shown here.
/// </summary>
class Skill_StrongMan
{
    #region 设定区

    public SkillInfo Attack_0 = new SkillInfo
    {
        skillName = "右摆拳",
        atkDamage = -12,
        freezeTime = 0.1f,
        addRepulse = new Vector2(6f, 0f),
        isStrikeStuff = true,
        atkRangeX = 3,
        atkChance = 1f,
    };

    public SkillInfo Attack_1 = new SkillInfo
    {
        skillName = "左摆拳",

        atkDamage = -15,

        shakeTime = 5,

        isStrikeStuff = true,

        reactAnimName = "FallFly",

        addRepulse = new Vector2(6f, 5f),

        effectList = new string[1] { "HitEff_1" },
        freezeTime = 0.2F,
        atkRangeX = 3,
        atkChance = 1,
    };

    public SkillInfo Attack_2 = new SkillInfo
    {
        skillName = "锤击",

        atkDamage = -20,

        shakeTime = 5,

        addRepulse = new Vector2(5f, 0f),

        effectList = new string[1] { "HitEff_1" },
        stiffTime = 0.8f,
        atkRangeX = 3.5f,
        atkChance = .5f,
    };

    /// <summary>
    /// Carries no damage or knockback, only a range of 8 and a chance of 0.06.
    /// </summary>
    public SkillInfo SetPose = new SkillInfo
    {
        skillName = "野蛮冲撞蓄力",
        atkRangeX = 8,
        atkChance = .06f,
    };
        public SkillInfo Attack_3 = new SkillInfo
    {
        skillName = "野蛮冲撞",
        atkDamage = -4,
        addRepulse = new Vector2(5f, 0f),
        effectList = new string[1] { "HitEff_1" },
        shakeTime = 3,
        freezeTime=.1f,
        atkRangeX = 0,
        atkChance = 0,
    };
    #endregion
}
