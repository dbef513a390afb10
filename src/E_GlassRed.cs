/*
 * An enemy fighter is driven by a state machine keyed on ThisAction. Update makes the decisions:
 * it picks a skill through goSkill, rolls for new move targets, chains attack clips and returns to
 * Idle when clips or timers end. FixedUpdate applies the physics for the current state: walking
 * velocity toward targetPos, switching to a falling state, and landing checks. switchState runs
 * once on every state change to set ThisAction and stamp timers, and hitBoxOnEnable then selects
 * the SkillInfo that matches the attack that opened the hit box. Skill data is built in Awake and
 * scaled by the selected game mode.
 */
using System.Collections.Generic;
using UnityEngine;
using LittleHSkillSystem;
using System.Reflection;

public class E_GlassRed : CharacterBase
{
    /// <summary>
    /// Per-instance skill table, built in loadSkill and read by hitBoxOnEnable whenever an attack's
    /// hit box opens.
    /// </summary>
    Skill_GlassRed mySkList;
    void OnEnable()
    {
        // The enemy stays in GameManager.EnemyBox only while it is enabled, so disabled enemies
        // drop out of that shared list.
        GameManager.EnemyBox.Add(this);
    }
    void OnDisable()
    {
        GameManager.EnemyBox.Remove(this);
    }
    protected override void Awake()
    {
        base.Awake();
        ThisCamp = Camp.Enemy;
        moveSpeed = defaultMoveSpeed;
        ThisAction = Action.Idle;
        // hp must be filled here, because Start passes it to the health bar.
        hp = maxHp;
        hurtAnimList = new string[] { "Hurt0" };
        hurtSoundList = new string[] { "e2_hurt0", "e2_hurt1" };
        dieSoundList = new string[] { "e2_die0" };
        atkSoundList = new string[] { "e2_atk0", "e2_atk1" };
        // loadSkill reads GameManager.Instance.selectGameMode, so the GameManager instance has to
        // exist before this enemy wakes.
        loadSkill();
        loadProp();
    }

    protected override void Start()
    {
        base.Start();
        //物体
        targetMask = playerMask;
        //血条
        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
        myHpBar.initBar(hp, maxHp);
        //射线忽略自身碰撞
        Physics2D.queriesStartInColliders = false;
        //受击框
        hurtBox = transform.Find("HurtBox"); ;
        //攻击框
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        //身体脚链检测器
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        //材质
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;
        //材质参数初始化
        render.sharedMaterial.SetFloat("_Value", shader_Value);

        //朝向目标
        lookAtTarget(targetT);

        afterStart();
    }
    protected override void Update()
    {
        base.Update();

        //设置血条层级
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.canvas != null)
        {
            // Keeps the health bar one sorting step behind the sprite as the sprite's order
            // changes.
            myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
        }

        switch (ThisAction)
        {
            //表现层
            case Action.Idle:
                //没ai
                if (noAI)
                    return;
                //死亡
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead", true);
                    return;
                }
                //空中检测
                checkInAir();
                dynamicOrder(targetT);
                //发动技能检测
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                    return;
                }
                //改为一段时间后再动
                if (clipTime > 2)
                {
                    //移动
                    if (Random.value <= moveChance)
                    {
                        float x = createMoveX(targetT, roundX.x, roundX.y, false);
                        targetPos = new Vector2(x, transform.position.y);
                        //目的地
                        if (Mathf.Abs(transform.position.x - x) < 0.5f)
                            return;
                        // Both flags are true when the destination lies behind the current facing.
                        // For example, facing 1 at x=2 with x=0 chosen counts as behind. Walking
                        // away is allowed even while the target is touching in front, but a
                        // forward move that is blocked keeps the enemy idle.
                        bool cross1 = (facing == -1 && transform.position.x < x) || (facing == 1 && transform.position.x > x);
                        bool cross2 = (facing == 1 && transform.position.x > x) || (facing == -1 && transform.position.x < x);
                        if (moveTouchTarget(targetMask, 0.9f) && cross1 || moveTouchTarget(targetMask, 0.9f) && cross2)
                        {
                            setAnim("Move");
                            return;
                        }
                        if (moveTouchTarget(targetMask, 0.9f))
                            return;
                        setAnim("Move");
                    }
                }
                break;
            case Action.Move:
                //没ai
                if (noAI)
                    return;
                //空中检测
                checkInAir();
                dynamicOrder(targetT);
                //发动技能检测
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                    // This uses break rather than return, unlike Idle; nothing follows the switch,
                    // so either one ends the frame.
                    break;
                }
                //没ai
                if (noAI)
                    return;
                //移动时间到了
                if ((Time.time - nowMoveTime) >= moveTime)
                {
                    //远离目标
                    if (Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3)
                    {
                        float x = createMoveX(targetT, roundX.x, roundX.y, false);
                        targetPos = new Vector2(x, transform.position.y);

                        //防止看到目标背朝自己
                        lookAtTarget(targetT);
                        nowMoveTime = Time.time;
                        return;
                    }

                    setAnim("Idle", true);
                }
                break;
            // The combo chains Attack_0 into Attack_1 into Attack_k0 into Idle. Each step waits
            // until clipTime reaches 1 and _Act is set.
            case Action.Attack_0:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Attack_1", 0.1f);
                }
                break;
            case Action.Attack_1:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Attack_k0", 0.12f);
                }
                break;
            case Action.Attack_k0:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle", true);
                }
                break;
            case Action.Attack_heavy:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.Hurt0:
            case Action.Hurt1:
                // Hurt states wait until _Act is set, then turn toward the target and let
                // checkHurt decide what happens next.
                if (!_Act)
                    return;
                //朝向目标
                lookAtTarget(targetT);
                checkHurt();
                break;

            case Action.Stiff:
                // myStiffTime is counted down in place and clamped to 0 when the stiff state ends.
                if ((myStiffTime -= Time.deltaTime) <= 0)
                {
                    myStiffTime = 0;
                    setAnim("Idle");
                }
                break;
            case Action.FallFly:
                if (!inAir && clipTime > 2 && _Act)
                {
                    setAnim("Idle");
                }
                //死亡
                if (hp <= 0)
                {
                    onDead();
                    return;
                }
                break;
            case Action.FallFly2:
                //死亡
                if (hp <= 0)
                {
                    onDead();
                    return;
                }
                break;
            case Action.HurtAir:
                //死亡
                if (hp <= 0)
                {
                    onDead();
                    return;
                }
                break;

            case Action.FallDown:
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead", true);
                    return;
                }
                // The lie timer starts in switchState("FallDown"). FallDown_noParam does not reset
                // nowLieTime, so after it the wait is measured from the last timestamp that was
                // set.
                if (Time.time - nowLieTime >= lieTime && !isDead)
                {
                    setAnim("GetUp", true);
                }
                break;
            case Action.Dead:
                // After lieTime has passed, deadTask is called on every Update for as long as the
                // state stays Dead.
                if (Time.time - nowLieTime >= lieTime)
                {
                    //执行死亡逻辑，扔道具，统计席位
                    deadTask();

                }
                break;
            case Action.GetUp:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle", true);
                    return;
                }
                break;

            case Action.Landed:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle", true);
                    return;
                }
                break;
            case Action.GetUpRoll:
                break;
        }
    }
    //固定帧调用
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        switch (ThisAction)
        {
            //物理层
            case Action.Move:
                //没ai
                if (noAI)
                    return;

                // On a slope, a horizontal speed under 1 counts as stuck, and the speed is
                // multiplied by 5 to push up the slope. Otherwise the default speed is used.
                if (isSlope && Mathf.Abs(rb.velocity.x) < 1f)
                {
                    moveSpeed = defaultMoveSpeed * 5;
                }
                else
                    moveSpeed = defaultMoveSpeed;

                // The horizontal velocity always points toward targetPos.x, and the vertical
                // velocity is kept so gravity still applies.
                if (transform.position.x > targetPos.x)
                {
                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                }
                else
                {
                    rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                }
                //到目的地了
                if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f)
                {
                    setAnim("Idle");
                }
                // These flags are true when the destination lies ahead of the facing. If the
                // target blocks the way in that direction, the walk stops instead of pushing into
                // it.
                bool aheadL = facing == -1 && transform.position.x > targetPos.x;
                bool aheadR = facing == 1 && transform.position.x < targetPos.x;
                //撞墙走回头路了
                if (moveTouchTarget(targetMask, 0.9f) && aheadL || moveTouchTarget(targetMask, 0.9f) && aheadR)
                {
                    setAnim("Idle");
                }
                break;
            case Action.JumpUp:
                // Once the jump starts descending, the enemy switches to the Attack_k0 clip in
                // mid-air.
                if (rb.velocity.y < 0)
                {
                    setAnim("Attack_k0");
                }
                checkLand();
                break;

            case Action.JumpFall:
                checkLand();
                break;

            case Action.FallFly:
                // Reaching the top of a knock-up, where the upward velocity turns negative, hands
                // over to FallFly2, which then waits for landing.
                if (rb.velocity.y < 0)
                {
                    setAnim("FallFly2");
                }
                break;

            case Action.FallFly2:
                checkLand();
                break;

            case Action.HurtAir:
                checkLand();
                break;
        }

    }



    //切换状态会执行一次
    protected override void switchState(string stateName)
    {
        base.switchState(stateName);

        switch (stateName)
        {
            case "Idle":
                // Entering Idle resets values through reSetVaule and turns the enemy toward the
                // target.
                reSetVaule();
                //朝向目标
                lookAtTarget(targetT);
                ThisAction = Action.Idle;
                break;
            case "Move":
                //朝向目标
                lookAtTarget(targetT);
                crossTarget = 1;
                //重置时间
                //随机时间，避免整齐划一
                moveTime = Random.Range(moveRTime.x, moveRTime.y);
                nowMoveTime = Time.time;
                ThisAction = Action.Move;
                break;

            case "Attack_0":
                ThisAction = Action.Attack_0;
                break;
            case "Attack_1":
                ThisAction = Action.Attack_1;
                break;

            case "Attack_k0":
                ThisAction = Action.Attack_k0;
                break;

            case "Attack_heavy":
                ThisAction = Action.Attack_heavy;
                break;

            case "JumpUp":
                // The jump replaces the current velocity, so any horizontal speed is dropped and
                // the upward speed is autoJumpHigh.
                rb.velocity = new Vector2(0f, autoJumpHigh);
                ThisAction = Action.JumpUp;
                break;

            case "JumpFall":
                ThisAction = Action.JumpFall;
                break;
            case "Landed":
                ThisAction = Action.Landed;
                break;

            case "Hurt0":
                //设置遮挡
                setOrder(targetT, -1);
                ThisAction = Action.Hurt0;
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
                //设置遮挡
                setOrder(targetT, -1);
                ThisAction = Action.FallFly2;
                break;

            case "FallDown":
                // Entering FallDown or Dead stamps nowLieTime, which Update compares against
                // lieTime.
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
        }

    }
    public override void hitBoxOnEnable(Action _thisAction)
    {
        // Skill info is reset first, so an action that isn't listed below keeps the reset values
        // in mySK.
        reSetSkillInfo();
        switch (_thisAction)
        {
            case Action.Attack_0:
                mySK = mySkList.Attack_0;
                break;

            case Action.Attack_1:
                mySK = mySkList.Attack_1;
                break;

            case Action.Attack_k0:
                mySK = mySkList.Attack_k0;
                break;

            case Action.Attack_heavy:
                mySK = mySkList.Attack_heavy;
                break;
        }

    }
    public override void loadSkill()
    {
        //硬编码技能数据
        mySkList = new Skill_GlassRed();

        // Damage values are negative. Normal and Hard share the same numbers, and any mode not
        // listed keeps the defaults set by Skill_GlassRed.
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                mySkList.Attack_0.atkDamage = -6;
                mySkList.Attack_1.atkDamage = -6;
                mySkList.Attack_k0.atkDamage = -10;
                mySkList.Attack_heavy.atkDamage = -12;
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                mySkList.Attack_0.atkDamage = -8;
                mySkList.Attack_1.atkDamage = -8;
                mySkList.Attack_k0.atkDamage = -12;
                mySkList.Attack_heavy.atkDamage = -15;
                break;
            case gameMode.Expert:
                mySkList.Attack_0.atkDamage = -9;
                mySkList.Attack_1.atkDamage = -9;
                mySkList.Attack_k0.atkDamage = -14;
                mySkList.Attack_heavy.atkDamage = -18;
                break;
        }

        // GetFields returns the public fields of Skill_GlassRed through reflection, and
        // analyzeSkill reads each one from mySkList after the difficulty values have been written.
        FieldInfo[] fies = typeof(Skill_GlassRed).GetFields();
        analyzeSkill(mySkList, fies);

    }
    protected override void onDead()
    {
        // onDead is reached every frame from several states while hp is 0 or below; the isDead
        // flag makes only the first call run the base death logic.
        if (isDead)
            return;
        isDead = true;

        base.onDead();

        base.onDeadEnemy(true);
    }
    protected override void deadTask()
    {
        base.deadTask();
    }
    /// <summary>
    /// 发动技能
    /// </summary>
    /// <returns></returns>
    string goSkill(float t)
    {
        //建筑物阻挡,有尝试跳跃
        Collider2D pengZhuang = moveTouchTarget(LayerMask.GetMask(new string[] { "Building" }), 0.9f);
        // A building in front is tested first. If the jump roll passes, all coroutines are
        // stopped, JumpMove is started and the jump animation plays. An empty string is returned
        // so the caller does not also play an attack.
        if (pengZhuang && Random.value < jumpPrecent)
        {
            StopAllCoroutines();
            StartCoroutine("JumpMove");
            //起跳
            setAnim("JumpUp");
            return "";
        }
        //撞击油桶
        if (pengZhuang && pengZhuang.tag == "OilDrum" && Random.value < beatPrecent)
        {
            return skillName[Random.Range(2, 4)];
        }

        // A general attack first has to pass the chance t. It is also refused while this enemy is
        // in the air or the target is down, getting up or reviving.
        if (Random.value > t)
            return "";
        //空中不能使用技能
        if (inAir)
            return "";
        //倒地不准攻击
        if (targetTSC.MyAction == Action.FallDown ||
            targetTSC.MyAction == Action.GetUp ||
            targetTSC.MyAction == Action.Revive)
            return "";

        List<string> canSkill = new List<string>();
        //攻击范围做判断
        for (int i = 0; i < skillName.Length; i++)
        {
            //技能攻击范围，不一定从中心为起始点，可以自定义调整
            float atkX = col.bounds.center.x + skillDis[i] * 0.5f * facing;

            float atkY = col.bounds.center.y;
            float colY = col.bounds.size.y;
            Vector2 startPos = new Vector2(atkX + skillDisStart[i] * facing, atkY + skillDisYStart[i]);
            Vector2 size = new Vector2(skillDis[i], colY * skillDisYScale[i]);

            if (Physics2D.OverlapBoxAll(startPos, size, 0f, targetMask).Length != 0)
            {
                // A skill whose box overlaps the target still has to pass its own skillChance
                // before it joins the list, and one entry is then drawn uniformly.
                if (Random.value <= skillChance[i])
                    canSkill.Add(skillName[i]);
            }
        }
        if (canSkill.Count > 0)
        {
            return canSkill[Random.Range(0, canSkill.Count)];
        }
        return "";
    }
}

/// <summary>
/// Holds two preset SkillInfo entries. Attack_1 reaches further than Attack_0, with an atkRangeX of
/// 8 starting 3 units out and a vertical scale of 3, and both send the victim into FallFly.
/// </summary>
class Skill_Lion
{
    public SkillInfo Attack_0 = new SkillInfo()
    {
        skillName = "爪击",
        atkDamage = -15,
        decreaseDef = 2,
        freezeTime = 0.1f,
        isStrikeStuff = true,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(5, 5),
        shakeTime = 3f,
        effectList = new string[] { "HitEff_1", "HitEff_3" },
        atkRangeX = 4f,
        atkChance = 1f,
    };
    public SkillInfo Attack_1 = new SkillInfo()
    {
        skillName = "飞扑",
        atkDamage = -10,
        shakeTime = 3f,
        decreaseDef = 5,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(8, 5),
        effectList = new string[] { "HitEff_1", "HitEff_3" },
        freezeTime = 0.1f,
        atkRangeX = 8f,
        atkRangeXStart = 3f,
        atkRangeYScale = 3f,
        atkChance = 1f,
    };
}
