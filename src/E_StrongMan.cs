/*
 * Runs one enemy fighter as a state machine keyed by ThisAction, registering it in
 * GameManager.EnemyBox while it is enabled. Update runs the AI (skill rolls, picking where to
 * walk) and the timed exits from attack, hurt, stiff, fall and death states. FixedUpdate applies
 * velocity for walking, jumping, falling and the charge. The state names passed to setAnim match
 * the cases in switchState, which sets ThisAction and clears crossTarget and isSolidBody on every
 * change. loadSkill builds the difficulty-tuned skill table that goSkill chooses from and that
 * hitBoxOnEnable reads when a hit box turns on.
 */
using UnityEngine;
using CBFrameControl;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class E_StrongMan : CharacterBase {
    [Header("野蛮冲撞时间")]
    public float dTime = 1; //野蛮冲撞维持时间
    /// <summary>
    /// Built by loadSkill during Awake, so it is set before Start or Update runs; hitBoxOnEnable
    /// reads its entries.
    /// </summary>
    Skill_StrongMan mySkList = null;
    /// <summary>
    /// Adds up seconds spent in Attack_3 and is zeroed only when the charge ends in Idle.
    /// </summary>
    float dashTimer = 0f;

    private void OnEnable() {
        // Registered only while the object is enabled, so disabled or pooled enemies drop out of
        // EnemyBox.
        GameManager.EnemyBox.Add(this);
    }

    private void OnDisable() {
        GameManager.EnemyBox.Remove(this);
    }

    protected override void Awake() {
        base.Awake();
        ThisCamp = Camp.Enemy;
        moveSpeed = defaultMoveSpeed;
        ThisAction = Action.Idle;
        hp = maxHp;
        hurtAnimList = new string[] { "Hurt0" };
        hurtSoundList = new string[] { "strongMan_hurt0", "strongMan_hurt1" };
        dieSoundList = new string[] { "strongMan_die0" };
        atkSoundList = new string[] { "strongMan_atk0", "strongMan_atk1", "strongMan_atk2" };
        // loadSkill runs before loadProp, and both run before base Start logic reads skill data.
        loadSkill();
        loadProp();
    }

    protected override void Start() {
        base.Start();
        targetMask = playerMask;
        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
        myHpBar.initBar(hp, maxHp);

        // This is a global Physics2D setting: from here on, no 2D query that starts inside a
        // collider reports that collider.
        Physics2D.queriesStartInColliders = false;
        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();

        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();

        // Each enemy gets its own material instance, so setting _Value here changes only this
        // sprite; after the assignment sharedMaterial returns this same instance.
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;
        render.sharedMaterial.SetFloat("_Value", shader_Value);

        lookAtTarget(targetT);
        afterStart();
    }

    protected override void Update() {
        base.Update();
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.canvas != null) {
            // Keeps the HP bar just under the sprite; for example, sprite order 10 gives the
            // canvas order 9.
            myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
        }
        switch (ThisAction) {
            case Action.Idle:
                // noAI freezes decisions only in Idle and Move; timed exits from the other states
                // still run.
                if (noAI) return;
                if (hp <= 0) {
                    onDead();
                    setAnim("Dead", true);
                    break;
                }
                checkInAir();

                dynamicOrder(targetT);
                // goSkill may start a jump itself and then return "", so an empty result does not
                // always mean nothing happened.
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "") {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill, true);
                    return;
                } else if (clipTime > 2f && UnityEngine.Random.value <= moveChance) {
                    float _targetX = createMoveX(targetT, roundX.x, roundX.y, false);
                    targetPos = new Vector2(_targetX, transform.position.y);
                    // A destination under 0.5 away is not worth walking to, so the enemy stays in
                    // Idle.
                    if (Mathf.Abs(transform.position.x - _targetX) < 0.5f) return;
                    // The "behind" flags are true when the destination lies opposite the facing;
                    // for example, facing -1 with the destination to the right.
                    bool behindL = facing == -1 && transform.position.x < _targetX;
                    bool behindR = facing == 1 && transform.position.x > _targetX;
                    // If a target is within 0.9 ahead, the enemy starts walking only when the
                    // destination is behind it; with no target that close, it walks freely.
                    if (moveTouchTarget(targetMask, 0.9f) && behindL || moveTouchTarget(targetMask, 0.9f) && behindR) {
                        setAnim("Move");
                    } else if (moveTouchTarget(targetMask, 0.9f)) {

                    } else {
                        setAnim("Move");
                    }
                }
                break;
            case Action.Move:
                if (noAI) return;
                checkInAir();
                dynamicOrder(targetT);
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "") {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill, true);
                    break;
                }

                // Every moveTime seconds it picks a new destination; if the target is more than 3
                // units away, it always picks one instead of stopping.
                if ((Time.time - nowMoveTime) >= moveTime) {
                    if (UnityEngine.Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3f) {
                        float _targetX = createMoveX(targetT, roundX.x, roundX.y, false);
                        targetPos = new Vector2(_targetX, transform.position.y);
                        lookAtTarget(targetT);
                        nowMoveTime = Time.time;
                    } else {
                        //停下
                        setAnim("Idle", true);
                    }
                }
                break;

            case Action.Landed:
                if (clipTime >= 1f && _Act) {
                    setAnim("Idle", true);
                }
                break;
            case Action.Attack_3:
                // The charge lasts dTime seconds counted with deltaTime and ends only once _Act
                // also holds.
                if ((dashTimer += Time.deltaTime) >= dTime && _Act) {
                    dashTimer = 0;
                    setAnim("Idle", true);
                }
                break;
            case Action.Attack_0:
                if (clipTime >= 1f && _Act) {
                    setAnim("Idle", true);
                }
                break;
            case Action.Attack_1:
                if (clipTime >= 1f && _Act) {
                    setAnim("Idle", true);
                }
                break;
            case Action.Attack_2:
                if (clipTime >= 1f && _Act) {
                    setAnim("Idle", true);
                }
                break;
            case Action.Hurt0:
            case Action.Hurt1:
                if (_Act) {
                    lookAtTarget(targetT);
                    checkHurt();
                }
                break;
            case Action.Stiff:
                // myStiffTime is set outside this method and counted down here; it is clamped to 0
                // before returning to Idle.
                if ((myStiffTime -= Time.deltaTime) <= 0) {
                    myStiffTime = 0;
                    setAnim("Idle");
                }
                break;
            case Action.FallFly:
                // FallFly can return to Idle only once the body is grounded.
                if (!inAir && clipTime > 2 && _Act) {
                    setAnim("Idle");
                }
                if (hp <= 0) {
                    onDead();
                }
                break;
            case Action.FallFly2:
                if (hp <= 0) {
                    onDead();
                }
                break;
            case Action.HurtAir:
                if (hp <= 0) {
                    onDead();
                }
                break;
            case Action.FallDown:
                if (hp <= 0) {
                    onDead();
                    setAnim("Dead", true);
                } else {
                    // The isDead check keeps a dying body from standing back up.
                    if (isDead == false && Time.time - nowLieTime >= lieTime) {
                        setAnim("GetUp", true);
                    }
                }
                break;
            case Action.Dead:
                // nowLieTime is stamped when Dead is entered, so the corpse lingers for lieTime
                // before deadTask runs.
                if (Time.time - nowLieTime >= lieTime) {
                    deadTask();
                }
                break;
            case Action.GetUp:
                if (clipTime >= 1f && _Act) {
                    setAnim("Idle", true);
                }
                break;
            case Action.SetPose:
                if (clipTime >= 1f && _Act) {
                    // SetPose is the windup; when it finishes, the charge (Attack_3) starts.
                    setAnim("Attack_3", true);
                }
                break;
        }
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        switch (ThisAction) {
            case Action.Move:
                // Boosts speed fivefold when stuck on a slope; for example, a default of 2 gives
                // 10 while horizontal speed is under 1.
                if (isSlope && Mathf.Abs(rb.velocity.x) < 1f) {
                    moveSpeed = defaultMoveSpeed * 5;
                } else {
                    moveSpeed = defaultMoveSpeed;
                }
                // Only x is driven; y velocity is kept so gravity and slopes still act.
                if (transform.position.x > targetPos.x) {
                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                } else {
                    rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                }
                //滞后移动，同时到达，同时进入idle
                if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f) {
                    setAnim("Idle");
                }
                // Here "ahead" means the destination lies in front of the facing. The walk is cut
                // short if a target is within 0.9 while the destination is still in front.
                bool aheadL = facing == -1 && transform.position.x > targetPos.x;
                bool aheadR = facing == 1 && transform.position.x < targetPos.x;
                if (moveTouchTarget(targetMask, 0.9f) && aheadL || moveTouchTarget(targetMask, 0.9f) && aheadR) {
                    setAnim("Idle");
                }
                break;
            case Action.JumpUp:
                // At the apex, when vertical speed reaches zero or below, the jump switches to its
                // falling state.
                if (rb.velocity.y <= 0) {
                    setAnim("JumpFall");
                }
                checkLand();
                break;
            case Action.JumpFall:
                checkLand();
                break;
            case Action.FallFly:
                if (rb.velocity.y < 0) {
                    setAnim("FallFly2");
                }
                break;
            case Action.FallFly2:
                checkLand();
                break;
            case Action.HurtAir:
                checkLand();
                break;
            case Action.Crouch:
                break;
            case Action.Attack_3:
                // The charge uses whatever moveSpeed holds at the time; for example, a speed of 3
                // gives 5.4 units per second in the facing direction.
                rb.velocity = new Vector2(facing * (moveSpeed * 1.8f), rb.velocity.y);
                break;
            case Action.Dash:
                break;
        }
    }

    protected override void switchState(string stateName) {
        base.switchState(stateName);
        // Both flags are cleared on every state change; only SetPose and Attack_3 set isSolidBody
        // again, and only Attack_3 and Move set crossTarget.
        crossTarget = 0;
        isSolidBody = false;
        switch (stateName) {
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
                // Each walk lasts a random time between moveRTime.x and moveRTime.y, timed from
                // now.
                moveTime = UnityEngine.Random.Range(moveRTime.x, moveRTime.y);
                nowMoveTime = Time.time;
                ThisAction = Action.Move;
                break;
            case "JumpUp":
                rb.velocity = new Vector2(0, autoJumpHigh);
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
                nowLieTime = Time.time;
                ThisAction = Action.FallDown;
                break;
            case "Dead":
                nowLieTime = Time.time;
                ThisAction = Action.Dead;
                break;
            // This enters FallDown without restamping nowLieTime, so the earlier timestamp still
            // governs when GetUp fires.
            case "FallDown_noParam":
                ThisAction = Action.FallDown;
                break;
            case "GetUp":
                ThisAction = Action.GetUp;
                break;
        }
    }

    public override void hitBoxOnEnable(Action _thisAction) {
        // Skill info is reset first; actions other than the four attacks keep the reset values.
        reSetSkillInfo();
        switch (_thisAction) {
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

    protected override void onDead() {
        // Update calls onDead every frame from several states, so this guard makes sure the base
        // death logic runs once.
        if (isDead) {
            return;
        }
        isDead = true;
        base.onDead();
        base.onDeadEnemy(true);
    }

    protected override void deadTask() {
        base.deadTask();
    }

    public override void loadSkill() {
        // A fresh table is built on each call and then overridden by mode; Normal and Hard share
        // values, and any other mode keeps the Skill_StrongMan defaults.
        mySkList = new Skill_StrongMan();
        switch (GameManager.Instance.selectGameMode) {
            case gameMode.Easy:
                mySkList.Attack_0.atkDamage = -12;
                mySkList.Attack_1.atkDamage = -15;
                mySkList.Attack_2.atkDamage = -20;
                mySkList.Attack_3.atkDamage = -4;

                mySkList.SetPose.atkChance = 0.12f;
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                mySkList.Attack_0.atkDamage = -14;
                mySkList.Attack_1.atkDamage = -18;
                mySkList.Attack_2.atkDamage = -22;
                mySkList.Attack_3.atkDamage = -6;

                mySkList.SetPose.atkChance = 0.15f;
                break;
            case gameMode.Expert:
                mySkList.Attack_0.atkDamage = -18;
                mySkList.Attack_1.atkDamage = -20;
                mySkList.Attack_2.atkDamage = -25;
                mySkList.Attack_3.atkDamage = -8;

                mySkList.SetPose.atkChance = 0.2f;
                break;
        }

        // Every public field of the skill type is passed to analyzeSkill by reflection, so a new
        // SkillInfo field is picked up without further code.
        var fieldInfos = typeof(Skill_StrongMan).GetFields();
        analyzeSkill(mySkList, fieldInfos);
    }

    string goSkill(float t) {
        //到达障碍物后跳跃
        Collider2D touchOb = moveTouchTarget(LayerMask.GetMask("Building"), 0.9f);
        if (touchOb && UnityEngine.Random.value < jumpPrecent) {
            // Existing coroutines are stopped first so that only one JumpMove runs at a time.
            StopAllCoroutines();
            StartCoroutine("JumpMove");
            setAnim("JumpUp");
            return "";
        } else if (touchOb && touchOb.tag == "OilDrum" && UnityEngine.Random.value < beatPrecent) {
            // The integer Range has an exclusive upper bound, so only skill index 0 or 1 is
            // chosen.
            return skillName[UnityEngine.Random.Range(0, 2)];
        }

        // t is the chance of trying at all; for example, 0.3 returns "" on about 70% of calls.
        if (UnityEngine.Random.value > t) return "";
        if (inAir) return "";
        // No skill is started against a target that is down, getting up or reviving.
        if (targetTSC.MyAction == Action.FallDown || targetTSC.MyAction == Action.GetUp || targetTSC.MyAction == Action.Revive) return "";

        #region 目标进入技能范围时，才可以放技能
        List<string> r_skillList = new List<string>();
        for (int i = 0; i < skillName.Length; i++) {
            //半区域
            float raX = col.bounds.center.x + skillDis[i] / 2 * facing;
            float raY = col.bounds.center.y;
            float height = col.bounds.size.y;
            Vector2 raOri = new Vector2(raX + skillDisStart[i] * facing, raY + skillDisYStart[i]);
            Vector2 raSize = new Vector2(skillDis[i], height * skillDisYScale[i]);
            // A skill qualifies only if a target overlaps its box and its own skillChance roll
            // also succeeds.
            if (Physics2D.OverlapBoxAll(raOri, raSize, 0, targetMask).Length != 0 && UnityEngine.Random.value <= skillChance[i]) {
                r_skillList.Add(skillName[i]);
            }
        }
        if (r_skillList.Count > 0) {
            // The pick among qualifying skills is uniform.
            return r_skillList[UnityEngine.Random.Range(0, r_skillList.Count)];
        } else {
            return "";
        }
        #endregion
    }

    public override void onHurt(AttackInfo atkInfo) {
        // A hit tagged superAtk clears isSolidBody, so the body stops being solid during SetPose
        // or the charge.
        if (atkInfo.otherParam != null && (string)atkInfo.otherParam[0] == "superAtk") {
            isSolidBody = false;
        }
    }

}

/// <summary>
/// A second skill table with the same attacks, some with different numbers. E_StrongMan uses
/// Skill_StrongMan; E_StrongMan2 loads its skills and hit boxes from this type.
/// </summary>
class Skill_StrongMan2 {
    /// <summary>
    /// Light strike with a 3-unit reach and sideways knockback; chance 1 means its roll always
    /// succeeds.
    /// </summary>
    public SkillInfo Attack_0 = new SkillInfo() {
        skillName = "右摆拳",
        atkDamage = -12,
        freezeTime = 0.1f,
        addRepulse = new Vector2(6f, 0),
        isStrikeStuff = true,
        atkRangeX = 3,
        atkChance = 1,
    };
    /// <summary>
    /// Knockback with an upward part (6, 5) and a FallFly reaction send the target airborne.
    /// </summary>
    public SkillInfo Attack_1 = new SkillInfo() {
        skillName = "左摆拳",
        atkDamage = -15,
        shakeTime = 5,
        isStrikeStuff = true,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(6f, 5f),
        effectList = new string[] { "HitEff_1" },
        freezeTime = 0.2f,
        atkRangeX = 3,
        atkChance = 1,
    };
    /// <summary>
    /// Longest reach of the melee attacks; instead of a freeze it imposes 0.8 seconds of stiffness.
    /// </summary>
    public SkillInfo Attack_2 = new SkillInfo() {
        skillName = "锤击",
        atkDamage = -20,
        shakeTime = 5,
        addRepulse = new Vector2(5f, 0),
        effectList = new string[] { "HitEff_1" },
        stiffTime = 0.8f,
        atkRangeX = 3.5f,
        atkChance = 0.6f,
    };
    /// <summary>
    /// The windup reaches 8 units with a low chance, and it does no damage of its own.
    /// </summary>
    public SkillInfo SetPose = new SkillInfo() {
        skillName = "野蛮冲撞蓄力",
        atkRangeX = 8,
        atkChance = 0.08f,
    };
    /// <summary>
    /// Range and chance are zero; in E_StrongMan, Attack_3 starts when SetPose finishes.
    /// </summary>
    public SkillInfo Attack_3 = new SkillInfo() {
        skillName = "野蛮冲撞",
        atkDamage = -5,
        addRepulse = new Vector2(5f, 0),
        effectList = new string[] { "HitEff_1" },
        shakeTime = 3,
        freezeTime = 0.1f,
        atkRangeX = 0,
        atkChance = 0,
    };
}
