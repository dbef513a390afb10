/*
 * Runs one lion enemy as a frame-driven state machine keyed on ThisAction. Update decides what to
 * do next (attack, walk, turn, recover, die) and FixedUpdate moves the Rigidbody2D for movement
 * and airborne states. Both hand off through setAnim, which leads to switchState setting
 * ThisAction and per-state flags. goSkill picks an attack by probing hit boxes in front of the
 * lion, and hitBoxOnEnable binds that attack's data from the Skill_Lion list that loadSkill built
 * for the current difficulty.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 狮子AI
/// </summary>
public class E_Lion : CharacterBase
{
    /// <summary>
    /// Per-instance attack table, filled by loadSkill during Awake and read by hitBoxOnEnable
    /// whenever the hit box activates.
    /// </summary>
    Skill_Lion mySkList;

    /// <summary>
    /// Registration follows the enable state, so a disabled or destroyed lion drops out of
    /// GameManager.EnemyBox.
    /// </summary>
    private void OnEnable()
    {
        //添加
        GameManager.EnemyBox.Add(this);

    }
    private void OnDisable()
    {
        //移除
        GameManager.EnemyBox.Remove(this);
    }

    /// <summary>
    /// Sets up camp, speed, full hp and sound/animation name lists before loadSkill, which reads
    /// GameManager.Instance, so that manager must already exist when the lion awakes.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ThisCamp = Camp.Enemy;
        moveSpeed = defaultMoveSpeed;
        ThisAction = Action.Idle;
        hp = maxHp;
        hurtAnimList = new string[] { "Hurt0" };
        hurtSoundList = new string[] { "e4_hurt0" };
        dieSoundList = new string[] { "e4_die0" };
        atkSoundList = new string[] { "e4_atk0" };
        loadSkill();
        loadProp();
    }


    protected override void Start()
    {
        base.Start();
        targetMask = playerMask;
        // The child objects HpBar, HurtBox, HitBox and Body must exist under this transform, or
        // the lookups below fail on null.
        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
        myHpBar.initBar(hp, maxHp);
        // This is a global Physics2D setting, so it changes every 2D query in the scene, not just
        // this lion's own checks.
        Physics2D.queriesStartInColliders = false;
        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        // Each lion gets its own material instance, so setting _Value below tints only this lion.
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;
        render.sharedMaterial.SetFloat("_Value", shader_Value);
        lookAtTarget(targetT);
        afterStart();

    }

    protected override void Update()
    {
        base.Update();
        //悬浮窗层级=模型层级-1
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.canvas != null)
        {
            // Keeps the health bar canvas one sorting step below the sprite, so it follows the
            // lion's dynamic ordering.
            myHpBar.canvas.sortingOrder = render.sortingOrder - 1;

        }

        switch (ThisAction)
        {
            case Action.Attack_0:
                // Attack clips return to Idle once clipTime reaches 1 and _Act is set; Attack_1
                // instead waits on landing in FixedUpdate.
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                };
                break;

            // Idle is the decision state: death check, turning to face the target, trying an
            // attack, and then possibly choosing a walk spot.
            case Action.Idle:
                {
                    //无AI
                    if (noAI) return;
                    // Idle calls onDead every frame hp stays at zero or below, but the isDead
                    // guard in onDead makes the repeats harmless.
                    if (hp <= 0)
                    {
                        onDead();
                        setAnim("Dead", true);
                        return;
                    }


                    // True when the lion faces away from the target, for example facing 1 while
                    // standing to its right, so SetPose turns it around.
                    if ((facing > 0 && transform.position.x > targetT.transform.position.x)
                        ||
                        (facing < 0 && transform.position.x < targetT.transform.position.x))
                    {
                        setAnim("SetPose", true);
                    }
                    checkInAir();
                    dynamicOrder(targetT);
                    // goSkill may itself start a jump and return an empty name, in which case
                    // neither branch below runs this frame.
                    releaseSkill = goSkill(attackChance);
                    if (releaseSkill != "")
                    {
                        setOrder(targetT, 1);
                        setAnim(releaseSkill);
                    }
                    else if (clipTime > 2f && Random.value <= moveChance)
                    {

                        float moveX = createMoveX(targetT, roundX.x, roundX.y);
                        targetPos = new Vector2(moveX, transform.position.y);
                        // A spot within 0.5 of the current x is not worth walking to, so the lion
                        // stays idle and rolls again next frame.
                        if (Mathf.Abs(transform.position.x - moveX) < 0.5f)
                        {
                            return;
                        }
                        // behindL and behindR are true when the chosen spot lies behind the lion, so
                        // walking away is allowed even while touching the target.
                        bool behindL = (facing == -1f && transform.position.x < moveX);
                        bool behindR = (facing == 1f && transform.position.x > moveX);
                        // While touching the target, only walking away from it is allowed; when
                        // not touching, any spot is accepted.
                        if (moveTouchTarget(targetMask) && (behindL || behindR))
                        {
                            setAnim("Move");
                        }
                        else if (!moveTouchTarget(targetMask))
                        {
                            setAnim("Move");
                        }
                    }
                };
                break;
            case Action.Move:
                {
                    //无AI
                    if (noAI) return;
                    checkInAir();
                    dynamicOrder(targetT);
                    // An attack can interrupt walking at any frame, with the same rule as in Idle.
                    releaseSkill = goSkill(attackChance);
                    if (releaseSkill != "")
                    {
                        setOrder(targetT, 1);
                        setAnim(releaseSkill);
                        break;
                    }
                    // Once the random moveTime from switchState has run out, the lion picks a new
                    // spot. It always does so if more than 3 units from the target in x, otherwise
                    // only on a moveChance roll, and else it stops.
                    if (Time.time - nowMoveTime >= moveTime)
                    {
                        if (UnityEngine.Random.value <= moveChance || UnityEngine.Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3)
                        {
                            float moveX = createMoveX(targetT, roundX.x, roundX.y);
                            targetPos = new Vector2(moveX, transform.position.y);
                            lookAtTarget(targetT);
                            nowMoveTime = Time.time;
                        }
                        else
                        {
                            setAnim("Idle", true);
                        }

                    }
                };
                break;
            case Action.Hurt0:
            case Action.Hurt1:
                // While hurt, the lion keeps facing the target and leaves the state through
                // checkHurt once _Act is set.
                if (_Act)
                {
                    lookAtTarget(targetT);
                    checkHurt();
                }
                break;

            case Action.Stiff:
                if (clipTime >= 2f && _Act)
                {
                    setAnim("Idle", true);
                }
                break;
            case Action.FallFly:
                // Leaves the launched state only when grounded and clipTime is past 2. Death
                // during the launch is processed here, but the Dead animation is left to the
                // falling chain.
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
            case Action.HurtAir:
                if (hp <= 0)
                {
                    onDead();
                }
                break;
            case Action.FallDown:
                // FallDown leaves at once on the next frame, to Dead or to Idle depending on hp.
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead", true);
                }
                else
                {
                    setAnim("Idle", true);
                }

                break;
            case Action.Dead:
                // The GameObject is destroyed after the death clip, which also runs OnDisable and
                // removes it from EnemyBox.
                if (clipTime >= 1f && _Act)
                {
                    Destroy(gameObject);
                }
                break;

            case Action.Landed:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle", true);
                }
                break;

            case Action.GetUp:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle", true);
                }
                break;

            case Action.SetPose:
                if (clipTime >= 1f && _Act)
                {
                    //设置成这样是为了destoryImage的话,能继承localScale.x=-100
                    transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
                    setAnim("Idle", true);
                }
                break;

            case Action.GetUpRoll:
                break;
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        switch (ThisAction)
        {
            #region Move

            case Action.Move:
                // On a slope with horizontal speed below 1 the speed is boosted five times, for
                // example a defaultMoveSpeed of 2 becomes 10, to climb past the stall.
                if (isSlope && Mathf.Abs(rb.velocity.x) < 1)
                {
                    moveSpeed = defaultMoveSpeed * 5;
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

                // Arrival tolerance is 0.1, tighter than the 0.5 minimum distance used when
                // picking the spot in Update.
                if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f)
                {
                    setAnim("Idle");
                }


                //设置成idle,帧绘制了player
                bool aheadL = (facing == -1f && transform.position.x > targetPos.x);
                bool aheadR = (facing == 1f && transform.position.x < targetPos.x);
                // Stops when touching the target while the destination still lies ahead, so the
                // lion does not push into the player.
                if (moveTouchTarget(targetMask) && (aheadL || aheadR))
                {
                    setAnim("Idle");
                }

                break;
            #endregion
            #region 空中下落,受伤击飞  按键起跳
            case Action.JumpUp:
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
                {
                    // Upward launch speed is capped at 5, and the switch to FallFly2 happens as
                    // soon as vertical velocity turns negative.
                    if (rb.velocity.y > 5)
                    {
                        rb.velocity = new Vector2(rb.velocity.x, 5);

                    }
                    if (rb.velocity.y < 0)
                    {
                        setAnim("FallFly2");
                    }
                }
                break;

            case Action.FallFly2:
                checkLand();
                break;
            case Action.HurtAir:
                checkLand();
                break;
            #endregion
            case Action.Attack_1:
                // Attack_1 only looks for ground after clipTime passes 0.5 and the body is
                // falling, so the take-off frame does not count as landing.
                if (clipTime > 0.5f && _Act && rb.velocity.y < 0)
                {
                    checkLand();
                }
                break;
        }
    }

    /// <summary>
    /// 状态机
    /// </summary>
    /// <param name="stateName"></param>
    protected override void switchState(string stateName)
    {
        base.switchState(stateName);
        // Both flags are cleared before every state change, so only the attack states leave
        // isSolidBody true and only attacks and Move set crossTarget to 1. A state name not listed
        // below keeps the cleared flags and the old ThisAction.
        crossTarget = 0;
        isSolidBody = false;
        switch (stateName)
        {
            case "Attack_0":
                crossTarget = 1;
                isSolidBody = true;
                ThisAction = Action.Attack_0;
                break;
            case "Attack_1":
                crossTarget = 1;
                isSolidBody = true;
                ThisAction = Action.Attack_1;
                break;
            case "Idle":
                reSetVaule();
                ThisAction = Action.Idle;
                break;
            case "Move":
                crossTarget = 1;
                // Picks how long this walk lasts, within moveRTime, and stamps the start; the Move
                // case in Update compares against both.
                moveTime = Random.Range(moveRTime.x, moveRTime.y);
                nowMoveTime = Time.time;
                ThisAction = Action.Move;
                break;
            case "SetPose":
                ThisAction = Action.SetPose;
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
                // Hurt and launch states use setOrder with -1, while attacks use 1 from Update.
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
            // Enters FallDown without stamping nowLieTime, unlike the plain FallDown entry.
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
        // Skill info is reset first, so for any action other than the two attacks mySK keeps
        // whatever reSetSkillInfo left.
        reSetSkillInfo();
        switch (_thisAction)
        {
            case Action.Attack_0:
                mySK = mySkList.Attack_0;
                break;
            case Action.Attack_1:
                mySK = mySkList.Attack_1;
                break;
        }
    }

    protected override void onDead()
    {
        // Guards against repeated calls, since several Update states call onDead on every frame
        // that hp stays at zero or below.
        if (isDead) return;
        isDead = true;
        base.onDead();

        onDeadEnemy(true);
    }
    protected override void deadTask()
    {
        base.deadTask();
    }

    public override void loadSkill()
    {
        // Damage is stored as negative values and raised with difficulty; Normal and Hard share
        // values, and any other mode keeps the Skill_Lion defaults.
        mySkList = new Skill_Lion();
        //根据游戏难度加载伤害
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                {
                    mySkList.Attack_0.atkDamage = -10;
                    mySkList.Attack_1.atkDamage = -12;
                    break;
                }
            case gameMode.Normal:
            case gameMode.Hard:
                {
                    mySkList.Attack_0.atkDamage = -12;
                    mySkList.Attack_1.atkDamage = -14;
                    break;
                }
            case gameMode.Expert:
                {
                    mySkList.Attack_0.atkDamage = -16;
                    mySkList.Attack_1.atkDamage = -18;
                    break;
                }
        }


        // The public fields of Skill_Lion are collected by reflection and passed with the filled
        // instance to analyzeSkill.
        FieldInfo[] myFields = typeof(Skill_Lion).GetFields();//得到类对象中所有的字段组成的数组
        analyzeSkill<Skill_Lion>(mySkList, myFields);
    }


    /// <summary>
    /// Returns the name of the attack to use, or an empty string for none; t is the chance of
    /// trying an attack at all this frame.
    /// </summary>
    string goSkill(float t)
    {
        // The result is tested for truth and its tag is read, so it stands for whatever
        // Building-layer object the lion is pressed against.
        var touchBuilding = moveTouchTarget((LayerMask)LayerMask.GetMask("Building"));
        if (touchBuilding && Random.value < jumpPrecent)
        {
            // Starting the jump stops every coroutine on this component first. The string form
            // needs a coroutine method named JumpMove on this object.
            StopAllCoroutines();
            StartCoroutine("JumpMove");
            setAnim("JumpUp");
            return "";
        }
        else if (touchBuilding && touchBuilding.tag == "OilDrum" && Random.value < beatPrecent)
        {
            return skillName[Random.Range(0, 2)];
        }

        if (Random.value > t)
        {
            return "";
        }
        if (inAir)
        {
            return "";
        }
        //被抓就不放
        if (targetTSC.MyAction == Action.FallDown || targetTSC.MyAction == Action.GetUp || targetTSC.MyAction == Action.Revive)
        {
            return "";
        }

        List<string> canRelease = new List<string>();
        for (int i = 0; i < skillName.Length; i++)
        {
            // The box is centred half its width ahead along facing and shifted by skillDisStart.
            // For example, a centre x of 0, skillDis 2, skillDisStart 0.5 and facing 1 give a box
            // from 0.5 to 2.5.
            float centerX = col.bounds.center.x + skillDis[i] / 2 * facing;
            float centerY = col.bounds.center.y;
            float colHeight = col.bounds.size.y;

            Vector2 start = new Vector2(centerX + skillDisStart[i] * facing, centerY + skillDisYStart[i]);
            Vector2 size = new Vector2(skillDis[i], colHeight * skillDisYScale[i]);
            // Each skill in range rolls its own skillChance, and one of the passing skills is then
            // picked at random.
            if (Physics2D.OverlapBoxAll(start, size, 0f, targetMask).Length != 0 && Random.value <= skillChance[i])
            {
                canRelease.Add(skillName[i]);
            }
        }
        return canRelease.Count > 0 ? canRelease[Random.Range(0, canRelease.Count)] : "";
    }

    public override void onHurt(AttackInfo atkInfo)
    {
        //处理超必杀
        if (atkInfo.otherParam != null && (string)atkInfo.otherParam[0] == "superAtk")
        {
            isSolidBody = false;
        }
    }
}
