/*
 * Runs one enemy fighter as a state machine keyed on ThisAction. Update decides when to leave each
 * state, using clipTime, the _Act flag, timers and health. FixedUpdate applies velocity for
 * walking, jumping, falling and the dash. switchState maps a state name to ThisAction and sets
 * per-state flags. loadSkill builds the skill table for the current game mode, goSkill picks a
 * skill by probing boxes in front of the body, and hitBoxOnEnable loads the matching skill data
 * into mySK when an attack's hit box turns on.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class E_StrongMan3 : CharacterBase
{
    /// <summary>
    /// Seconds the Attack_3 dash lasts; Update adds Time.deltaTime to dashTimer until it reaches
    /// this value.
    /// </summary>
    [Header("野蛮冲撞时间")]
    public float dTime = 1f;//野蛮冲撞时间

    /// <summary>
    /// Built by loadSkill; hitBoxOnEnable copies one of its entries into mySK.
    /// </summary>
    private Skill_StrongMan3 mySkList;

    /// <summary>
    /// Reset to zero only when a dash ends in Update, so a dash cut short by another state leaves
    /// its partial time for the next dash.
    /// </summary>
    private float dashTimer;

    /// <summary>
    /// Kept in GameManager.EnemyBox only while enabled, paired with the removal in OnDisable.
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
    /// Puts runtime state back to its starting values: enemy camp, default speed, Idle action and
    /// full health. It then builds the skill table for the selected game mode.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ThisCamp = Camp.Enemy;
        moveSpeed = defaultMoveSpeed;
        ThisAction = Action.Idle;
        hp = maxHp;
        hurtAnimList = new string[] { "Hurt0" };
        hurtSoundList = new string[] { "strongMan_hurt0", "strongMan_hurt1" };
        dieSoundList = new string[] { "strongMan_die0" };
        atkSoundList = new string[] { "strongMan_atk0", "strongMan_atk1", "strongMan_atk2" };
        loadSkill();
        loadProp();
    }

    protected override void Start()
    {
        base.Start();
        targetMask = playerMask;
        // The prefab must have children named HpBar, HurtBox, HitBox and Body for these lookups.
        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
        myHpBar.initBar(hp, maxHp);
        // This is a global Physics2D setting, so every raycast and overlap in the scene stops
        // reporting colliders that a query starts inside, not just this enemy's own collider.
        Physics2D.queriesStartInColliders = false;
        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        // Each enemy gets its own material, so setting _Value through sharedMaterial below changes
        // only this renderer.
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));//添加着色器
        render.material = myMat;//应用着色器
        render.sharedMaterial.SetFloat("_Value", shader_Value);
        lookAtTarget(targetT);
        afterStart();
    }

    protected override void Update()
    {
        base.Update();
        // Each frame, keeps the health bar canvas one sorting step under the body sprite,
        // following any change to the sprite's order.
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.canvas != null)
        {
            myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
        }
        // Most timed exits below compare clipTime with a threshold and also require _Act before
        // switching state.
        switch (ThisAction)
        {
            case Action.Idle:
                if (!noAI)
                {
                    // Zero health while idle goes straight to death. The Dead animation then moves
                    // the enemy out of Idle.
                    if (hp <= 0)
                    {
                        onDead();
                        setAnim("Dead", true);
                        break;
                    }
                    checkInAir();
                    dynamicOrder(targetT);
                    // goSkill returns a skill name or an empty string. Only an empty result lets
                    // the wander logic below run.
                    releaseSkill = goSkill(attackChance);
                    if (releaseSkill != "")
                    {
                        setOrder(targetT);
                        setAnim(releaseSkill, true);
                    }
                    else if ((clipTime > 2f) && (Random.value <= moveChance))
                    {
                        float posX = createMoveX(targetT, roundX.x, roundX.y);
                        targetPos = new Vector2(posX, transform.position.y);
                        if (Mathf.Abs(transform.position.x - posX) < 0.5f)//如果已在该位置，执行跳过
                            break;
                        // behind is true when the target point lies behind the current facing,
                        // so the boss may turn away from a player it is touching.
                        bool behind = (facing == -1 && (transform.position.x < posX));
                        behind = behind || (facing == 1 && (transform.position.x > posX));
                        // While touching the target, the enemy moves only toward a point behind
                        // it. Without contact it always starts moving.
                        if (moveTouchTarget(targetMask, 0.9f) && behind)
                        {
                            setAnim("Move");
                        }
                        else if (!moveTouchTarget(targetMask, 0.9f))
                        {
                            setAnim("Move");
                        }
                    }
                }
                break;

            case Action.Move:
                if (!noAI)
                {
                    checkInAir();
                    dynamicOrder(targetT);
                    releaseSkill = goSkill(attackChance);
                    if (releaseSkill != "")
                    {
                        setOrder(targetT);
                        setAnim(releaseSkill, true);
                    }
                    else if ((Time.time - nowMoveTime) >= moveTime)
                    {
                        if (Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3f)
                        {
                            float posX = createMoveX(targetT, roundX.x, roundX.y);
                            targetPos = new Vector2(posX, transform.position.y);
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

            case Action.Landed:
                if ((clipTime >= 1) && _Act)
                {
                    setAnim("Idle", true);
                }
                break;

            case Action.Attack_0:
                {
                    // Random.value never exceeds 1, so the chain into Attack_1 depends only on the
                    // clip reaching 0.8 with AI on. With noAI set, the clip runs to 1 and returns
                    // to Idle.
                    if ((clipTime >= 0.8f) && _Act && (Random.value <= 1f) && !noAI)
                    {
                        setAnim("Attack_1", 0.2f);
                    }
                    else if ((clipTime >= 1) && _Act)
                    {
                        setAnim("Idle", true);
                    }
                }
                break;

            case Action.Attack_1:
                if ((clipTime >= 1) && _Act)
                {
                    setAnim("Idle", true);
                }
                break;

            case Action.Attack_2:
                {
                    // Same chain as Attack_0, but it triggers at 0.9 of the clip.
                    if ((clipTime >= 0.9f) && _Act && (Random.value <= 1f) && !noAI)
                    {
                        setAnim("Attack_1");
                    }
                    else if ((clipTime >= 1) && _Act)
                    {
                        setAnim("Idle", true);
                    }
                }
                break;

            case Action.Attack_3:
                // dashTimer grows every frame, even before _Act is set. With dTime = 1 at 60
                // frames per second, the dash can end after about 60 frames.
                if (((dashTimer += Time.deltaTime) >= dTime) && _Act)
                {
                    dashTimer = 0f;
                    setAnim("Idle", true);
                }
                break;

            case Action.Hurt0:
            case Action.Hurt1:
                // Once _Act is set, the enemy turns toward the target and checkHurt takes over.
                if (_Act)
                {
                    lookAtTarget(targetT);
                    checkHurt();
                }
                break;

            case Action.Stiff:
                // Counts the stiffness down in real time; for example, 0.5 seconds at a 0.02 delta
                // lasts 25 frames. It clamps to zero so no negative leftover carries into the next
                // stiff state.
                if ((myStiffTime -= Time.deltaTime) <= 0)
                {
                    myStiffTime = 0;
                    setAnim("Idle");
                }
                break;

            case Action.FallFly:
                if (!inAir && (clipTime > 2f) && _Act)
                {
                    setAnim("Idle");
                }
                // Airborne states only trigger death here and keep their state, so the fall goes
                // on. FixedUpdate moves them on through velocity and checkLand.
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

            case Action.HurtAir:
                if (hp <= 0)
                {
                    onDead();
                }
                break;

            // The lie time counts from nowLieTime, which the FallDown case of switchState sets.
            // With nowLieTime 10 and lieTime 2, GetUp starts at 12.
            case Action.FallDown:
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead", true);
                }
                else if (((Time.time - nowLieTime) >= lieTime) && !isDead)
                {
                    setAnim("GetUp", true);
                }
                break;

            case Action.Dead:
                // Nothing here leaves Dead, so deadTask is called on every frame after lieTime
                // while the action stays Dead.
                if ((Time.time - nowLieTime) >= lieTime)
                {
                    deadTask();
                }
                break;

            case Action.GetUp:
                if ((clipTime >= 1f) && _Act)
                {
                    setAnim("Idle", true);
                }
                break;

            case Action.SetPose:
                // A finished SetPose always leads into the Attack_3 dash.
                if ((clipTime >= 1f) && _Act)
                {
                    setAnim("Attack_3", true);
                }
                break;
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        switch (ThisAction)
        {
            case Action.Move://行走
                {
                    //坡道防卡-begin
                    if (isSlope && Mathf.Abs(rb.velocity.x) < 1)
                    {
                        moveSpeed = defaultMoveSpeed * 5;
                    }
                    else
                    {
                        moveSpeed = defaultMoveSpeed;
                    }
                    //坡道防卡-end
                    if (transform.position.x > targetPos.x)
                    {
                        rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                    }
                    else
                    {
                        rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                    }
                    if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f)
                    {
                        setAnim("Idle");
                    }
                    // The enemy stops if it is touching the target and the destination lies ahead,
                    // so it does not push into the player.
                    bool ahead = (facing == -1 && (transform.position.x > targetPos.x));
                    ahead = ahead || (facing == 1 && (transform.position.x < targetPos.x));
                    if (moveTouchTarget(targetMask, 0.9f) && ahead)
                    {
                        setAnim("Idle");
                    }
                    else if (moveTouchTarget(targetMask, 0.9f))
                    {
                        return;
                    }
                }
                break;

            case Action.JumpUp:
                // Rising ends when vertical velocity drops to zero or below, and the state becomes
                // JumpFall.
                if (rb.velocity.y <= 0)
                {
                    setAnim("JumpFall");
                }
                checkLand();
                break;

            case Action.JumpFall:
                checkLand();
                break;

            case Action.FallFly:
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

            case Action.Attack_3:
                // The dash moves at twice moveSpeed along facing and keeps the y velocity, so
                // gravity still applies.
                rb.velocity = new Vector2(facing * (moveSpeed * 2), rb.velocity.y);
                break;
        }
    }

    protected override void switchState(string stateName) //idle,move,jump,down
    {
        // Every switch clears crossTarget and isSolidBody, so only states that set them again
        // (SetPose, Attack_3, Move) keep them.
        base.switchState(stateName);
        crossTarget = 0;//重置穿透
        isSolidBody = false;
        switch (stateName)
        {
            case "Attack_0":
                ThisAction = Action.Attack_0;
                break;

            case "Attack_1":
                ThisAction = Action.Attack_1;
                break;

            case "Attack_2":
                ThisAction = Action.Attack_2;
                break;

            case "SetPose":
                // The solid body lasts through SetPose and the following Attack_3 until the next
                // switch or a superAtk hit in onHurt.
                isSolidBody = true;
                FrameSound("strongMan_atk0");
                ThisAction = Action.SetPose;
                break;

            case "Attack_3":
                isSolidBody = true;
                FrameSound("strongMan_atk2");
                crossTarget = 1;
                ThisAction = Action.Attack_3;
                break;

            case "Idle":
                reSetVaule();
                lookAtTarget(targetT);
                ThisAction = Action.Idle;
                break;

            case "Move":
                lookAtTarget(targetT);
                crossTarget = 1;
                // A new walk duration is rolled each time Move is entered, between moveRTime.x and
                // moveRTime.y.
                moveTime = Random.Range(moveRTime.x, moveRTime.y);
                nowMoveTime = Time.time;
                ThisAction = Action.Move;
                break;

            case "JumpUp":
                // Horizontal velocity is zeroed, so the jump rises straight up at autoJumpHigh.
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
                // Hurt and fall states call setOrder with -1.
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

            // This enters FallDown without restarting nowLieTime, so the earlier lie start still
            // counts.
            case "FallDown_noParam":
                ThisAction = Action.FallDown;
                break;

            case "GetUp":
                ThisAction = Action.GetUp;
                break;
        }
    }

    #region 伤害判定

    public override void hitBoxOnEnable(Action _thisAction)
    {
        // Skill info is cleared first, so actions without a case here leave mySK in its reset
        // state.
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
        }
    }

    protected override void onDead()
    {
        // The guard matters because Update calls onDead on every frame while an airborne state has
        // zero health.
        if (isDead)
        {
            return;
        }
        isDead = true;
        base.onDead();
        base.onDeadEnemy(true);
    }

    protected override void deadTask()
    {
        base.deadTask();
    }

    #endregion 伤害判定

    #region 技能判定

    public override void loadSkill()
    {
        // Damage values are negative. Normal and Hard share one set, and any other mode keeps the
        // defaults from Skill_StrongMan3.
        mySkList = new Skill_StrongMan3();
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                mySkList.Attack_0.atkDamage = -14;
                mySkList.Attack_1.atkDamage = -17;
                mySkList.Attack_2.atkDamage = -22;
                mySkList.Attack_3.atkDamage = -6;
                mySkList.SetPose.atkChance = 0.15f;
                break;

            case gameMode.Normal:
            case gameMode.Hard:
                mySkList.Attack_0.atkDamage = -17;
                mySkList.Attack_1.atkDamage = -20;
                mySkList.Attack_2.atkDamage = -27;
                mySkList.Attack_3.atkDamage = -10;
                mySkList.SetPose.atkChance = 0.20f;
                break;

            case gameMode.Expert:
                mySkList.Attack_0.atkDamage = -20;
                mySkList.Attack_1.atkDamage = -22;
                mySkList.Attack_2.atkDamage = -30;
                mySkList.Attack_3.atkDamage = -12;
                mySkList.SetPose.atkChance = 0.25f;
                break;
        }
        // GetFields lists the public fields, so every public SkillInfo in Skill_StrongMan3 takes
        // part in analyzeSkill.
        FieldInfo[] fields = typeof(Skill_StrongMan3).GetFields();//这里循环使用技能结构体中的所有技能
        analyzeSkill(mySkList, fields);//技能分析，在CharacterBase类中
    }

    /// <summary>
    /// Checks run in order. A building ahead may trigger a jump, and an oil drum ahead may get one
    /// of the first two skills. Then the chance t gates the attempt, and being airborne or the
    /// target lying down or reviving blocks it. Only then are the range boxes probed.
    /// </summary>
    private string goSkill(float t)
    {
        var buildingAhead = moveTouchTarget(LayerMask.GetMask("Building"), 0.9f);
        if (buildingAhead && Random.value < jumpPrecent)
        {
            // The jump stops other coroutines, starts JumpMove and returns empty, so no skill is
            // chosen this call.
            StopAllCoroutines();
            StartCoroutine("JumpMove");
            setAnim("JumpUp");
            return "";
        }
        if (buildingAhead && buildingAhead.tag == "OilDrum" && Random.value < beatPrecent)
        {
            // Random.Range with int bounds excludes the top, so this picks skillName[0] or
            // skillName[1].
            return (skillName[Random.Range(0, 2)]);
        }
        // With t = 0.3, only about 30 percent of calls get past this point.
        if (Random.value > t)
            return "";
        if (inAir)
            return "";
        if (targetTSC.MyAction == Action.FallDown || targetTSC.MyAction == Action.GetUp || targetTSC.MyAction == Action.Revive)
            return "";
        else
        {
            List<string> _skillName = new List<string>();
            //a.bounds.center.x+skilldis[] * facing * 0.375, a.bounds.center.y, a.bounds.size.y*skillDisYScale[])技能释放范围在怪物周边绘制如图蓝色框
            for (int i = 0; i < skillName.Length; i++)
            {
                // The box sits in front of the body. For center x 0, skillDis 2, facing 1 and
                // skillDisStart 0.5, its center is at 1.5 and it spans 0.5 to 2.5. Its height is
                // the collider height times skillDisYScale.
                float boxCenterX = (col.bounds.center.x) + skillDis[i] * 0.5f * facing;
                float boxCenterY = (col.bounds.center.y);
                float colliderHeight = (col.bounds.size.y);
                Vector2 boxCenter = new Vector2((boxCenterX + skillDisStart[i] * facing), (boxCenterY + skillDisYStart[i]));
                Vector2 boxSize = new Vector2(skillDis[i], colliderHeight * skillDisYScale[i]);
                Collider2D atTarget = Physics2D.OverlapBox(boxCenter, boxSize, 0f, (int)targetMask);
                if (atTarget != null)
                {
                    // Each skill in range passes its own skillChance roll, and then one of the
                    // passing skills is picked at random.
                    if ((Random.value <= skillChance[i]))
                        _skillName.Add(skillName[i]);
                }
            }
            if (_skillName.Count > 0)
                return (_skillName[Random.Range(0, _skillName.Count)]);
            else
                return ("");
        }
    }

    #endregion 技能判定

    public override void onHurt(AttackInfo atkInfo)
    {
        if (atkInfo.otherParam != null)
        {
            // A superAtk hit breaks the solid body set by SetPose or Attack_3.
            if (((string)atkInfo.otherParam[0]) == "superAtk")
            {
                isSolidBody = false;
            }
        }
    }
}
