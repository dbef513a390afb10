/*
 * Drives a two-phase boss enemy. Update runs a per-frame AI state machine keyed on ThisAction: it
 * picks skills through goSkill, wanders, chains attack combos and runs vanish-and-reappear
 * sequences. FixedUpdate applies the physics for dives, the heavy dash, walking and mid-jump skill
 * picks. switchState maps a state name to ThisAction and first clears crossTarget, isSolidBody and
 * isProvoke, so each state turns on only what it needs. The first death is not final: deadTask
 * revives the boss at full hp and starts the berserkMe coroutine, which sets isBerserk. isBerserk
 * then changes attack armour, dodge and vanish chances and the idle pose until the second death,
 * which goes to the base handling.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class E_BossBloodFox : CharacterBase
{
    /// <summary>
    /// Built by loadSkill with damage values chosen by game mode. hitBoxOnEnable copies one entry
    /// into mySK each time a hit box activates.
    /// </summary>
    private Skill_BossBloodFox mySkList;

    private bool isAirAtk;
    private bool canCombo;
    /// <summary>
    /// Set by isHitTarget when the attack named "挑斩" touches targetT. Attack_2 reads it to cancel
    /// into JumpUp, and FixedUpdate's JumpUp case reads it to force skill index 5 in the air.
    /// Idle/StandToUp clears it, and JumpUp clears it once used.
    /// </summary>
    private bool isHighAtk;
    /// <summary>
    /// Captured on entering HideMoveOut as the target's x at the boss's own y and z, so the dash
    /// stays horizontal.
    /// </summary>
    private Vector3 atkPos;
    /// <summary>
    /// Reset on entering AirAttack_1 and advanced in FixedUpdate, so the diagonal dive velocity is
    /// applied only for the first 0.3 seconds of that state.
    /// </summary>
    private float timer;
    /// <summary>
    /// Taunt chance, rolled after Attack_heavy or Attack_k0 and on Landed when isProvoke is set. It
    /// applies only while the target is more than 2 units away horizontally.
    /// </summary>
    [Header("挑衅概率")]
    public float provokePer = 0.3f;
    /// <summary>
    /// Cleared on every switchState call and set only on entering Landed when getCombo returns "3",
    /// so only that landing can lead to a taunt.
    /// </summary>
    private bool isProvoke;
    /// <summary>
    /// Stays false until the first death has run deadTask. It decides whether onDead and deadTask
    /// start the revive or finish the boss for good.
    /// </summary>
    private bool isRevive;
    /// <summary>
    /// Rolled on entering Hurt0 or HurtAir, and only while berserk: at 0.1, roughly one hit in ten
    /// lets the boss escape.
    /// </summary>
    [Header("暴走后，挨打躲避概率")]
    private float hurtDodgePer = 0.1f;
    /// <summary>
    /// Decided once per entry into Hurt0 or HurtAir. Update reads it to leave the hurt state early
    /// by jumping or vanishing.
    /// </summary>
    private bool canDodge;
    /// <summary>
    /// Registration in GameManager.EnemyBox is tied to the enabled state; OnDisable removes the
    /// same entry.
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
    /// Sets up camp, speed, starting action, full hp and the name lists for hurt, death and attack
    /// sounds. loadSkill reads GameManager.Instance.selectGameMode, so the GameManager instance
    /// must exist by the time this Awake runs.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ThisCamp = Camp.Enemy;

        moveSpeed = defaultMoveSpeed;

        ThisAction = Action.Idle;

        hp = maxHp;

        hurtAnimList = new string[] { "Hurt0" };
        hurtSoundList = new string[] { "fox_hurt0" };
        dieSoundList = new string[] { "fox_die" };
        atkSoundList = new string[] { "fox_atk01", "fox_atk02", "fox_atk03", "fox_atk04", "fox_atk05" };

        loadSkill();

        loadProp();
    }

    protected override void Start()
    {
        base.Start();

        targetMask = playerMask;
        // An assigned hpbarObj is used if it has a BarSet, and a missing BarSet is tolerated.
        // Without hpbarObj, a child named "HpBar" with a BarSet must exist, because that path has
        // no null check.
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
        // This is a global Physics2D setting, not per object: from here on, queries that start
        // inside a collider do not report that collider, for every script in the scene.
        Physics2D.queriesStartInColliders = false;

        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        // A new material per instance keeps the HSV edits local to this boss, such as the death
        // grey-out and the berserk glow. Because it is assigned as render.material, later
        // sharedMaterial calls refer to this same instance.
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;
        render.sharedMaterial.SetFloat("_Value", shader_Value);

        lookAtTarget(targetT);

        afterStart();
    }

    protected override void Update()
    {
        base.Update();
        // Keeps a floating hp bar drawn one sorting step behind the sprite. The bar named
        // "BossHpbar" is skipped, so a screen-level boss bar keeps its own order.
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.name != "BossHpbar" && myHpBar.canvas != null)
        {
            myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
        }
        //AI
        switch (ThisAction)
        {
            // Idle and the berserk idle StandToUp share one branch. Death is checked first, then a
            // skill attempt at attackChance, then a possible wander once clipTime passes 1.
            case Action.Idle:
            case Action.StandToUp:
                {
                    // Returning rather than breaking ends the whole Update for this frame, so noAI
                    // freezes every later step as well.
                    if (noAI)
                        return;

                    if (hp <= 0)
                    {
                        onDead();
                        setAnim("Dead", true);
                        break;
                    }

                    checkInAir();
                    dynamicOrder(targetT);
                    // A non-empty name is a skill whose hit box currently overlaps the target.
                    // setOrder with 1 runs just before the skill animation, in both this branch
                    // and the Move branch.
                    releaseSkill = goSkill(attackChance);
                    if (releaseSkill != "")
                    {
                        setOrder(targetT, 1);
                        setAnim(releaseSkill);
                        break;
                    }

                    //移动
                    if (clipTime > 1f && Random.value <= moveChance)
                    {
                        // Chooses a destination x through createMoveX within roundX and ignores it
                        // if it is within 0.5 units. If the boss is already pressed against the
                        // target ahead, it walks only when the destination lies behind it. For
                        // example, facing -1 at x 4 with sp 6 gives behindL true, so Move starts;
                        // with sp 2 it stays put.
                        var sp = createMoveX(targetT, roundX.x, roundX.y);

                        targetPos = new Vector2(sp, transform.position.y);

                        if (Mathf.Abs(transform.position.x - sp) < 0.5f)
                        {
                            break;
                        }
                        bool behindL = (facing == -1 && transform.position.x < sp);
                        bool behindR = (facing == 1 && transform.position.x > sp);
                        if ((moveTouchTarget(targetMask, 0.9f) && behindL) || (moveTouchTarget(targetMask, 0.9f) && behindR))
                        {
                            setAnim("Move");
                            break;
                        }
                        else if (moveTouchTarget(targetMask, 0.9f))
                        {
                            break;
                        }
                        setAnim("Move");
                    }
                }
                break;
            // While walking, a skill attempt still runs every frame. The destination is kept until
            // moveTime seconds have passed since nowMoveTime.
            case Action.Move:
                {
                    if (noAI)
                        return;
                    checkInAir();
                    dynamicOrder(targetT);
                    releaseSkill = goSkill(attackChance);
                    if (releaseSkill != "")
                    {
                        setOrder(targetT, 1);
                        setAnim(releaseSkill, true);
                        break;
                    }
                    if (Time.time - nowMoveTime < moveTime)
                    {
                        break;
                    }
                    //移动
                    if (Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3f)
                    {
                        // A new destination is forced when the target is more than 3 units away,
                        // and is otherwise taken only on a moveChance roll; a failed roll returns
                        // to Idle. nowMoveTime is reset so the new leg gets a full moveTime.
                        var sp = createMoveX(targetT, roundX.x, roundX.y);

                        targetPos = new Vector2(sp, transform.position.y);

                        lookAtTarget(targetT);
                        nowMoveTime = Time.time;
                    }
                    else
                    {
                        setAnim("Idle", true);
                    }
                }
                break;
            // While _Act is set, the boss faces the target and runs checkHurt. Only a hit that
            // rolled canDodge on entry leaves early: 30% of the time by JumpUp, otherwise by
            // vanishing through HideReadyOut.
            case Action.Hurt0:
            case Action.Hurt1:
                {
                    if (_Act)
                    {
                        lookAtTarget(targetT);
                        checkHurt();
                        if (!canDodge)
                        {
                            break;
                        }
                        if (Random.value < 0.3f)
                        {
                            setAnim("JumpUp");
                        }
                        else
                        {
                            setAnim("HideReadyOut");
                        }
                    }
                }
                break;
            case Action.Stiff:
                // myStiffTime counts down in real frame time and is clamped to 0 before returning
                // to Idle, so no negative remainder carries over.
                myStiffTime -= Time.deltaTime;

                if (myStiffTime <= 0f)
                {
                    myStiffTime = 0f;
                    setAnim("Idle");
                }
                break;
            case Action.FallFly:

                // Recovery from FallFly needs the boss on the ground, clipTime above 2 and _Act.
                if (!inAir && clipTime > 2f && _Act)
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
            case Action.HurtAir:
                if (hp <= 0)
                {
                    onDead();
                }
                // A dodge roll made on entering HurtAir turns into an immediate JumpUp on the next
                // Update.
                if (!canDodge)
                {
                    break;
                }
                setAnim("JumpUp");
                break;
            // The boss lies down for lieTime seconds counted from nowLieTime. Only the "FallDown"
            // entry resets that clock; "FallDown_noParam" keeps the old value, so it can get up
            // sooner.
            case Action.FallDown:
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead", true);
                    break;
                }
                else if ((Time.time - nowLieTime) >= lieTime && isDead == false)
                {
                    setAnim("GetUp", true);
                }
                break;
            case Action.Dead:
                // After the lying time, deadTask runs. On the first death it revives the boss
                // instead of removing it.
                if ((Time.time - nowLieTime) >= lieTime)
                {
                    deadTask();
                }
                break;
            case Action.GetUp:
                {
                    // After getting up, the boss vanishes through HideReadyOut with chance 0.8, or
                    // always when berserk, but only if the target is within 3 units; otherwise it
                    // idles.
                    if (clipTime >= 1f && _Act)
                    {
                        float sp = 0.8f;
                        if (isBerserk)
                        {
                            sp = 1f;
                        }
                        if (Random.value <= sp && Mathf.Abs(transform.position.x - targetT.transform.position.x) < 3f)
                        {
                            setAnim("HideReadyOut");
                        }
                        else
                        {
                            setAnim("Idle", true);
                        }
                    }
                }
                break;
            case Action.Attack_0:
                {
                    if (clipTime >= 1f && _Act)
                    {
                        setAnim("Idle");
                    }
                }
                break;
            case Action.Attack_1:
                {
                    // getCombo returning "1" chains Attack_1 into Attack_3; any other value ends
                    // the combo.
                    if (clipTime >= 1f && _Act)
                    {
                        if (getCombo() == "1")
                        {
                            setAnim("Attack_3");
                        }
                        else
                        {
                            setAnim("Idle");
                        }
                    }
                }
                break;
            case Action.Attack_2:
                {
                    // A landed "挑斩" hit cancels Attack_2 into JumpUp past 0.8 of the clip.
                    // FixedUpdate then follows up with skill index 5 while still in the air.
                    if (clipTime > 0.8f && isHighAtk)
                    {
                        setAnim("JumpUp");
                    }
                    else if (clipTime >= 1f && _Act)
                    {
                        setAnim("Idle");
                    }
                }
                break;
            case Action.Attack_3:
                {
                    // Attack_3 hands over to Attack_4 once clipTime reaches 0.8.
                    if (clipTime >= 0.8f)
                    {
                        setAnim("Attack_4");
                    }
                    else if (clipTime >= 1f && _Act)
                    {
                        setAnim("Idle");
                    }
                }
                break;
            case Action.Attack_4:
                {
                    // getCombo returning "4" loops back to Attack_3. Otherwise there is a 10%
                    // chance of Attack_2 and a 90% chance of Attack_0.
                    if (clipTime >= 1f && _Act)
                    {
                        if (getCombo() == "4")
                        {
                            setAnim("Attack_3");
                        }
                        else
                        {
                            if (Random.value <= 0.1f)
                            {
                                setAnim("Attack_2");
                            }
                            else
                            {
                                setAnim("Attack_0");
                            }
                        }
                    }
                }
                break;
            case Action.Attack_5:
                {
                    // During clipTime 0.4 to 0.6, MoveX(5f) is called every frame, which gives the
                    // lunge part of Attack_5.
                    if (clipTime >= 0.4f && clipTime < 0.6f)
                    {
                        MoveX(5f);
                    }
                    else if (clipTime >= 1f && _Act)
                    {
                        setAnim("Attack_4", 4);
                    }
                }
                break;
            case Action.Attack_heavy:
            case Action.Attack_k0:
                {
                    // stName confirms the animator really is in one of these two states before
                    // clipTime is trusted, since ThisAction can change before the animator does.
                    if (clipTime >= 1f && (stName("Attack_heavy") || stName("Attack_k0")))
                    {
                        if (Random.value < provokePer && Mathf.Abs(transform.position.x - targetT.transform.position.x) > 2f)
                        {
                            setAnim("SetPose");
                        }
                        else
                        {
                            setAnim("Idle");
                        }
                    }
                }
                break;
            case Action.SetPose:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.Angry:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.HideStandIn:
                // This is the reappearance beside the target after the teleport in switchState. At
                // 0.7 of the clip one roll decides: up to 0.25 is JumpUp at any range; otherwise,
                // within 3 units, up to 0.5 is Attack_2, up to 0.75 is Attack_0 and the rest is
                // Attack_3. Beyond 3 units it idles. For example, roll 0.6 at distance 2 gives
                // Attack_0, and at distance 4 gives Idle.
                lookAtTarget(targetT);
                if (clipTime >= 0.7f && _Act)
                {
                    float targetX = Mathf.Abs(transform.position.x - targetT.transform.position.x);

                    float roll = Random.value;
                    if (roll <= 0.25f)
                    {
                        setAnim("JumpUp");
                    }
                    else if (roll <= 0.5f && targetX < 3f)
                    {
                        setAnim("Attack_2");
                    }
                    else if (roll <= 0.75f && targetX < 3f)
                    {
                        setAnim("Attack_0");
                    }
                    else if (targetX < 3f)
                    {
                        setAnim("Attack_3");
                    }
                    else
                    {
                        setAnim("Idle");
                    }

                }
                break;
            case Action.HideStandOut:
                // HideStandOut always leads into HideStandIn, the teleport beside the target.
                if (clipTime >= 1f && _Act)
                {
                    setAnim("HideStandIn");
                }
                break;
            case Action.HideReadyIn:
                // HideReadyIn ends the random-spot vanish by returning to Idle.
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.HideReadyOut:
                // The vanish chain runs HideReadyOut, then HideReadyIn, which places the boss at a
                // random x inside the camera range.
                if (clipTime >= 1f && _Act)
                {
                    setAnim("HideReadyIn");
                }
                break;
            case Action.HideMoveOut:
                // This moves transform.position directly at 20 units per second rather than
                // through the rigidbody. Within 1 unit of atkPos, a roll of up to 0.35 gives
                // JumpUp and a higher roll gives Attack_5.
                transform.position = Vector3.MoveTowards(transform.position, atkPos, 20 * Time.deltaTime);
                if (Mathf.Abs(transform.position.x - atkPos.x) <= 1)
                {
                    float roll = Random.value;
                    if (roll <= 0.35f)
                    {
                        setAnim("JumpUp");
                    }
                    else if (roll <= 0.3f)
                    {
                        setAnim("Attack_2");
                    }
                    else
                    {
                        setAnim("Attack_5");
                    }

                }
                break;
            case Action.Landed:
                if (clipTime >= 1f && _Act)
                {
                    // A taunt after landing needs the isProvoke flag, which comes only from combo
                    // "3", a provokePer roll and a target more than 2 units away.
                    if (isProvoke && Random.value < provokePer && Mathf.Abs(transform.position.x - targetT.transform.position.x) > 2f)
                    {
                        setAnim("SetPose", true);
                    }
                    else
                    {
                        setAnim("Idle", true);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Physics for the same states. Velocities set here override the rigidbody's own motion for the
    /// state's duration, and checkLand ends the airborne states.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        switch (ThisAction)
        {
            case Action.AirAttack_0:
                checkLand();
                break;
            case Action.AirAttack_1:
                timer += Time.deltaTime;
                if (timer < 0.3f)
                {
                    // For the first 0.3 seconds the boss dives forward and down at (facing*16,
                    // -8), for example (16, -8) when facing right. After that gravity and
                    // checkLand take over.
                    rb.velocity = new Vector2(facing * 16, -8);
                }
                checkLand();
                break;
            case Action.AirAttack_2:
                // The boss hangs still above the target, where switchState placed it 6 units up,
                // until 0.4 of the clip, then slams straight down at 25 units per second.
                if (clipTime > 0.4f)
                {
                    rb.velocity = new Vector2(0f, -25);
                }
                else
                {
                    rb.velocity = Vector2.zero;
                }
                checkLand();
                break;
            case Action.HideMoveOut:
                // A building ahead cuts the HideMoveOut dash short with a jump.
                if (moveTouchTarget(LayerMask.GetMask("Building"), 0.9f))
                {
                    setAnim("JumpUp");
                }
                break;
            case Action.Attack_heavy:
                // Heavy attack phases by clipTime: standing still below 0.22; from 0.22 to 0.26 a
                // snap toward the target's x at 20 units per second; from 0.26 to 0.8 a slide at 8
                // units per second in the facing direction; then a stop. Vertical velocity is kept
                // in every phase.
                if (clipTime < 0.22f)
                {
                    rb.velocity = new Vector2(0f, rb.velocity.y);
                }
                else if (clipTime >= 0.22f && clipTime < 0.26f)
                {

                    rb.MovePosition(Vector2.MoveTowards(transform.position, new Vector2(targetT.transform.position.x, transform.position.y), 20 * Time.fixedDeltaTime));
                }
                else if (clipTime >= 0.26f && clipTime < 0.8f)
                {
                    rb.velocity = new Vector2(facing * 8, rb.velocity.y);
                }
                else if (clipTime >= 0.8f)
                {
                    rb.velocity = new Vector2(0f, rb.velocity.y);
                }
                break;
            case Action.Move:
                if (noAI)
                {
                    return;
                }
                // On a slope where horizontal speed has dropped below 1, speed is raised to five
                // times the default to push uphill. Any other frame resets it to the default,
                // which overrides any other value moveSpeed holds.
                if (isSlope && Mathf.Abs(rb.velocity.x) < 1.0f)
                {
                    moveSpeed = defaultMoveSpeed * 5f;
                }
                else
                {
                    moveSpeed = defaultMoveSpeed;
                }
                if (transform.position.x > targetPos.x)
                {
                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                }
                else
                {
                    rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                }
                // The boss stops when within 0.1 units of targetPos, or when it touches the target
                // while the destination still lies ahead.
                if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f)
                {
                    setAnim("Idle");
                }

                bool aheadL = (facing == -1 && transform.position.x > targetPos.x);
                bool aheadR = (facing == 1 && transform.position.x < targetPos.x);

                if ((moveTouchTarget(targetMask, 0.9f) && aheadL) || (moveTouchTarget(targetMask, 0.9f) && aheadR))
                {
                    setAnim("Idle");
                }
                break;
            case Action.JumpUp:
                // floorDis is compared against 200 and 250 on the same scale that floorDis uses. A
                // pending "挑斩" follow-up is tried once, above 200, with skill index 5 only.
                // Otherwise, above 250, indices 6 and 7 are tried. When neither applies, the jump
                // switches to JumpFall as soon as vertical velocity is no longer positive.
                if (floorDis > 200 && isHighAtk)
                {
                    isHighAtk = false;
                    // Passing an index list makes goSkill test only those entries and skip its
                    // on-ground check, so air skills can be picked mid-jump.
                    releaseSkill = goSkill(1f, new int[] { 5 });
                    if (releaseSkill != "")
                    {
                        setAnim(releaseSkill);
                    }
                }
                else if (floorDis > 250)
                {
                    releaseSkill = goSkill(1f, new int[] { 6, 7 });
                    if (releaseSkill != "")
                    {
                        setAnim(releaseSkill, 3);
                    }
                }
                else if (rb.velocity.y <= 0f)
                {
                    setAnim("JumpFall");
                }
                checkLand();
                break;
            case Action.JumpFall:
                checkLand();
                break;
            case Action.FallFly:
                // FallFly becomes FallFly2 once the boss starts descending, and only FallFly2
                // checks for landing.
                if (rb.velocity.y < 0f)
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
            case Action.Crouch:
                break;
            case Action.Dash:
                break;
        }
    }

    /// <summary>
    /// Every entry resets crossTarget, isSolidBody and isProvoke first. While berserk, most attacks
    /// set isSolidBody; Attack_heavy always sets it.
    /// </summary>
    protected override void switchState(string stateName)
    {
        base.switchState(stateName);
        crossTarget = 0;
        isSolidBody = false;
        isProvoke = false;
        switch (stateName)
        {
            case "Attack_0":
                crossTarget = 1;
                lookAtTarget(targetT);
                if (isBerserk)
                {
                    isSolidBody = true;
                }
                ThisAction = Action.Attack_0;
                break;
            case "Attack_1":
                lookAtTarget(targetT);
                crossTarget = 1;
                if (isBerserk)
                {
                    isSolidBody = true;
                }
                ThisAction = Action.Attack_1;
                break;
            case "Attack_2":
                crossTarget = 1;
                if (isBerserk)
                {
                    isSolidBody = true;
                }
                ThisAction = Action.Attack_2;
                break;
            case "Attack_3":
                lookAtTarget(targetT);
                crossTarget = 1;
                if (isBerserk)
                {
                    isSolidBody = true;
                }
                ThisAction = Action.Attack_3;
                break;
            case "Attack_4":
                crossTarget = 1;
                if (isBerserk)
                {
                    isSolidBody = true;
                }
                ThisAction = Action.Attack_4;
                break;
            case "Attack_5":
                crossTarget = 1;
                if (isBerserk)
                {
                    isSolidBody = true;
                }
                ThisAction = Action.Attack_5;
                break;
            case "Attack_heavy":
                isSolidBody = true;
                crossTarget = 1;
                ThisAction = Action.Attack_heavy;
                break;
            case "Attack_k0":
                ThisAction = Action.Attack_k0;
                break;
            case "AirAttack_0":
                lookAtTarget(targetT);
                crossTarget = 1;
                ThisAction = Action.AirAttack_0;
                break;
            case "AirAttack_1":
                timer = 0f;
                crossTarget = 1;
                if (isBerserk)
                {
                    isSolidBody = true;
                }
                ThisAction = Action.AirAttack_1;
                break;
            case "AirAttack_2":
                crossTarget = 1;
                // The boss is moved to 6 units above the target, where AirAttack_2 hangs before
                // its slam.
                rb.MovePosition(new Vector2(targetT.transform.position.x, targetT.transform.position.y + 6f));
                if (isBerserk)
                {
                    isSolidBody = true;
                }
                ThisAction = Action.AirAttack_2;
                break;
            case "StandForward":
                ThisAction = Action.StandForward;
                break;
            case "HideStandIn":
                FrameSound("fox_move");
                isSolidBody = true;
                if (!noAI)
                {
                    // Random.Range(-1, 1) with ints returns -1 or 0, and Mathf.Sign(0) is 1, so
                    // the offset is -2 or +2. For example, a target at x 10 puts the boss at 8 or
                    // 12.
                    rb.MovePosition(new Vector2(targetT.transform.position.x + Mathf.Sign(Random.Range(-1, 1)) * 2f, rb.position.y));
                }
                ThisAction = Action.HideStandIn;
                break;
            case "HideStandOut":
                FrameSound("fox_move");
                isSolidBody = true;
                ThisAction = Action.HideStandOut;
                break;
            case "HideReadyIn":
                FrameSound("fox_move");
                isSolidBody = true;
                if (!noAI)
                {
                    Vector4 camRange = GameManager.Instance.getCamLRUB();
                    // The x and y components of getCamLRUB serve as the horizontal range for the
                    // random reappearance point.
                    float posX = Random.Range(camRange.x, camRange.y);
                    rb.MovePosition(new Vector2(posX, rb.position.y));
                }
                ThisAction = Action.HideReadyIn;
                break;
            case "HideReadyOut":
                FrameSound("fox_move");
                isSolidBody = true;
                ThisAction = Action.HideReadyOut;
                break;
            case "HideMoveOut":
                crossTarget = 1;
                FrameSound("fox_move");
                // The dash target is fixed here, so a target that moves during HideMoveOut is not
                // followed.
                atkPos = new Vector3(targetT.transform.position.x, transform.position.y, transform.position.z);
                ThisAction = Action.HideMoveOut;
                break;
            case "SetPose":
                lookAtTarget(targetT);
                ThisAction = Action.SetPose;
                break;
            case "Crouch":
                lookAtTarget(targetT);
                ThisAction = Action.Crouch;
                break;
            // Played by deadTask on revival: screen shake, an enlarged air-ring effect played
            // backwards, and a cyan screen flash.
            case "Angry":
                {
                    lookAtTarget(targetT);
                    shakes(10f);
                    GameObject ring = EffectManager.Instance.AddEff("AirRing", col.bounds.center, Quaternion.identity);
                    ring.transform.localScale = new Vector2(3f, 3f);
                    ring.GetComponent<Animator>().Play("AirRingBack");
                    GameManager.Instance.shotScreenFade("#00ffff", 0.02f, 1.01f, false);
                    ThisAction = Action.Angry;
                }
                break;
            case "Idle":
            case "StandToUp":
                // Clearing isHighAtk here drops a pending "挑斩" follow-up. While berserk, idle
                // plays StandToUp and uses Action.StandToUp, which Update handles like Idle.
                isHighAtk = false;
                reSetVaule();
                lookAtTarget(targetT);
                if (isBerserk)
                {
                    anim.Play("StandToUp");
                    ThisAction = Action.StandToUp;
                    break;
                }
                anim.Play("Idle");
                ThisAction = Action.Idle;
                break;
            case "Move":
                lookAtTarget(targetT);
                crossTarget = 1;
                // The walk duration is rolled between moveRTime.x and moveRTime.y; Update keeps
                // the destination until it elapses.
                moveTime = Random.Range(moveRTime.x, moveRTime.y);
                nowMoveTime = Time.time;
                ThisAction = Action.Move;
                break;
            case "JumpUp":
                isSolidBody = true;
                lookAtTarget(targetT);
                FrameSound("fox_move");
                // Stopping by name before starting keeps at most one JumpMove coroutine running
                // when jumps are retriggered.
                StopCoroutine("JumpMove");
                StartCoroutine("JumpMove");
                rb.velocity = new Vector2(0f, autoJumpHigh);
                ThisAction = Action.JumpUp;
                break;
            case "JumpFall":
                isSolidBody = true;
                lookAtTarget(targetT);
                ThisAction = Action.JumpFall;
                break;
            case "Landed":
                // Only a landing that getCombo reports as combo "3" allows the post-landing taunt.
                if (getCombo() == "3")
                {
                    isProvoke = true;
                }
                ThisAction = Action.Landed;
                break;
            case "Hurt0":
                setOrder(targetT, -1);
                // The dodge chance is rolled once when the hurt state starts, and only while
                // berserk.
                if (isBerserk && Random.value < hurtDodgePer)
                {
                    canDodge = true;
                }
                else
                {
                    canDodge = false;
                }
                ThisAction = Action.Hurt0;
                break;
            case "HurtAir":
                setOrder(targetT, -1);
                if (isBerserk && Random.value < hurtDodgePer)
                {
                    canDodge = true;
                }
                else
                {
                    canDodge = false;
                }
                ThisAction = Action.HurtAir;
                break;
            case "Stiff":
                ThisAction = Action.Stiff;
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
                // Starts the lying-down clock that FallDown and Dead compare against lieTime.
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
                reSetVaule();
                ThisAction = Action.GetUp;
                break;
        }
    }

    public override void hitBoxOnEnable(Action _thisAction)
    {
        // mySK is reset first, so Attack_6, Attack_k1 and Attack_k1_2 keep whatever reSetSkillInfo
        // leaves.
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
            case Action.Attack_4:
                mySK = mySkList.Attack_4;
                break;
            case Action.Attack_5:
                mySK = mySkList.Attack_5;
                break;
            case Action.Attack_heavy:
                mySK = mySkList.Attack_heavy;
                break;
            case Action.Attack_k0:
                mySK = mySkList.Attack_k0;
                break;
            case Action.Attack_6:
            case Action.Attack_k1:
            case Action.Attack_k1_2:

                break;
            case Action.AirAttack_0:
                mySK = mySkList.AirAttack_0;
                break;
            case Action.AirAttack_1:
                mySK = mySkList.AirAttack_1;
                break;
            case Action.AirAttack_2:
                mySK = mySkList.AirAttack_2;
                break;
        }
    }

    public override void loadSkill()
    {
        // Each call builds a fresh skill list. Damage is stored as negative values per mode, and
        // Normal and Hard share one set. Attack_5 and Attack_k0 keep the values from
        // Skill_BossBloodFox in every mode.
        mySkList = new Skill_BossBloodFox();
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                mySkList.Attack_0.atkDamage = -20;
                mySkList.Attack_1.atkDamage = -20;
                mySkList.Attack_2.atkDamage = -20;
                mySkList.Attack_3.atkDamage = -15;
                mySkList.Attack_4.atkDamage = -15;
                mySkList.Attack_heavy.atkDamage = -15;
                mySkList.AirAttack_0.atkDamage = -15;
                mySkList.AirAttack_1.atkDamage = -15;
                mySkList.AirAttack_2.atkDamage = -15;
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                mySkList.Attack_0.atkDamage = -22;
                mySkList.Attack_1.atkDamage = -22;
                mySkList.Attack_2.atkDamage = -22;
                mySkList.Attack_3.atkDamage = -18;
                mySkList.Attack_4.atkDamage = -18;
                mySkList.Attack_heavy.atkDamage = -25;
                mySkList.AirAttack_0.atkDamage = -18;
                mySkList.AirAttack_1.atkDamage = -18;
                mySkList.AirAttack_2.atkDamage = -18;
                break;
            case gameMode.Expert:
                mySkList.Attack_0.atkDamage = -25;
                mySkList.Attack_1.atkDamage = -25;
                mySkList.Attack_2.atkDamage = -25;
                mySkList.Attack_3.atkDamage = -20;
                mySkList.Attack_4.atkDamage = -20;
                mySkList.Attack_heavy.atkDamage = -30;
                mySkList.AirAttack_0.atkDamage = -20;
                mySkList.AirAttack_1.atkDamage = -20;
                mySkList.AirAttack_2.atkDamage = -20;
                break;
        }
        // The public fields of Skill_BossBloodFox are found by reflection and passed with the list
        // to analyzeSkill. Field order and naming therefore matter to that method.
        FieldInfo[] fs = typeof(Skill_BossBloodFox).GetFields();
        analyzeSkill(mySkList, fs);
    }

    protected override void onDead()
    {
        // The isDead guard makes repeated calls from the Update states within one death harmless.
        if (isDead)
        {
            return;
        }
        StopCoroutine("berserkMe");
        isDead = true;
        // First death: the boss is moved to the "OutPlace" layer so it stops taking hits, and its
        // material is greyed out. deadTask undoes this after lieTime. Second death goes to
        // base.onDead and onDeadEnemy(true).
        if (!isRevive)
        {
            playDieSound(1f);
            hurtBox.gameObject.layer = LayerMask.NameToLayer("OutPlace");
            gameObject.layer = LayerMask.NameToLayer("OutPlace");
            render.sharedMaterial.SetFloat("_Value", 0.5f);
            render.sharedMaterial.SetFloat("_Saturation", 0f);
            makeDeathCapture(0, 0, 80, 100);
        }
        else
        {
            base.onDead();
            onDeadEnemy(true);
        }
    }

    /// <summary>
    /// On the first pass this revives the boss: it plays Angry, restores the hit layers and
    /// material, refills hp through setValue and starts berserkMe. It then sets isRevive, and
    /// clears isDead so onDead can run again. Only the second call reaches base.deadTask.
    /// </summary>
    protected override void deadTask()
    {
        if (!isRevive)
        {
            setAnim("Angry", true);
            hurtBox.gameObject.layer = LayerMask.NameToLayer("HurtBox");
            gameObject.layer = LayerMask.NameToLayer("Enemies");
            reSetMaterialValue();
            setValue("hp", this.maxHp);
            StartCoroutine("berserkMe");
            isRevive = true;
            isDead = false;
            return;
        }
        base.deadTask();
    }

    public override void isHitTarget(Collider2D[] hitTargets, AttackInfo atkInfo)
    {
        // The attack name must match "挑斩" exactly. Hits on anything other than targetT are
        // ignored.
        if (hitTargets.Length != 0 && atkInfo.atkName == "挑斩")
        {
            foreach (var item in hitTargets)
            {
                if (item.gameObject == targetT)
                {
                    isHighAtk = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns one skill name picked at random among those whose hit box currently overlaps the
    /// target, or "" for none. It may trigger JumpUp itself when a building is ahead. Oil drums
    /// ahead can be attacked with skillName[0] or [1], since the int upper bound is exclusive. t
    /// gates the whole attempt. A target in FallDown, GetUp or Revive is never attacked.
    /// </summary>
    private string goSkill(float t, int[] airSkillRange = null)
    {
        var buildingAhead = moveTouchTarget(LayerMask.GetMask("Building"), 0.9f);
        if (buildingAhead && Random.value < jumpPrecent)
        {
            setAnim("JumpUp");
            return "";
        }
        else if (buildingAhead && buildingAhead.tag == "OilDrum" && Random.value < beatPrecent)
        {
            return skillName[Random.Range(0, 2)];
        }
        if (Random.value > t)
        {
            return "";
        }
        // Without an index list, no skill is tried while airborne.
        if (inAir && airSkillRange == null)
        {
            return "";
        }
        if (targetTSC.MyAction == Action.FallDown || targetTSC.MyAction == Action.GetUp || targetTSC.MyAction == Action.Revive)
        {
            return "";
        }
        List<string> allRangeSk = new List<string>();
        if (airSkillRange != null)
        {
            for (int j = 0; j < airSkillRange.Length; j++)
            {
                int i = airSkillRange[j];
                // The test box begins at the collider centre, is shifted half its width plus
                // skillDisStart in the facing direction, and is skillDis wide. For example, centre
                // x 0, facing 1, skillDis 2 and skillDisStart 0.5 give a box centred at 1.5 that
                // spans 0.5 to 2.5.
                var hitBoxX = col.bounds.center.x + skillDis[i] * 0.5f * facing;
                var hitBoxY = col.bounds.center.y;
                var boxSizeY = col.bounds.size.y;
                Vector2 boxCenter = new Vector2(hitBoxX + skillDisStart[i] * facing, hitBoxY + skillDisYStart[i]);
                Vector2 boxSize = new Vector2(skillDis[i], boxSizeY * skillDisYScale[i]);

                if (Physics2D.OverlapBoxAll(boxCenter, boxSize, 0f, (int)targetMask).Length != 0 && Random.value <= skillChance[i])
                {
                    allRangeSk.Add(skillName[i]);
                }
            }
        }
        else
        {
            for (int i = 0; i < skillName.Length; i++)
            {
                var hitBoxX = col.bounds.center.x + skillDis[i] * 0.5f * facing;
                var hitBoxY = col.bounds.center.y;
                var boxSizeY = col.bounds.size.y;
                Vector2 boxCenter = new Vector2(hitBoxX + skillDisStart[i] * facing, hitBoxY + skillDisYStart[i]);
                Vector2 boxSize = new Vector2(skillDis[i], boxSizeY * skillDisYScale[i]);

                var hitInfo = Physics2D.OverlapBoxAll(boxCenter, boxSize, 0f, (int)targetMask);
                if (hitInfo.Length != 0 && Random.value <= skillChance[i] && targetTSC.MyAction != Action.FallDown)
                {
                    // In the ground pass, air attacks are never chosen. Attack_heavy needs berserk
                    // and a result of 0 from checkBarrier for its box.
                    switch (skillName[i])
                    {
                        case "AirAttack_0":
                        case "AirAttack_1":
                        case "AirAttack_2":
                            continue;
                        case "Attack_heavy":
                            if (checkBarrier(new Vector2(hitBoxX, hitBoxY + skillDisYStart[i]), boxSize, hitInfo, buildingMask) > 0
                                || isBerserk == false)
                            {
                                continue;
                            }
                            else
                            {
                                allRangeSk.Add(skillName[i]);
                            }
                            break;
                        default:
                            allRangeSk.Add(skillName[i]);
                            break;
                    }
                }
            }
        }
        if (allRangeSk.Count <= 0)
        {
            return "";
        }
        // Every in-range skill that passed its own skillChance roll has an equal chance to be
        // chosen.
        return allRangeSk[Random.Range(0, allRangeSk.Count)];
    }

    public override void onHurt(AttackInfo atkInfo)
    {
        // A hit from a "lightBall" weapon makes the boss vanish with chance 0.2, rising to 0.4
        // while berserk. A "superAtk" parameter removes the armour flag for the current state.
        float per = 1f;
        if (isBerserk)
        {
            per = 0.4f;
        }
        else
        {
            per = 0.2f;
        }

        if (atkInfo.weaponType == "lightBall" && Random.value <= per)
        {
            setAnim("HideReadyOut");
        }

        if (atkInfo.otherParam != null)
        {
            if ((string)atkInfo.otherParam[0] == "superAtk")
            {
                isSolidBody = false;
            }
        }
    }

    /// <summary>
    /// Runs for as long as it is not stopped: stopSignal is never raised, so the loop only ends when
    /// onDead calls StopCoroutine("berserkMe") or the object is disabled. Each frame it adds 0.2 to
    /// glowPhase and pulses the shader "_Value" between 0.8 and 2.8. For example, glowPhase 2.4 gives
    /// PingPong 1.6, so the value is 2.4.
    /// </summary>
    IEnumerator berserkMe()
    {
        float stopSignal = -1f;
        // Setting isBerserk here switches on the second-phase behaviour in the other methods:
        // attack armour, hurt dodges, the StandToUp idle, a sure vanish after getting up, and
        // Attack_heavy becoming available.
        isBerserk = true;
        float glowPhase = 0f;
        //给一些强化
        defaultAnimSpeed = 1.2f;
        moveSpeed = defaultMoveSpeed * 1.2f;

        while (stopSignal < 0f)
        {
            glowPhase = glowPhase + 0.2f;
            render.color =GameManager.Instance.setColor_16("#67F7FF");
            // PingPong over a length of 2 plus 0.8 keeps "_Value" between 0.8 and 2.8; at 0.2 per
            // frame one full pulse takes 20 frames.
            var glowValue = Mathf.PingPong(glowPhase, 2f) + 0.8f;
            render.sharedMaterial.SetFloat("_Value", glowValue);
            yield return null;
        }
    }
}
