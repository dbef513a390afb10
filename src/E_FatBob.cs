/*
 * An enemy run by a state machine. switchState maps a state name to ThisAction and sets up that
 * state's velocity, timers or coroutine. Update picks the next state from clipTime, countdowns and
 * random rolls, and FixedUpdate drives movement and landing checks for the current state. In Idle
 * and Move, goSkill tests overlap boxes in front of the collider to pick a skill. GetUpRoll throws
 * the body at the target, keeps it between horizontal bounds and bounces it back when isHitTarget
 * reports a hit. Skill damage is set per difficulty in loadSkill, and hitBoxOnEnable chooses which
 * SkillInfo the active hitbox uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

public class E_FatBob : CharacterBase
{
    /// <summary>
    /// Built in loadSkill, which Awake calls, so hitBoxOnEnable and Shoot depend on Awake having
    /// run before they read SkillInfo from it.
    /// </summary>
    Skill_FatBob mySkList;

    [Header("射击点")]
    public Transform shootPos;

    // 弱点暴露时间
    [Header("弱点暴露时间")]
    public float weakPointTime = 2f;

    // 人肉球移动速度
    [Header("人肉球移动速度")]
    public float rollSpeed = 10;
    /// <summary>
    /// Minimum (x) and maximum (y) roll duration in seconds; entering GetUpRoll draws a value
    /// between them, e.g. 1 to 2 seconds.
    /// </summary>
    public Vector2 rollTime = new Vector2(1, 2);
    /// <summary>
    /// Counts down in Update while in GetUpRoll; isHitTarget cuts it to 0.2 so the roll ends soon
    /// after a bounce.
    /// </summary>
    float nowRollTime;
    Vector2 rollDir;
    /// <summary>
    /// Horizontal limits captured when GetUpRoll starts; FixedUpdate stops sideways motion once the
    /// body passes one while facing outward.
    /// </summary>
    float leftX;
    float rightX;

    private void OnEnable()
    {
        // Adding here and removing in OnDisable keeps GameManager.EnemyBox matched to the enabled
        // enemies.
        GameManager.EnemyBox.Add(this);
    }
    private void OnDisable()
    {
        GameManager.EnemyBox.Remove(this);
    }

    protected override void Awake()
    {
        base.Awake();
        this.ThisCamp = Camp.Enemy;//角色分组为 敌方

        this.moveSpeed = defaultMoveSpeed;//移动速度
        this.ThisAction = Action.Idle;//角色状态为 待机
        // Health starts full, and Start passes this value to the health bar.
        this.hp = this.maxHp;//

        //受到的硬直动作
        this.hurtAnimList = new string[] { "Hurt0" };
        //受到的挨打音效
        this.hurtSoundList = new string[]
        {
            "bob_hurt0"
        };

        //死亡音效
        this.dieSoundList = new string[]
        {
            "bob_die"
        };

        //攻击音效
        this.atkSoundList = new string[]
        {
            "bob_atk01",
            "bob_atk02",
            "bob_atk03"
        };

        //读取技能
        this.loadSkill();

        //读取道具
        this.loadProp();
    }
    
    protected override void Start()
    {
        base.Start();

        this.targetMask = this.playerMask;//寻找目标的遮罩层

        //角色需要自己创建血条
        if (this.hpbarObj != null)
        {
            this.myHpBar = this.hpbarObj.GetComponent<BarSet>();
            if (this.myHpBar != null)
            {
                this.myHpBar.initBar(this.hp, this.maxHp);
            }
        }
        else
        {
            // Without hpbarObj, a child named HpBar with a BarSet must exist, because the result
            // is used with no null check.
            this.myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
            this.myHpBar.initBar(this.hp, this.maxHp);
        }

        // This is a global Physics2D setting, so it changes queries for every object, not only
        // this one.
        Physics2D.queriesStartInColliders = false;//判断构件关闭（避免自己打到自己、周围过窄的问题）

        //角色受伤组件
        this.hurtBox = transform.Find("HurtBox");

        //角色手拿武器的伤害判定组件
        this.hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        this.hitBox.init();

        //角色碰撞伤害判定组件
        this.bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        
        //角色自己的材质
        this.myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        // Each instance gets its own material, so the HSV value set through sharedMaterial on the
        // next line changes only this character.
        this.render.material = this.myMat;
        this.render.sharedMaterial.SetFloat("_Value", this.shader_Value);

        //面对目标
        this.lookAtTarget(this.targetT);

        this.isSolidBody = true;
        //开始的时候调
        this.afterStart();

    }

    //每帧更新
    protected override void Update()
    {
        base.Update();

        // Climbing a slope (positive y velocity) gives 1.5x speed, e.g. a default of 4 becomes 6;
        // in every other case speed resets to default each frame. In Move, FixedUpdate sets
        // moveSpeed again.
        if (this.isSlope)
        {
            if (this.rb.velocity.y > 0)
            {
                this.moveSpeed = this.defaultMoveSpeed * 1.5f;
            }
            else
            {
                this.moveSpeed = this.defaultMoveSpeed;
            }
        }else
        {
            this.moveSpeed = this.defaultMoveSpeed;
        }

        #region 确保血条在身体后面
        if (this.myHpBar != null)
        {
            if (this.myHpBar.gameObject.activeSelf)
            {
                // The bar named BossHpbar is left out, so its draw order is not tied to this
                // sprite.
                if (this.myHpBar.name != "BossHpbar")
                {
                    if (this.myHpBar.canvas != null)
                    {
                        // One below the sprite's order, so the bar draws behind the body.
                        this.myHpBar.canvas.sortingOrder = this.render.sortingOrder - 1;
                    }
                }
            }
        }

        #endregion

        switch (this.ThisAction)
        {
            // Attack_0, StandForward and StandToUp each fall into Hurt1 once clipTime reaches 1
            // with _Act set, and Hurt1 returns to Idle after clipTime 3, so most actions end in
            // the weak-point window.
            case Action.Attack_0:
                if (this.clipTime >= 1 && this._Act)
                {
                    setAnim("Hurt1", true);
                }
                break;
            case Action.Hurt1:
                if (this.clipTime >= 3 && this._Act)
                {
                    setAnim("Idle", true);
                }
                break;
            // With AI on, a finished pose leads into the roll; with noAI it goes straight to Idle.
            case Action.SetPose:
                if (this.clipTime >= 1 && this._Act)
                {
                    if (!this.noAI)
                    {
                        setAnim("GetUpRoll", true);
                    }
                    else
                    {
                        setAnim("Idle", true);
                    }
                }
                break;
            case Action.GetUpRoll:
                
                // When the countdown reaches zero, gravity is restored from the roll's scale of 1.
                // If the body is still airborne the timer keeps going negative, and the check
                // repeats every frame until it lands.
                if ((nowRollTime -= Time.deltaTime) <= 0)
                {
                    rb.gravityScale = this.defaultGravity;

                    if (this.inAir == false)
                    {
                        // These are two separate rolls: about 0.3 SetPose, 0.7 × 0.3 = 0.21
                        // StandForward and 0.49 Hurt1 with AI on. With noAI the result is always
                        // Hurt1.
                        if (UnityEngine.Random.value <= 0.3f && this.noAI == false)
                        {
                            this.lookAtTarget(this.targetT);
                            setAnim("SetPose", true);
                        }
                        else if (UnityEngine.Random.value <= 0.3f && this.noAI == false)
                        {
                            this.lookAtTarget(this.targetT);
                            setAnim("StandForward", true);
                        }
                        else
                        {
                            setAnim("Hurt1", true);
                        }
                    }
                }
               
                break;
            case Action.StandForward:
                if (this.clipTime >= 1 && this._Act)
                {
                    setAnim("Hurt1", true);
                }
                break;
            case Action.StandToUp:
                if (this.clipTime >= 1 && this._Act)
                {
                    setAnim("Hurt1", true);
                }
                break;
            case Action.Idle:

                // With noAI, Idle does nothing at all, including the health check below.
                if (this.noAI == true) { break; }//无AI就回

                // onDead returns early after its first call, so a repeat here only sets the Dead
                // animation again.
                if (this.hp <= 0) { this.onDead(); this.setAnim("Dead", true); break; }

                this.checkInAir();//检测是否在天上（没脚着地，并且起跳的话改为JumpUp）

                this.dynamicOrder(this.targetT);//动态显示层级（排序）
                
                // An empty string from goSkill means no skill was chosen this frame.
                releaseSkill = this.goSkill(this.attackChance);

                if (releaseSkill != "")
                {
                    //发动的技能如果不面向敌人 则翻身把敌人放在眼前 这样反向输出
                    setOrder(this.targetT, 1);

                    //切换为该技能
                    setAnim(releaseSkill, true);
                }
                else if (this.clipTime > 1 && UnityEngine.Random.value <= this.moveChance)
                {
                    //计算目标位置
                    float tX = this.createMoveX(this.targetT, this.roundX.x, this.roundX.y);
                    // Reached only after clipTime passes 1 and a moveChance roll succeeds; the
                    // target keeps the current y, so movement is horizontal only.
                    this.targetPos = new Vector2(tX, transform.position.y);

                    //离目标位置不到0.5码不动
                    if (Math.Abs(this.transform.position.x - tX) < 0.5f)
                    {
                        // A target closer than 0.5 on x, e.g. x 3.0 and tX 3.4, leaves the enemy
                        // in Idle.
                        return;
                    }
                    // behindL and behindR are true when the move target lies behind the current facing, so
                    // moving away is still allowed while touching the player.
                    bool behindL = this.facing == -1 && this.transform.position.x < tX;
                    bool behindR = this.facing == 1 && this.transform.position.x > tX;
                    //触碰到目标不移动
                    if (this.moveTouchTarget(targetMask, 0.9f) && (behindL || behindR))
                    {
                        // Touching the player with the target behind lets the enemy walk away;
                        // touching with the target ahead keeps it idle.
                        this.setAnim("Move");
                    }
                    else if (this.moveTouchTarget(targetMask, 0.9f))
                    {
                        break;
                    }
                    else
                    {
                        this.setAnim("Move");
                    }
                }

                break;
            case Action.Move:
                
                // Move repeats Idle's noAI, air and skill checks, so a chosen skill interrupts
                // walking at once.
                if (this.noAI) { break; }//无AI就回

                this.checkInAir();//检测是否在天上（没脚着地，并且起跳的话改为JumpUp）

                this.dynamicOrder(this.targetT);//动态显示层级（排序）

                releaseSkill = this.goSkill(this.attackChance);
                
                if (releaseSkill != "")
                {
                    //发动的技能如果不面向敌人 则翻身把敌人放在眼前 这样反向输出
                    setOrder(this.targetT, 1);

                    //切换为该技能
                    setAnim(releaseSkill, true);
                    break;
                }

                //时间到或者到达目的地
                if (Time.time - this.nowMoveTime >= this.moveTime)
                {
                    // Once moveTime seconds have passed since nowMoveTime, either pick a fresh
                    // target and restart the timer, or drop back to Idle.
                    if (UnityEngine.Random.value <= this.moveChance)
                    {
                        //计算目标位置
                        float tX = this.createMoveX(this.targetT, this.roundX.x, this.roundX.y);
                        this.targetPos = new Vector2(tX, transform.position.y);
                        this.lookAtTarget(this.targetT);
                        this.nowMoveTime = Time.time;
                    }
                    else
                    {
                        setAnim("Idle", true);
                    }
                }

                break;
            case Action.Hurt0:

                // While _Act is set, the enemy turns to the target and runs checkHurt every frame.
                if (this._Act)
                {
                    this.lookAtTarget(this.targetT);
                    this.checkHurt();
                }

                break;
            case Action.Stiff:
                // myStiffTime counts down per frame and is clamped at 0 before Idle, so no
                // negative remainder carries over.
                if ((this.myStiffTime -= Time.deltaTime) <= 0)
                {
                    this.myStiffTime = 0;
                    this.setAnim("Idle");
                }
                break;
            case Action.FallFly:
                // Recovery from FallFly needs both ground contact and clipTime above 2.
                if (!this.inAir && this.clipTime > 2 && this._Act)
                {
                    this.setAnim("Idle");
                }
                // The airborne hurt states only run onDead here; they do not switch to the Dead
                // animation.
                if (this.hp <= 0) { this.onDead(); }
                break;
            case Action.FallFly2:
                if (this.hp <= 0) { this.onDead(); }
                break;
            case Action.HurtAir:
                if (this.hp <= 0) { this.onDead(); }
                break;
            case Action.FallDown:
                if (this.hp <= 0)
                {
                    this.onDead();
                    this.setAnim("Dead", true);
                }
                else
                {
                    // Waits lieTime seconds after nowLieTime. Entering through FallDown_noParam
                    // does not refresh nowLieTime, so the earlier timestamp is used.
                    if (Time.time - nowLieTime >= lieTime && isDead == false)
                    {
                        this.setAnim("GetUp", true);
                    }
                }
                break;
            case Action.Dead:
                // Once lieTime has passed since entering Dead, deadTask is called on each frame
                // the state stays Dead.
                if (Time.time - nowLieTime >= lieTime)
                {
                    this.deadTask();
                }
                break;
            case Action.GetUp:
                if (this.clipTime >= 1 && this._Act)
                {
                    // Again two separate rolls: about 0.1 SetPose, 0.9 × 0.8 = 0.72 Attack_0 and
                    // 0.18 Idle with AI on.
                    if (UnityEngine.Random.value <= 0.1f && this.noAI == false)
                    {
                        this.lookAtTarget(this.targetT);
                        setAnim("SetPose", true);
                    }
                    else if (UnityEngine.Random.value <= 0.8f && this.noAI == false)
                    {
                        this.lookAtTarget(this.targetT);
                        setAnim("Attack_0", true);
                    }
                    else
                    {
                        setAnim("Idle", true);
                    }
                }
                break;
            case Action.Landed:
                if (this.clipTime >= 1 && this._Act)
                {
                    this.setAnim("Idle", true);
                }
                break;
        }
    }
    
    //每帧物理更新
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        switch (this.ThisAction)
        {
            case Action.Move:

                // A nearly stalled walk on a slope (x speed under 1) gets 5x speed to push up it,
                // e.g. a default of 4 becomes 20.
                if (isSlope && Mathf.Abs(rb.velocity.x) < 1f)
                {
                    this.moveSpeed = defaultMoveSpeed * 5;
                }
                else
                {
                    this.moveSpeed = this.defaultMoveSpeed;
                }

                #region 向目标移动
                // Direction comes from which side the target is on; the 0.1 check below is what
                // ends the walk.
                if (transform.position.x > this.targetPos.x)
                {
                    rb.velocity = new Vector2(-this.moveSpeed, rb.velocity.y);
                }
                else
                {
                    rb.velocity = new Vector2(this.moveSpeed, rb.velocity.y);
                }

                //在允许攻击范围内建议停止
                if (Mathf.Abs(this.transform.position.x - this.targetPos.x) <= 0.1f)
                {
                    // Within 0.1 of the target x the walk ends.
                    this.setAnim("Idle");
                }

                // These mirror the behind checks in Update: they are true when the target lies in
                // the facing direction, so touching the player while heading toward it stops the
                // walk.
                bool aheadL = (this.facing == -1 && this.transform.position.x > this.targetPos.x);
                bool aheadR = (this.facing == 1 && this.transform.position.x < this.targetPos.x);
                //触碰到目标不移动
                if (this.moveTouchTarget(targetMask, 0.9f) && (aheadL || aheadR) )
                {
                    this.setAnim("Idle");
                }

                #endregion

                break;
            case Action.JumpUp:
            case Action.JumpFall:
                this.checkLand();
                break;
            case Action.FallFly:
                // Upward speed is capped at 5, and the state changes to FallFly2 as soon as the
                // body starts falling; FallFly2 then checks for landing.
                if (rb.velocity.y > 5)
                {
                    rb.velocity = new Vector2(rb.velocity.x, 5);
                }
                if (rb.velocity.y < 0)
                {
                    setAnim("FallFly2");
                }
                    
                break;
            case Action.FallFly2:
                this.checkLand();
                break;
            case Action.HurtAir:
                this.checkLand();
                break;
            case Action.GetUpRoll:
                // The clamp uses facing rather than velocity sign. Only x velocity is zeroed, so
                // gravity still brings the body down.
                if ((rb.position.x <= leftX && this.facing == -1) || (rb.position.x >= rightX && this.facing == 1) )
                {
                    rb.velocity = new Vector2(0, rb.velocity.y);
                }
                break;
        }
    }

    /// <summary>
    /// Reacts only during GetUpRoll when at least one target was hit.
    /// </summary>
    public override void isHitTarget(Collider2D[] hitTargets, AttackInfo atkInfo)
    {
        //人肉球攻击到敌人就反弹（只会打到其他敌军，如果有其他人的话）
        if (hitTargets.Length > 0 && this.ThisAction == Action.GetUpRoll)
        {
            // Leaves 0.2 seconds of roll, so Update ends the roll shortly after the bounce.
            this.nowRollTime = 0.2f;
            rb.velocity = Vector2.zero;
            // The bounce is (-0.1 × facing, random 0 to 0.3), normalized and scaled to 10. With
            // facing 1 and y 0.1 it is about (-7.07, 7.07); with y 0 it is straight back at speed
            // 10.
            rb.velocity = new Vector2(-(0.1f * this.facing),
                                UnityEngine.Random.Range(0, 0.3f)).normalized * 10;
        }
    }

    /// <summary>
    /// Every switch runs the base first, then turns shadow mode off and resets crossTarget; only
    /// GetUpRoll and Move set crossTarget back to 1, and only GetUpRoll turns shadow mode on again.
    /// </summary>
    protected override void switchState(string stateName)
    {
        base.switchState(stateName);

        this.startShadowMode(0, 0.05f, "#ff00d2",false,false);//关掉

        this.crossTarget = 0;//强制把朝向按facing决定

        switch (stateName)
        {
            case "Attack_0":
                this.ThisAction = Action.Attack_0;//0号技能
                break;
            case "SetPose":
                this.ThisAction = Action.SetPose;
                break;
            case "GetUpRoll":
                this.crossTarget = 1;//强制跳起来瞅一眼

                nowRollTime = UnityEngine.Random.Range(rollTime.x, rollTime.y);
                // Vector from this enemy to the target; targetT must be assigned before a roll
                // starts.
                rollDir = targetT.transform.position - transform.position;
                // An angle under 30 degrees from up means the target is nearly overhead. The enemy
                // then uses a fixed arc, (0.6 × facing, 0.5) × rollSpeed, e.g. (6, 5) at speed 10
                // facing right, and otherwise heads straight at the target at rollSpeed.
                float v = Vector3.Angle(transform.up, rollDir);
                // Roll gravity is fixed at 1; Update restores defaultGravity when the roll time
                // runs out.
                this.rb.gravityScale = 1;
                if (v < 30)
                {
                    rb.velocity = new Vector2(0.6f * this.facing, 0.5f) * this.rollSpeed;
                }
                else
                {
                    rb.velocity = rollDir.normalized * this.rollSpeed;
                }
                

                //限制自己人肉活动范围
                GameObject camBlock = GameObject.FindWithTag("CameraBlock");
                // The CameraBlock object's x position is taken as the left edge and its x scale as
                // the width, e.g. position 10 and scale 20 give bounds 10 to 30.
                if (camBlock != null)
                {
                    leftX = camBlock.transform.position.x;
                    rightX = leftX + camBlock.transform.localScale.x;
                }
                //如果没有相机障碍物就限制在视角范围分角色动的范围
                else
                {
                    // The x and y of getCamLRUB are used as the left and right camera edges.
                    leftX = GameManager.Instance.getCamLRUB().x;
                    rightX = GameManager.Instance.getCamLRUB().y;
                }
                startShadowMode(3, 0.2f, "#ffcc00",true,false);

                this.ThisAction = Action.GetUpRoll;
                break;
            case "StandForward":
                this.ThisAction = Action.StandForward;
                break;
            case "StandToUp":
                this.ThisAction = Action.StandToUp;
                break;
            case "Idle":
                // Idle clears leftover values and turns to face the target before the state is
                // set.
                this.reSetVaule();
                this.lookAtTarget(this.targetT);
                this.ThisAction = Action.Idle;
                break;
            case "Move":
                this.lookAtTarget(this.targetT);
                this.crossTarget = 1;//强制跳起来瞅一眼

                // moveTime is drawn from moveRTime; Move's Update branch compares elapsed time
                // against it.
                this.moveTime = UnityEngine.Random.Range(moveRTime.x, moveRTime.y);//移动一段时间后再移动
                this.nowMoveTime = Time.time;//移动的起始时间
                this.ThisAction = Action.Move;
                break;
            case "JumpUp":
                this.rb.velocity = new Vector2(0, this.autoJumpHigh);
                this.ThisAction = Action.JumpUp;
                break;
            case "JumpFall":
                this.ThisAction = Action.JumpFall;
                break;
            case "Landed":
                this.ThisAction = Action.Landed;
                break;
            case "Hurt0":
                // The hurt and flying states call setOrder with -1 before the state is set.
                this.setOrder(this.targetT, -1);//固定翻转，看向背后
                this.ThisAction = Action.Hurt0;
                break;
            case "Hurt1":
                // Stopping first restarts the weak window, so a repeat Hurt1 gives a full
                // weakPointTime from the latest entry. The string form of StopCoroutine only stops
                // coroutines started by name, which this one is.
                this.StopCoroutine("startWeak");
                this.StartCoroutine("startWeak");
                this.ThisAction = Action.Hurt1;
                break;
            case "Stiff":
                this.ThisAction = Action.Stiff;
                break;
            case "HurtAir":
                this.setOrder(this.targetT, -1);//固定翻转，看向背后
                this.isSolidBody = true;
                this.ThisAction = Action.HurtAir;
                break;
            case "FallFly":
                this.setOrder(this.targetT, -1);//固定翻转，看向背后
                this.ThisAction = Action.FallFly;
                break;
            case "FallFly2":
                this.setOrder(this.targetT, -1);//固定翻转，看向背后
                this.ThisAction = Action.FallFly2;
                break;
            case "FallDown":
                this.isSolidBody = true;
                // Setting the lie timestamp here starts the FallDown wait; the FallDown_noParam
                // case below skips it.
                this.nowLieTime = Time.time;
                this.ThisAction = Action.FallDown;
                break;
            case "Dead":
                this.nowLieTime = Time.time;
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

    /// <summary>
    /// Resets the skill info and then selects the SkillInfo for the action; any other action keeps
    /// whatever reSetSkillInfo left.
    /// </summary>
    public override void hitBoxOnEnable(Action _thisAction)
    {
        reSetSkillInfo();

        switch (_thisAction)
        {
            case Action.GetUpRoll:
                this.mySK = this.mySkList.GetUpRoll;
                break;
            case Action.Attack_0:
                this.mySK = this.mySkList.Attack_0;
                break;
        }
    }

    protected override void onDead()
    {
        // The isDead guard makes base.onDead and onDeadEnemy run at most once per life.
        if (isDead) { return; }
        isDead = true;

        base.onDead();

        this.onDeadEnemy(true);

    }

    protected override void deadTask()
    {
        base.deadTask();
    }

    //技能读取
    public override void loadSkill()
    {
        // A fresh Skill_FatBob starts from its own defaults; the mode switch overrides damage,
        // written as negative hp changes. Normal and Hard share values, and any other mode keeps
        // the defaults.
        this.mySkList = new Skill_FatBob();

        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                this.mySkList.Attack_0.atkDamage = -25;
                this.mySkList.Bullet.atkDamage = -4;
                this.mySkList.GetUpRoll.atkDamage = -22;
                this.mySkList.GetUpRoll.decreaseDef = 5;
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                this.mySkList.Attack_0.atkDamage = -28;
                this.mySkList.Bullet.atkDamage = -5;
                this.mySkList.GetUpRoll.atkDamage = -25;
                this.mySkList.GetUpRoll.decreaseDef = 5;
                break;
            case gameMode.Expert:
                this.mySkList.Attack_0.atkDamage = -35;
                this.mySkList.Bullet.atkDamage = -8;
                this.mySkList.GetUpRoll.atkDamage = -30;
                this.mySkList.GetUpRoll.decreaseDef = 8;
                break;
        }

        // The public fields of Skill_FatBob are passed to analyzeSkill with the filled instance,
        // so difficulty changes must be made before this call.
        FieldInfo[] fsk = typeof(Skill_FatBob).GetFields();
        this.analyzeSkill<Skill_FatBob>(this.mySkList, fsk);
    }

    //判断是否应该释放技能
    private string goSkill(float t)
    {
        //冲车
        Collider2D col = moveTouchTarget(LayerMask.GetMask("Building"), 0.9f);
        // The oil-drum check comes before the chance, ground and target-state checks, so touching
        // a tagged drum can fire skillName[0] with beatPrecent probability even in the air.
        if (col && col.tag == "OilDrum" && UnityEngine.Random.value < beatPrecent)
        {
            return this.skillName[0];
        }

        //几率
        if (UnityEngine.Random.value > t)
        {
            // t is the attack chance: a roll above it means no skill this frame, e.g. t 0.3 gives
            // a 30% chance to keep checking.
            return "";
        }

        //没踩地
        if (this.inAir) { return ""; }

        //敌手倒地、起身或复活时不放技能
        if (targetTSC.MyAction == Action.FallDown || targetTSC.MyAction == Action.GetUp || targetTSC.MyAction == Action.Revive)
        {
            // No skill is started while the target is down, getting up or reviving.
            return "";
        }


        //允许选的技能
        List<string> tryList = new List<string>();

        // skillName, skillDis, skillDisStart, skillDisYStart, skillDisYScale and skillChance are
        // read by the same index, so they must line up. With collider centre x 0, skillDis 4,
        // skillDisStart 1 and facing 1, the box centre is 0 + 2 + 1 = 3 and its width is 4,
        // covering x 1 to 5.
        for (int i = 0; i < this.skillName.Length; i++)
        {
            //计算攻击时的 范围
            float _atkRangeCenterX = this.col.bounds.center.x + skillDis[i] * 0.5f * this.facing;
            float _atkRangeCenterY = this.col.bounds.center.y;
            float _atkRangeYSize = this.col.bounds.size.y;
            Vector2 atkPos = new Vector2(_atkRangeCenterX + skillDisStart[i] * this.facing,
                                         _atkRangeCenterY + skillDisYStart[i]);
            Vector2 atkSize = new Vector2(skillDis[i], _atkRangeYSize * skillDisYScale[i]);

            if (Physics2D.OverlapBoxAll(atkPos, atkSize, 0, (int)this.targetMask).Length > 0)
            {
                // Each skill whose box touches the target must still pass its own skillChance roll
                // to become a candidate.
                if (UnityEngine.Random.value <= skillChance[i])
                {
                    tryList.Add(this.skillName[i]);
                }
            }
        }

        //有可放的技能就用，没有就不用
        if (tryList.Count > 0)
        {
            // The integer Range excludes its maximum, so each candidate has an equal chance.
            return tryList[UnityEngine.Random.Range(0, tryList.Count)];
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// The body stops being solid for weakPointTime seconds and then becomes solid again;
    /// switchState restarts this on each Hurt1.
    /// </summary>
    IEnumerator startWeak()
    {
        this.isSolidBody = false;

        yield return new WaitForSeconds(this.weakPointTime);

        this.isSolidBody = true;
    }

    void Shoot(string dirStr = "forward")
    {
        // The bullet comes from PoolManager's "Bullet" effect and must carry a Bullet component.
        Bullet bullet = PoolManager.Instance.ShowEffect("Bullet").GetComponent<Bullet>();
        bullet.transform.position = this.shootPos.position;
        // The x scale is set to facing so the bullet sprite is mirrored to match the shooter.
        bullet.transform.localScale = new Vector2(this.facing, bullet.transform.localScale.y);

        Vector2 goDir;
        if (dirStr == "up")
        {
            // Passing "up" aims upward, e.g. facing -1 with y 0.7 normalizes to about (-0.819,
            // 0.573); any other string fires almost flat, within ±0.02 of horizontal.
            goDir = new Vector2(this.facing, UnityEngine.Random.Range(0.6f, 0.75f));
        }
        else
        {
            goDir = new Vector2(this.facing, UnityEngine.Random.Range(-0.02f, 0.02f));
        }
        bullet.goDir = goDir.normalized;
        // The bullet takes the Bullet SkillInfo from mySkList, so its damage follows the
        // difficulty set in loadSkill.
        bullet.thisSK = this.mySkList.Bullet;
    }
}

/// <summary>
/// Holds two SkillInfo presets with field initializers: StandForward gives a range and chance, and
/// Bullet gives damage, knockback, hit effect, sound and freeze time.
/// </summary>
public class Skill_FlyMechani
{
    public SkillInfo StandForward = new SkillInfo() { skillName = "向前射击", atkRangeX = 6, atkRangeXStart = 2, atkRangeYStart = -2.5f, atkRangeYScale = 4f, atkChance = 0.6f };
    /// <summary>
    /// atkChance is 0 here, unlike StandForward's 0.6.
    /// </summary>
    public SkillInfo Bullet = new SkillInfo() { skillName = "机枪子弹", atkDamage = -8, weaponType = "Bullet", addRepulse = new Vector2(3, 0), effectList = new string[] { "GunHurt" }, soundList = new string[] { "s_bulletHurt0" }, freezeTime = 0.1f, atkChance = 0 };
}
