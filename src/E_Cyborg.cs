/*
 * Runs one enemy fighter's AI as a state machine keyed on ThisAction: Update decides the next
 * state each frame (choose a skill through goSkill, walk, block, chain attacks, get up, die), and
 * FixedUpdate applies the velocities for walking, jumping, diving and the dash punch. switchState
 * turns a state name into ThisAction and sets that state's values, such as the combo flag, timers
 * and speed. hitBoxOnEnable picks from mySkList the SkillInfo that the hit box deals for the
 * current action. mySkList is built once in Awake with damage values set by difficulty. The file
 * also holds Skill_FatBob, a separate table of SkillInfo values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine.Serialization;

public class E_Cyborg : CharacterBase
{



    #region 脚本设定

    /// <summary>
    /// 角色的技能表
    /// </summary>
    private Skill_Cyborg mySkList;

    /// <summary>
    /// Where Shoot spawns its bullets; its position is copied onto each bullet.
    /// </summary>
    [Header("射击点")]
    public Transform shootPos;

    /// <summary>
    /// Rolled on each jump against airAtkper; when set, the jump turns into AirAttack_0 at its peak
    /// instead of JumpFall.
    /// </summary>
    private bool isAirAtk;
    /// <summary>
    /// Cleared on every state switch and set only by the attack states, so an attack chains into
    /// the next one only when its own roll allowed it.
    /// </summary>
    private bool canCombo;

    #endregion


    #region 生物信息

    /// <summary>
    /// Joins GameManager.EnemyBox while active and leaves it in OnDisable, which Unity also calls
    /// before the object is destroyed, so the list only holds enabled enemies.
    /// </summary>
    private void OnEnable()
    {
        GameManager.EnemyBox.Add(this);
    }

    private void OnDisable()
    {
        GameManager.EnemyBox.Remove(this);
    }

    /// <summary>
    /// Starts full: hp is set to maxHp before loadSkill and loadProp run.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ThisCamp = Camp.Enemy;
        moveSpeed = defaultMoveSpeed;
        ThisAction = Action.Idle;
        hp = maxHp;

        hurtAnimList = new string[] { "Hurt0" };
        hurtSoundList = new string[] { "e_hurt0", "e_hurt1" };
        dieSoundList = new string[] { "e_die0" };
        atkSoundList = new string[] { "e_atk0", "e_atk1" };

        loadSkill();
        loadProp();
    }

    protected override void Start()
    {
        base.Start();

        // Skill range checks and movement contact tests look for the player through this mask.
        targetMask = playerMask;

        // Uses the bar given in the inspector when there is one, else the child named "HpBar"; the
        // child path assumes that child exists.
        if (hpbarObj != null)
        {
            myHpBar = hpbarObj.GetComponent<BarSet>();
            if (myHpBar != null)
            {
                myHpBar.initBar(hp, maxHp);
            }
        }
        else
        {
            myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
            myHpBar.initBar(hp, maxHp);
        }
        // This is a global Physics2D setting: from now on, casts that start inside a collider
        // ignore that collider, for every script in the scene.
        Physics2D.queriesStartInColliders = false;
        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        // Each enemy gets its own material instance, so the _Value set on it changes only this
        // renderer.
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;
        render.sharedMaterial.SetFloat("_Value", shader_Value);

        lookAtTarget(targetT);

        afterStart();
    }

    protected override void Update()
    {
        base.Update();

        // Keeps an overhead bar's canvas one sorting step under the body so it is drawn behind it;
        // the shared boss bar is left alone.
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.name != "BossHpbar" && myHpBar.canvas != null)
        {
            myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
        }

        switch (ThisAction)
        {
            case Action.Idle:
                // With noAI the whole Update returns here, so nothing after the switch runs
                // either.
                if (noAI)
                    return;
                // Death can start from Idle when hp dropped to 0 without a knockdown.
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead", true);
                    break;
                }
                checkInAir();
                dynamicOrder(targetT);

                // Blocks when the player stands inside a 3-wide box ahead, is mid-attack and faces
                // this enemy (opposite facing), and a roll falls under defPer (0.3 by default).
                if (checkLayer(LayerMask.GetMask("Player"), 3f, 1.5f) && targetTSC != null && targetTSC.isAtkStat && targetTSC.facing == -facing && UnityEngine.Random.value <= defPer)
                {
                    setAnim("Defence");
                }

                {
                    //等待攻击
                    releaseSkill = goSkill(attackChance);
                    // goSkill returns an empty string both when no skill fits and when it has
                    // already started a jump itself, so neither case sets another animation here.
                    if (releaseSkill != "")
                    {
                        setOrder(targetT, 1);
                        setAnim(releaseSkill);
                    }
                    else if (clipTime > 2f && UnityEngine.Random.value <= moveChance)
                    {
                        //把Move设为idle下的子状态
                        float moveXTarget = createMoveX(targetT, roundX.x, roundX.y, false);
                        // Only the x coordinate is chased; y stays the current height.
                        targetPos = new Vector2(moveXTarget, transform.position.y);

                        // Walks only toward points at least 0.5 away, so tiny steps are skipped.
                        if (Mathf.Abs(transform.position.x - moveXTarget) >= 0.5f)
                        {
                            // The destination is behind the enemy when it faces left but the point
                            // lies to its right, or the reverse.
                            bool behindL = (facing == -1 && transform.position.x < moveXTarget);
                            bool behindR = (facing == 1 && transform.position.x > moveXTarget);
                            // While touching the target the enemy walks only to a point behind
                            // itself, so it does not push into the player; with no contact it
                            // walks in any direction.
                            if (
                                   (moveTouchTarget(targetMask, 0.9f) && behindL) ||
                                   (moveTouchTarget(targetMask, 0.9f) && behindR)
                                   )
                            {
                                setAnim("Move");
                            }
                            else if (!moveTouchTarget(targetMask, 0.9f))
                            {
                                setAnim("Move");
                            }
                        }
                    }
                }

                break;
            case Action.Move:
                if (noAI)
                    return;
                checkInAir();
                dynamicOrder(targetT);

                {
                    // A skill can interrupt a walk at any frame.
                    releaseSkill = goSkill(attackChance);
                    if (releaseSkill != "")
                    {
                        setOrder(targetT, 1);
                        setAnim(releaseSkill, true);
                        break;
                    }

                    // After moveTime seconds (rolled in switchState "Move") the walk is
                    // re-planned: a new point when the roll passes moveChance or the target is
                    // more than 3 units away, otherwise back to Idle.
                    if (Time.time - nowMoveTime >= moveTime)
                    {
                        if (UnityEngine.Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3)
                        {
                            float moveXTarget = createMoveX(targetT, roundX.x, roundX.y, false);
                            targetPos = new Vector2(moveXTarget, transform.position.y);
                            lookAtTarget(targetT);
                            nowMoveTime = Time.time;
                        }
                        else
                        {
                            setAnim("Idle", true);
                        }
                    }
                }
                break;
            case Action.Defence:
                // The block holds while the same threat as in Idle lasts, without any roll; once
                // it ends, Idle follows only after the block clip has finished.
                if (checkLayer(LayerMask.GetMask("Player"), 3f, 1.5f) && targetTSC != null && targetTSC.isAtkStat && targetTSC.facing == -facing)
                {
                    setAnim("Defence", 0.5f);
                }
                else if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.Hurt0:
                // Waits for the hurt clip's _Act flag before turning to the target and handing
                // over to checkHurt.
                if (!_Act)
                    break;
                lookAtTarget(targetT);
                checkHurt();

                break;

            case Action.Stiff:
                // Counts the stiff time down in seconds; for example 0.3 lasts about 18 frames at
                // 60 fps.
                if ((myStiffTime -= Time.deltaTime) <= 0)
                {
                    myStiffTime = 0;
                    setAnim("Idle");
                }
                break;

            case Action.HurtAir:
                // onDead is called every frame while hp is 0 in these states, and its isDead guard
                // makes only the first call count.
                if (hp <= 0)
                {
                    onDead();
                }
                break;

            case Action.FallFly:
                // Leaves the knock-up only once it is on the ground and the clip has played twice
                // through (clipTime above 2).
                if (!inAir && clipTime > 2 && _Act)
                {
                    setAnim("Idle");
                }

                if (hp <= 0)
                {
                    onDead();
                }
                break;
            case Action.FallFly2:
                if (hp <= 0)
                {
                    onDead();
                }
                break;

            case Action.FallDown:
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead", true);
                }
                else if (Time.time - nowLieTime >= lieTime && !isDead)
                {
                    setAnim("GetUp", true);
                }

                break;
            case Action.Dead:

                // The body lies for lieTime after "Dead" set nowLieTime, then deadTask runs.
                if (Time.time - nowLieTime >= lieTime)
                {
                    deadTask();
                }
                break;

            case Action.GetUp:
                {
                    if (clipTime >= 1f && _Act)
                    {
                        setAnim("Idle", true);
                    }
                }
                break;
            case Action.Landed:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle", true);
                }
                break;
            case Action.Attack_0:
                // At 85% of the clip an allowed combo cuts into the next hit; otherwise the attack
                // plays out and returns to Idle.
                if (clipTime >= 0.85f && _Act && canCombo)
                {
                    setAnim("Attack_1", 0.2f);
                }
                else if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.Attack_1:
                if (clipTime >= 0.85f && _Act && canCombo)
                {
                    setAnim("Attack_2", 0.2f);
                }
                else if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.Attack_2:
                if (clipTime >= 0.85f && _Act && canCombo)
                {
                    setAnim("Attack_3", 0.2f);
                }
                else if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.Attack_3:
                // Attack_3 cuts into the heavy blow earlier, at 60% of its clip.
                if (clipTime >= 0.6f && _Act && canCombo)
                {
                    setAnim("Attack_heavy", 0.2f);
                }
                else if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.Attack_heavy:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.StandForward:
            case Action.StandToUp:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.BlastStraightPunch:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            default:
                break;
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        switch (ThisAction)
        {
            case Action.Move:
                if (noAI)
                    return;
                // On a slope, when the horizontal speed has dropped under 1, speed goes to five
                // times normal so the walk can get up it.
                if (isSlope && Mathf.Abs(rb.velocity.x) < 1f)
                {
                    moveSpeed = defaultMoveSpeed * 5f;
                }
                else
                {
                    moveSpeed = defaultMoveSpeed;
                }

                // Heads toward the destination from whichever side it is on; the sign of the speed
                // sets the direction.
                if (transform.position.x > targetPos.x)
                {
                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                }
                else
                {
                    rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                }
                // Within 0.1 of the point the walk ends.
                if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f)
                {
                    setAnim("Idle");
                }

                // The mirror of the Idle check: when touching the target with the destination
                // still ahead, the walk stops instead of pushing through.
                bool aheadL = (facing == -1 && transform.position.x > targetPos.x);
                bool aheadR = (facing == 1 && transform.position.x < targetPos.x);

                if ((moveTouchTarget(targetMask, 0.9f) && aheadL) || (moveTouchTarget(targetMask, 0.9f) && aheadR))
                {
                    setAnim("Idle");
                }

                break;
            case Action.Crouch:
                break;
            case Action.Dash:
                break;
            case Action.JumpUp:
                // At the top of the jump (falling speed) it dives into AirAttack_0 when isAirAtk
                // was rolled; a speed of exactly 0 goes to JumpFall.
                if (isAirAtk && rb.velocity.y < 0)
                {
                    setAnim("AirAttack_0");
                }
                else if (rb.velocity.y <= 0)
                {
                    setAnim("JumpFall");
                }
                checkLand();
                break;
            case Action.JumpFall:
                checkLand();
                break;
            case Action.HurtAir:
                {
                    checkLand();
                }
                break;
            case Action.FallFly:
                // The first knock-up phase lasts only while rising; falling switches to FallFly2,
                // which checks for the landing.
                if (rb.velocity.y < 0)
                {
                    setAnim("FallFly2");
                }
                break;
            case Action.FallFly2:
                {
                    checkLand();
                }
                break;
            case Action.SetPose:
                // The charge re-aims at the target's current x every physics step, at the doubled
                // speed set in switchState "SetPose".
                targetPos = new Vector2(targetT.transform.position.x, transform.position.y);
                if (transform.position.x > targetPos.x)
                {
                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                }
                else
                {
                    rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                }
                // The charge ends in the punch once a building is inside a 2-wide box ahead or the
                // target is within 1 unit; speed goes back to normal first.
                if (checkLayer(LayerMask.GetMask("Building"), 2f, 1f) || Mathf.Abs(transform.position.x - targetPos.x) <= 1f)
                {
                    moveSpeed = defaultMoveSpeed;
                    setAnim("BlastStraightPunch");
                }
                break;
            case Action.BlastStraightPunch:
                // The punch drives forward at 3 units per second for the first 80% of the clip and
                // then lets the body slide.
                if (clipTime < 0.8f)
                {
                    rb.velocity = new Vector2(facing * 3f, rb.velocity.y);
                }
                break;
            case Action.AirAttack_0:
                if (inAir)
                {
                    // A fixed dive, 14 forward and 20 down, until checkLand sees the ground.
                    rb.velocity = new Vector2(facing * 14f, -20f);
                }
                checkLand();
                break;
            default:
                break;
        }
    }
    #endregion

    #region 动画、攻击判定
    protected override void switchState(string stateName)
    {
        base.switchState(stateName);
        // Cleared before the switch so only the cases below can turn it on again.
        canCombo = false;
        switch (stateName)
        {
            case "Attack_0":
                if (UnityEngine.Random.value < 1f)
                {
                    canCombo = true;
                }
                ThisAction = Action.Attack_0;
                break;
            case "Attack_1":
                if (UnityEngine.Random.value < 1f)
                {
                    canCombo = true;
                }
                ThisAction = Action.Attack_1;
                break;
            case "Attack_2":
                if (UnityEngine.Random.value < 1f)
                {
                    canCombo = true;
                }
                ThisAction = Action.Attack_2;
                break;
            case "Attack_3":
                // The last light hit rolls under 0.5, so the heavy blow follows it about half the
                // time.
                if (UnityEngine.Random.value < 0.5f)
                {
                    canCombo = true;
                }
                ThisAction = Action.Attack_3;
                break;
            case "Attack_heavy":
                // The heavy blow hops the enemy forward 6 and up 5 as it starts.
                rb.velocity = new Vector2(6f * facing, 5f);
                ThisAction = Action.Attack_heavy;
                break;
            case "AirAttack_0":
                startShadowMode(0.4f, 0.05f, "#FFB000", true, false);
                ThisAction = Action.AirAttack_0;
                break;
            case "StandForward":
                ThisAction = Action.StandForward;
                break;
            case "StandToUp":
                ThisAction = Action.StandToUp;
                break;
            case "Defence":
                // Raises def while blocking.
                def = 10;
                ThisAction = Action.Defence;
                break;
            case "SetPose":
                crossTarget = 1;
                startShadowMode(1.4f, 0.05f, "#FFFF00", true, false);
                // The charge runs at twice the normal speed; FixedUpdate's SetPose case restores
                // it before the punch.
                moveSpeed = defaultMoveSpeed * 2f;
                ThisAction = Action.SetPose;
                break;
            case "BlastStraightPunch":
                startShadowMode(3f, 0.05f, "#FFFF00", true, false);
                startFlashBody(3f, Color.yellow, 0.1f);
                ThisAction = Action.BlastStraightPunch;
                break;
            case "Idle":
                reSetVaule();
                lookAtTarget(targetT);
                ThisAction = Action.Idle;
                break;
            case "Move":
                lookAtTarget(targetT);
                crossTarget = 1;
                // Length of this walk, rolled between moveRTime.x and moveRTime.y and timed from
                // nowMoveTime in Update.
                moveTime = UnityEngine.Random.Range(moveRTime.x, moveRTime.y);
                nowMoveTime = Time.time;
                ThisAction = Action.Move;
                break;
            case "JumpUp":
                // Jumps straight up with autoJumpHigh; any sideways move is left to other code.
                rb.velocity = new Vector2(0f, autoJumpHigh);
                if (UnityEngine.Random.value <= airAtkper)
                {
                    isAirAtk = true;
                }
                else
                {
                    isAirAtk = false;
                }
                ThisAction = Action.JumpUp;
                break;
            case "JumpFall":
                ThisAction = Action.JumpFall;
                break;
            case "Landed":
                ThisAction = Action.Landed;
                break;
            case "Hurt0":
                setOrder(targetT, -1);
                ThisAction = Action.Hurt0;
                break;
            case "Hurt1":
                setOrder(targetT, -1);
                ThisAction = Action.Hurt1;
                break;
            case "Stiff":
                ThisAction = Action.Stiff;
                break;
            case "HurtAir":
                setOrder(targetT, -1);
                ThisAction = Action.HurtAir;
                break;
            case "FallFly":
                setOrder(targetT, -1);
                ThisAction = Action.FallFly;
                break;
            case "FallFly2":
                setOrder(targetT, -1);
                ThisAction = Action.FallFly2;
                break;
            case "FallDown":
                // Starts the lie timer that Update checks against lieTime.
                nowLieTime = Time.time;
                ThisAction = Action.FallDown;
                break;
            case "Dead":
                nowLieTime = Time.time;
                ThisAction = Action.Dead;
                break;
            case "FallDown_noParam":
                ThisAction = Action.FallDown;
                break;
            case "GetUp":
                ThisAction = Action.GetUp;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 切换技能判定的时候设置该技能参数
    /// </summary>
    /// <param name="_thisAction">当前动作</param>
    public override void hitBoxOnEnable(Action _thisAction)
    {
        // Clears the last skill first, so an action not listed below leaves no skill set.
        reSetSkillInfo();
        switch (_thisAction)
        {
            case Action.Attack_0:
                mySK = mySkList.Attack_0;
                break;
            case Action.Attack_1:
                mySK = mySkList.Attack_1;
                break;
            case Action.Attack_2:
                mySK = mySkList.Attack_2;
                break;
            case Action.Attack_3:
                mySK = mySkList.Attack_3;
                break;
            case Action.Attack_heavy:
                mySK = mySkList.Attack_heavy;
                break;
            case Action.AirAttack_0:
                mySK = mySkList.AirAttack_0;
                break;
            case Action.BlastStraightPunch:
                // The dash punch hits with its own small damage for most of the clip, and from 65%
                // on with Attack_3's values as the finishing blow.
                if (clipTime >= 0.65f)
                {
                    mySK = mySkList.Attack_3;
                }
                else
                {
                    mySK = mySkList.BlastStraightPunch;
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 加载技能
    /// </summary>
    public override void loadSkill()
    {
        mySkList = new Skill_Cyborg();
        // Sets each skill's damage by difficulty (negative numbers are damage); Normal and Hard
        // share one set, and any other mode keeps Skill_Cyborg's own values.
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                mySkList.Attack_0.atkDamage = -10;
                mySkList.Attack_1.atkDamage = -10;
                mySkList.Attack_2.atkDamage = -10;
                mySkList.Attack_3.atkDamage = -10;
                mySkList.Attack_heavy.atkDamage = -15;
                mySkList.AirAttack_0.atkDamage = -10;
                mySkList.Bullet.atkDamage = -5;
                mySkList.BlastStraightPunch.atkDamage = -3;
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                mySkList.Attack_0.atkDamage = -12;
                mySkList.Attack_1.atkDamage = -12;
                mySkList.Attack_2.atkDamage = -12;
                mySkList.Attack_3.atkDamage = -14;
                mySkList.Attack_heavy.atkDamage = -16;
                mySkList.AirAttack_0.atkDamage = -12;
                mySkList.Bullet.atkDamage = -8;
                mySkList.BlastStraightPunch.atkDamage = -5;
                break;
            case gameMode.Expert:
                mySkList.Attack_0.atkDamage = -15;
                mySkList.Attack_1.atkDamage = -15;
                mySkList.Attack_2.atkDamage = -15;
                mySkList.Attack_3.atkDamage = -16;
                mySkList.Attack_heavy.atkDamage = -20;
                mySkList.AirAttack_0.atkDamage = -15;
                mySkList.Bullet.atkDamage = -10;
                mySkList.BlastStraightPunch.atkDamage = -6;
                break;
        }
        // analyzeSkill runs after the damage is set, so it gets the difficulty's values along with
        // the public SkillInfo fields of the list.
        FieldInfo[] fieldsArr = typeof(Skill_Cyborg).GetFields();

        analyzeSkill(mySkList, fieldsArr);
    }
    #endregion

    protected override void onDead()
    {
        // Guards against repeated calls, since Update calls onDead every frame while hp is 0 in
        // several states.
        if (isDead)
            return;
        isDead = true;
        base.onDead();
        onDeadEnemy(true);
    }

    protected override void deadTask()
    {
        base.deadTask();
    }

    #region 私有方法

    /// <summary>
    /// Returns a skill name to play, or an empty string. t is the chance to attack at all;
    /// airSkillRange limits the choice to those skill indexes.
    /// </summary>
    private string goSkill(float t, int[] airSkillRange = null)
    {
        //判定是否触碰到建筑，触碰开始跳跃
        //判定是否和玩家高度相差过高(高度超过3且距离小于5)
        Collider2D layerPlat = moveTouchTarget(LayerMask.GetMask("Building"), 0.9f);
        float high = targetT.transform.position.y - transform.position.y;
        float xdis = Mathf.Abs(targetT.transform.position.x - transform.position.x);
        // Jumps when a building is touched ahead, or when the target is more than 3 higher and
        // less than 5 away (for example 4 up and 2 across), each on a jumpPrecent roll.
        if ((layerPlat && UnityEngine.Random.value < jumpPrecent) || (high > 3f && xdis < 5f && UnityEngine.Random.value < jumpPrecent))
        {

            // Any running coroutine is stopped before JumpMove starts, so only one of them runs at
            // a time.
            StopAllCoroutines();
            StartCoroutine("JumpMove");
            setAnim("JumpUp");
            return "";
        }

        //检测是否触碰到油桶
        if (layerPlat && layerPlat.tag == "OilDrum" && UnityEngine.Random.value < beatPrecent)
        {
            // Before an oil drum it attacks with one of the first four skills; the integer Range
            // excludes 4, so the index is 0 to 3.
            return skillName[UnityEngine.Random.Range(0, 4)];
        }

        //攻击判定
        if (UnityEngine.Random.value > t)
        {
            // Fails the attack roll: for example with t 0.3 a roll of 0.5 gives no skill.
            return "";
        }

        if (inAir && airSkillRange == null)
        {
            return "";
        }

        // A downed, rising or reviving target is left alone.
        if (targetTSC.MyAction == Action.FallDown || targetTSC.MyAction == Action.GetUp || targetTSC.MyAction == Action.Revive)
        {
            return "";
        }
        List<string> list = new List<string>();
        if (airSkillRange != null)
        {
            for (int i = 0; i < airSkillRange.Length; i++)
            {
                int index = airSkillRange[i];
                // Each skill's reach is a box half its length ahead of the body centre, shifted by
                // its start offsets; for example a reach of 3 facing right from x 10 is centred at
                // 11.5 and is 3 wide.
                float targetX = col.bounds.center.x + skillDis[index] * 0.5f * facing;
                float targetY = col.bounds.center.y;
                float colScaleY = col.bounds.size.y;

                Vector2 boxPos = new Vector2(targetX + skillDisStart[index] * facing, targetY + skillDisYStart[index]);
                Vector2 boxSiz = new Vector2(skillDis[index], colScaleY * skillDisYScale[index]);

                Collider2D[] targetInRange = Physics2D.OverlapBoxAll(boxPos, boxSiz, 0f, targetMask);
                if ((targetInRange.Length != 0) && (UnityEngine.Random.value <= skillChance[index]))
                {
                    list.Add(skillName[index]);
                }
            }
        }
        else
        {
            for (int i = 0; i < skillName.Length; i++)
            {
                float targetX = col.bounds.center.x + skillDis[i] * 0.5f * facing;
                float targetY = col.bounds.center.y;
                float colScaleY = col.bounds.size.y;

                Vector2 boxPos = new Vector2(targetX + skillDisStart[i] * facing, targetY + skillDisYStart[i]);
                Vector2 boxSiz = new Vector2(skillDis[i], colScaleY * skillDisYScale[i]);

                Collider2D[] targetInRange = Physics2D.OverlapBoxAll(boxPos, boxSiz, 0f, targetMask);


                // A skill becomes a candidate when the target is inside its box and its own
                // skillChance roll passes.
                if ((targetInRange.Length != 0) && (UnityEngine.Random.value <= skillChance[i]) && targetTSC.MyAction != Action.FallDown)
                {
                    string thisSkill = skillName[i];
                    if (thisSkill == "SetPose")
                    {
                        // The charge is allowed only when checkBarrier finds no building between
                        // the enemy and the target.
                        if (checkBarrier(new Vector2(targetX, targetY + skillDisYStart[i]), boxSiz, targetInRange, buildingMask) <= 0)
                        {
                            list.Add(skillName[i]);
                        }
                    }
                    else
                    {
                        list.Add(skillName[i]);
                    }
                }
            }
        }
        // Picks one candidate at random with equal odds.
        if (list.Count > 0)
            return (list[UnityEngine.Random.Range(0, list.Count)]);
        else
            return "";


    }

    private void Shoot(string dirStr = "forward")
    {
        // Takes a "Bullet2" from the pool; it must carry a Bullet component.
        Bullet bullet = PoolManager.Instance.ShowEffect("Bullet2").GetComponent<Bullet>();

        bullet.transform.position = shootPos.position;
        bullet.transform.localScale = new Vector2(facing, bullet.transform.localScale.y);
        Vector2 goDir;
        // "up" aims at (facing, 0.5), which normalizes to about (0.894, 0.447) when facing right;
        // any other value fires straight ahead.
        if (dirStr == "up")
        {
            goDir = new Vector2(facing, 0.5f);
        }

        else
        {
            goDir = new Vector2(facing, 0);

        }
        bullet.goDir = goDir.normalized;


        // Gives the bullet the Bullet skill, with the difficulty's damage, to deal on a hit.
        bullet.thisSK = mySkList.Bullet;
        // Turns the sprite from its flipped horizontal to the shot direction.
        bullet.transform.rotation = Quaternion.FromToRotation(new Vector2(facing, 0), goDir);
    }


    /// <summary>
    /// 判定指定图层触碰
    /// </summary>
    /// <param name="LM">指定的图层Mask</param>
    /// <param name="xDis">判定英长度</param>
    /// <returns></returns>
    private Collider2D checkLayer(LayerMask LM, float xDis = 3f, float yScale = 1.5f)
    {
        // Both offsets are zero, so the box starts at the body centre and reaches xDis ahead.
        float xOff = 0f;
        float yOff = 0f;
        float targetX = col.bounds.center.x + xDis * 0.5f * facing;
        float targetY = col.bounds.center.y;
        float colScaleY = col.bounds.size.y;

        Vector2 boxPos = new Vector2(targetX + xOff * facing, targetY + yOff);
        // The box height is the body height times yScale; for example a height of 2 at 1.5 gives
        // 3.
        Vector2 boxSiz = new Vector2(xDis, colScaleY * yScale);
        // Returns the first collider found or null; callers test it as a bool.
        Collider2D colInRange = Physics2D.OverlapBox(boxPos, boxSiz, 0f, LM); ;
        return colInRange;
    }

    /// <summary>
    /// Chance in Idle to block an incoming attack.
    /// </summary>
    [Header("防御概率")]
    public float defPer = 0.3f;

    /// <summary>
    /// At 1 every jump ends in the dive attack.
    /// </summary>
    [Header("空中攻击概率")]
    public float airAtkper = 1f;
    #endregion
}


/// <summary>
/// 记录胖肥敌人的技能
/// </summary>
class Skill_FatBob
{
    /// <summary>
    /// Heavy punch: knocks the target into FallFly with a large push and breaks objects it strikes.
    /// </summary>
    public SkillInfo Attack_0 = new SkillInfo
    {
        skillName = "重拳",
        atkDamage = -16,
        addRepulse = new Vector2(6f, 5f),
        shakeTime = 5f,
        freezeTime = 0.1f,
        decreaseDef = 5,
        reactAnimName = "FallFly",
        effectList = new string[] { "HitEff_1" },
        isStrikeStuff = true,
        atkRangeX = 3f,
        atkChance = 1f
    };

    /// <summary>
    /// Carries only range and chance values, with no damage: a reach check that leads into
    /// GetUpRoll.
    /// </summary>
    public SkillInfo SetPose = new SkillInfo
    {
        skillName = "人肉球起手",
        atkRangeX = 8,
        atkRangeYScale = 1.5f,
        atkRangeYStart = 0,
        atkChance = 0.6f
    };

    /// <summary>
    /// The roll's damage and knockback; with atkChance 0 and no range values it holds only hit
    /// data.
    /// </summary>
    public SkillInfo GetUpRoll = new SkillInfo
    {
        skillName = "人肉球",
        atkDamage = -25,
        isStrikeStuff = true,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(8f, 5f),
        freezeTime = -1f,
        effectList = new string[] { "HitEff_1", "HitEff_3" },
        shakeTime = 5f,
        atkChance = 0,
    };

    /// <summary>
    /// Range-only entries for the two shooting stances; the damage is carried by Bullet.
    /// </summary>
    public SkillInfo StandForward = new SkillInfo
    {
        skillName = "向前射击",
        atkRangeX = 8,
        atkRangeYScale = 1.4f,
        atkChance = 0.5f,
    };
    public SkillInfo StandToUp = new SkillInfo
    {
        skillName = "向上射击",
        atkRangeX = 6,
        atkRangeYStart = 4,
        atkRangeYScale = 2f,
        atkChance = 0.8f,
    };

    /// <summary>
    /// Hit data for the machine-gun bullets, marked with weaponType "Bullet", with a light push and
    /// no range of its own.
    /// </summary>
    public SkillInfo Bullet = new SkillInfo
    {
        skillName = "机枪子弹",
        atkDamage = -4,
        weaponType = "Bullet",
        addRepulse = new Vector2(3f, 0f),
        effectList = new string[] { "GunHurt" },
        soundList = new string[] { "s_bulletHurt0" },

        atkChance = 0f,
    };
}
