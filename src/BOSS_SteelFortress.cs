/*
 * Runs an enemy boss as a state machine keyed on ThisAction. Awake and Start set up its camp,
 * health bar, hit boxes, its own HSV material and the damage of its skills for the selected game
 * mode. Each frame, Update decides the next state from animation progress (clipTime, _Act) and AI
 * rolls, and FixedUpdate applies the movement of the current state. switchState does the setup for
 * each state name that setAnim receives. Below 30% health a looping coroutine tints and speeds up
 * the boss until death calls delBerserk. The file also declares Skill_BossBloodFox, a set of
 * SkillInfo presets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗机核心
/// </summary>
public class BOSS_SteelFortress : CharacterBase
{
    /// <summary>
    /// Built fresh in loadSkill with damage set by game mode; hitBoxOnEnable copies its melee
    /// entries into mySK, and Shoot hands its Bullet entry to each spawned bullet.
    /// </summary>
    private Skill_SteelFortress mySkList;

    /// <summary>
    /// Shoot spawns one pooled bullet at shootPos and one at shootPos2 each call, both with the
    /// same direction.
    /// </summary>
    [Header("射击点")]
    public Transform shootPos;
    public Transform shootPos2;
    /// <summary>
    /// Vertical part of the bullet direction (facing, shootAngle) before it is normalized. Example:
    /// facing 1 with shootAngle -0.5 normalizes to about (0.894, -0.447), roughly 26.6° below
    /// horizontal.
    /// </summary>
    float shootAngle;
    /// <summary>
    /// Copied into shootAngle whenever the StandForward state begins, so each volley starts from
    /// the same downward aim.
    /// </summary>
    float startAngle = -0.5f;
    /// <summary>
    /// OnEnable adds this boss to GameManager.EnemyBox and OnDisable removes it, so the box tracks
    /// the boss exactly while it is enabled.
    /// </summary>
    void OnEnable()
    {
        GameManager.EnemyBox.Add(this);
    }
    void OnDisable()
    {
        GameManager.EnemyBox.Remove(this);
    }
    /// <summary>
    /// base.Awake runs first, and the fields set here are then read by Start and Update. The boss
    /// always starts on the enemy camp, at full health, idle and at default speed.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ThisCamp = Camp.Enemy;

        moveSpeed = defaultMoveSpeed;
        ThisAction = Action.Idle;

        hp = maxHp; //血量

        //受击动画
        hurtAnimList = new string[]
        {
            "Hurt0",
        };

        //受击
        hurtSoundList = new string[]
        {
            "ironBreak",
        };

        //死亡
        dieSoundList = new string[]
        {
            "NON",
        };

        //攻击音效
        atkSoundList = new string[]
        {
            "NON",
        };

        // Skills load before props, and loadSkill needs GameManager.Instance to exist already
        // because it reads selectGameMode.
        loadSkill();
        loadProp();
    }
    protected override void Start()
    {
        base.Start();
        // The player mask becomes the target for goSkill's range boxes and for every
        // moveTouchTarget check in the Idle and Move states.
        targetMask = playerMask;

        // An assigned hpbarObj is used only if it carries a BarSet. Otherwise the fallback needs a
        // child named "HpBar" with a BarSet, because its result is used without a null check.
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


        // A global Physics2D setting: queries that begin inside a collider no longer report that
        // collider. This affects every 2D query in the scene, not only this boss.
        Physics2D.queriesStartInColliders = false;
        // The children "HurtBox", "HitBox" and "Body" must exist. HitBox and Body also need their
        // components, because the results are used directly.
        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        // Each boss builds its own material from the SetHSV shader. The later _Value and _PosX
        // writes in shakeMe, berserkMe and here then act on this instance.
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;
        render.sharedMaterial.SetFloat("_Value", shader_Value);

        // Faces the target before afterStart, so the boss does not open its first Idle frame
        // turned away and trigger SetPose at once.
        lookAtTarget(targetT);
        afterStart();
    }
    protected override void Update()
    {
        base.Update();

        // Keeps a floating health bar one sorting step under the sprite, for example sprite order
        // 10 gives canvas order 9. A bar named "BossHpbar" is left as it is.
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.name != "BossHpbar")
        {
            if (myHpBar.canvas != null)
            {
                myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
            }
        }

        // Most action states wait for clipTime to reach 1 with _Act set and then return to Idle.
        // AI decisions are made only in Idle and Move.
        switch (ThisAction)
        {
            //原地攻击
            case Action.Attack_0:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            //原地攻击
            case Action.Attack_1:
                // In the 0.8–1 part of Attack_1 the roll repeats every frame: up to 0.2 chains
                // into Attack_0, 0.2–0.4 into Attack_2, and the rest keep going. A chain changes
                // ThisAction, which ends the rolling.
                if (clipTime >= 0.8f && clipTime < 1f)
                {
                    float myRN = Random.value;
                    if(myRN <= 0.2f)
                    {
                        setAnim("Attack_0");
                    }
                    else if(myRN <= 0.4f)
                    {
                        setAnim("Attack_2");
                    }
                }              
                else if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;

            //原地攻击 
            case Action.Attack_2:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            //原地攻击 
            case Action.StandForward:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            //AI思考状态 ------------------------------------------
            case Action.Idle:
                // With noAI set, Idle does nothing, which also skips the death check in this
                // state.
                if (noAI) break;
                //血量归零
                if (hp <= 0)
                {
                    //进入死亡状态
                    onDead();
                    // onDead runs first and sets isDead, so later hp checks in the falling states
                    // call it without repeating the base death logic.
                    setAnim("Dead", true);
                    break;
                }

                //重置自身朝向
                if ((facing > 0 && transform.position.x > targetT.transform.position.x) || (facing < 0 && transform.position.x < targetT.transform.position.x))
                {
                    // Facing right with the target on the left, or facing left with it on the
                    // right, starts SetPose. SetPose flips localScale.x when its clip ends.
                    setAnim("SetPose", true);
                }

                checkInAir();

                dynamicOrder(targetT);

                // goSkill returns "" both when no skill fits and when it has already started a
                // jump itself, so only a non-empty name is played here.
                releaseSkill = goSkill(attackChance);

                if (releaseSkill != "")
                {
                    // Attacking passes 1 to setOrder, while the hurt states in switchState pass
                    // -1.
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                }
                else if (clipTime > 1 && Random.value <= moveChance)
                {
                    // Picks a destination x from the roundX range around the target. Distances
                    // under 0.5 are not worth walking and keep the boss idle.
                    float moveToX = createMoveX(targetT, roundX.x, roundX.y, false);
                    targetPos = new Vector2(moveToX, transform.position.y);

                    if (Mathf.Abs(transform.position.x - moveToX) < 0.5f) break;
                    // behindL and behindR mean the destination lies opposite the facing. With the
                    // target touching within 0.9 ahead, the boss walks only away from it.
                    // Otherwise it walks freely.
                    bool behindL = facing == -1 && transform.position.x < moveToX;
                    bool behindR = facing == 1 && transform.position.x > moveToX;
                    if ((moveTouchTarget(targetMask, 0.9f) && behindL) || (moveTouchTarget(targetMask, 0.9f) && behindR))
                    {
                        setAnim("Move");
                    }
                    else
                    {
                        if (!moveTouchTarget(targetMask, 0.9f))
                        {
                            setAnim("Move");
                        }
                    }
                }
                break;
            #region 走
            // In Move, moveSpeed is recomputed each frame. On a slope with horizontal speed under
            // 1 it is five times the default (default 2 gives 10), to push up the incline.
            case Action.Move:
                if (noAI) break;

                if (isSlope && Mathf.Abs(rb.velocity.x) < 1)
                {
                    //上坡
                    moveSpeed = defaultMoveSpeed * 5;
                }
                else
                {
                    moveSpeed = defaultMoveSpeed;
                }

                checkInAir();

                dynamicOrder(targetT);

                // Skills may interrupt a walk the same way they start from Idle. The
                // setOrder/setAnim pair leaves Move at once.
                releaseSkill = goSkill(attackChance);

                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                    break;
                }

                if (noAI) break;
                //行走时间到了
                if (Time.time - nowMoveTime >= moveTime)
                {
                    // When the stretch set in switchState("Move") runs out, the boss either picks
                    // a new destination (rolled chance, or forced when the target is more than 5
                    // units away in x) or stops in Idle.
                    if (Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 5)
                    {
                        float moveToX = createMoveX(targetT, roundX.x, roundX.y, false);
                        targetPos = new Vector2(moveToX, transform.position.y);
                        lookAtTarget(targetT);
                        nowMoveTime = Time.time;
                        // Returning keeps the Move state with a new destination and a new stretch.
                        return;
                    }
                    else
                    {
                        setAnim("Idle", true);
                    }
                }
                break;
            #endregion
            #region 被攻击
            // Both hurt states wait for _Act and then face the attacker before checkHurt decides
            // what follows.
            case Action.Hurt0:
            case Action.Hurt1:
                if (_Act)
                {
                    lookAtTarget(targetT);
                    checkHurt();
                }
                break;
            // Stiff lasts two full clip lengths (clipTime 2) before returning to Idle.
            case Action.Stiff:
                if (clipTime >= 2f && _Act)
                {
                    setAnim("Idle", true);
                }
                break;
            // FallFly returns to Idle only once grounded and past clipTime 2. A health of zero
            // calls onDead here without playing Dead.
            case Action.FallFly:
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
                break;
            // Lying time is measured from nowLieTime. switchState sets it for "FallDown" but not
            // for "FallDown_noParam", which keeps whatever stamp was there before.
            case Action.FallDown:
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead", true);
                }
                else
                {
                    if (Time.time - nowLieTime >= lieTime)
                    {
                        if (!isDead)
                        {
                            //躺累了起身
                            setAnim("GetUp", true);
                        }
                    }
                }
                break;
            #endregion
            #region 死亡
            // During 0.5–1 of the Dead clip the color moves 5% of the way toward the dark red each
            // frame, so after 20 frames about 0.95^20 ≈ 36% of the gap remains. The fade depends
            // on frame rate.
            case Action.Dead:
                if (clipTime >= 0.5f && clipTime < 1)
                {
                    render.color = Color.Lerp(render.color, GameManager.Instance.setColor_16("#7B4141"), 0.05f);
                }
                else if (clipTime >= 1f && _Act)
                {
                    deadTask();
                }
                break;
            #endregion
            #region 起身
            case Action.GetUp:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle", true);
                }
                break;
            #endregion
            #region 转身
            // The flip happens only at the end of the turn clip, so the sprite keeps its old side
            // while SetPose plays.
            case Action.SetPose:
                if (clipTime >= 1f && _Act)
                {
                    transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
                    setAnim("Idle", true);
                }
                break;
            #endregion
            #region 落地
            case Action.Landed:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle", true);
                }
                break;
                #endregion
        }
    }
    /// <summary>
    /// Melee attacks lunge in two phases via MoveX: 6 then 5 for Attack_0 and Attack_1, and 8 then
    /// 6 for Attack_2, over clipTime 0.3–0.6 and 0.6–1.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        switch (ThisAction)
        {
            case Action.Attack_0:
            case Action.Attack_1:
                if (clipTime >= 0.3f && clipTime < 0.6f)
                {
                    MoveX(6);
                }
                else if (clipTime >= 0.6f && clipTime < 1f)
                {
                    MoveX(5);
                }
                break;
            case Action.Attack_2:
                if (clipTime >= 0.3f && clipTime < 0.6f)
                {
                    MoveX(8);
                }
                else if (clipTime >= 0.6f && clipTime < 1f)
                {
                    MoveX(6);
                }
                break;

            //走
            case Action.Move:
                // The sign of the horizontal velocity is chosen every physics step toward
                // targetPos, and the vertical velocity is kept so gravity still acts.
                if (noAI) break;
                //节点移动
                if (transform.position.x > targetPos.x)
                {
                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                }
                else
                {
                    rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                }

                // Arriving within 0.1 of the destination ends the walk. The 0.1 band stops the
                // boss from flipping velocity back and forth across targetPos.
                if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f)
                {
                    setAnim("Idle");
                }
                // A target within 0.9 ahead while walking toward the destination ends the walk.
                bool aheadL = facing == -1 && transform.position.x > targetPos.x;
                bool aheadR = facing == 1 && transform.position.x < targetPos.x;
                if ((moveTouchTarget(targetMask, 0.9f) && aheadL) || (moveTouchTarget(targetMask, 0.9f) && aheadR))
                {
                    setAnim("Idle");
                    break;
                }
                break;
            // Rising turns into JumpFall once vertical velocity is no longer positive. Both phases
            // call checkLand, so an early touchdown is still detected.
            case Action.JumpUp:
                //跳起位移，模拟重力
                if (rb.velocity.y <= 0)
                {
                    setAnim("JumpFall");
                }
                checkLand();
                break;
            case Action.JumpFall:
                checkLand();
                break;
            // Upward launch speed is capped at 5, for example 12 becomes 5, and FallFly2 takes
            // over as soon as the boss starts to descend.
            case Action.FallFly:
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
    /// base.switchState runs first. Names not listed here leave ThisAction unchanged, because this
    /// switch has no default.
    /// </summary>
    protected override void switchState(string stateName)
    {
        base.switchState(stateName);
        switch (stateName)
        {
            //Idle状态
            case "Idle":
                reSetVaule();
                ThisAction = Action.Idle;
                break;
            //Move状态
            case "Move":
                // moveTime is drawn from moveRTime, and nowMoveTime stamps the start. Update
                // compares Time.time - nowMoveTime with moveTime to end the stretch.
                crossTarget = 1;
                moveTime = Random.Range(moveRTime.x, moveRTime.y);
                nowMoveTime = Time.time;
                ThisAction = Action.Move;
                break;
            //动作状态
            case "SetPose":
                ThisAction = Action.SetPose;
                break;
            //待机攻击
            case "Attack_0": //左右
                ThisAction = Action.Attack_0;
                break;
            case "Attack_1": //前拍击
                ThisAction = Action.Attack_1;
                break;
            case "Attack_2": //连续左右
                ThisAction = Action.Attack_2;
                break;
            case "StandForward":
                // Resets the aim so the Shoot calls in this StandForward sweep upward from
                // startAngle in 0.05 steps.
                shootAngle = startAngle;
                ThisAction = Action.StandForward;
                break;
            //左右跳
            case "JumpUp":
                // Clears horizontal velocity and sets vertical velocity to autoJumpHigh. goSkill
                // has already started the JumpMove coroutine for this jump.
                rb.velocity = new Vector2(0, autoJumpHigh);
                ThisAction = Action.JumpUp;
                break;
            case "JumpFall":
                ThisAction = Action.JumpFall;
                break;
            //受击
            case "Hurt0":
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
                // Stamps the time of death and ends berserk, so the Dead fade starts from normal
                // speed and material values.
                nowLieTime = Time.time;
                //死亡的时候解除霸体
                delBerserk();
                ThisAction = Action.Dead;
                break;
            case "FallDown_noParam":
                ThisAction = Action.FallDown;
                break;
            case "GetUp":
                ThisAction = Action.GetUp;
                break;
            case "Landed":
                ThisAction = Action.Landed;
                break;
        }
    }
    /// <summary>
    /// reSetSkillInfo runs first. Only the three melee actions then get a skill in mySK; any other
    /// action keeps whatever the reset left.
    /// </summary>
    public override void hitBoxOnEnable(Action _thisAction)
    {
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

        }
    }
    /// <summary>
    /// Damage values are negative. Normal and Hard share the same numbers, and any other mode keeps
    /// the defaults of Skill_SteelFortress.
    /// </summary>
    public override void loadSkill()
    {
        mySkList = new Skill_SteelFortress();
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                mySkList.Attack_0.atkDamage = -15;
                mySkList.Attack_1.atkDamage = -15;
                mySkList.Attack_2.atkDamage = -15;
                mySkList.Bullet.atkDamage = -3;
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                mySkList.Attack_0.atkDamage = -20;
                mySkList.Attack_1.atkDamage = -20;
                mySkList.Attack_2.atkDamage = -20;
                mySkList.Bullet.atkDamage = -5;
                break;
            case gameMode.Expert:
                mySkList.Attack_0.atkDamage = -25;
                mySkList.Attack_1.atkDamage = -25;
                mySkList.Attack_2.atkDamage = -25;
                mySkList.Bullet.atkDamage = -8;
                break;
            default:
                break;
        }

        // GetFields() returns the public fields of the skill class, so analyzeSkill sees every
        // public SkillInfo member declared there.
        var myFields = typeof(Skill_SteelFortress).GetFields();
        analyzeSkill<Skill_SteelFortress>(mySkList, myFields);
    }
    /// <summary>
    /// The isDead guard makes onDead idempotent, since several states call it on every frame while
    /// hp ≤ 0.
    /// </summary>
    protected override void onDead()
    {
        if (isDead) return;
        isDead = true;
        base.onDead();
        base.onDeadEnemy(false);
    }
    protected override void deadTask()
    {
        base.deadTask();
    }
    /// <summary>
    /// The shake is stopped and restarted by name, so rapid hits restart it rather than stacking.
    /// Berserk starts at 30% health, for example at or below 300 of 1000.
    /// </summary>
    public override void onHurt(AttackInfo atkInfo)
    {
        //播放受击音效
        FrameSound("ironBreak");

        StopCoroutine("shakeMe");
        StartCoroutine("shakeMe");
        //进入霸体，但是跳过死亡状态
        if (hp <= maxHp * 0.3f && isBerserk == false && ThisAction != Action.Dead)
        {
            StartCoroutine("berserkMe");
        }
    }
    /// <summary>
    /// 释放技能
    /// </summary>
    string goSkill(float t)
    {
        // A Building collider within 0.9 ahead allows either a jump, which stops all coroutines on
        // this component and starts JumpMove, or, for an "OilDrum" tag, a skill aimed at it.
        Collider2D buildingCol = moveTouchTarget(LayerMask.GetMask("Building"), 0.9f);
        //跳跃前方障碍物
        if (buildingCol)
        {
            if (Random.value < jumpPrecent)
            {
                StopAllCoroutines();
                StartCoroutine("JumpMove");
                setAnim("JumpUp");
                return "";
            }
            //中有油桶
            if (buildingCol.tag == "OilDrum" && Random.value < beatPrecent)
            {
                //攻击油桶
                return skillName[Random.Range(0, 2)];
            }
        }

        //攻击机率
        if (Random.value > t)
        {
            // Rolls the overall attack chance t, so with t = 0.3 about 70% of calls return ""
            // here.
            return "";
        }

        //空中不发动技能
        if (inAir) return "";
        //目标倒地、起身或复活时不发动技能
        if (targetTSC.MyAction == Action.FallDown ||
            targetTSC.MyAction == Action.GetUp ||
            targetTSC.MyAction == Action.Revive)
        {
            return "";
        }

        // Each skill's range box is placed ahead of the collider centre. With centre x 0, skillDis
        // 4, skillDisStart 1 and facing 1, the box centre is 0 + 2 + 1 = 3 and it spans 1 to 5.
        // Each skill in range joins the list with its own chance, and the pick among them is
        // uniform.
        List<string> skillList = new List<string>();
        for (int i = 0; i < skillName.Length; i++)
        {
            //计算攻击距离
            float startAtkX = col.bounds.center.x + (skillDis[i] * 0.5f) * facing;
            float startAtkY = col.bounds.center.y;
            float regionY = col.bounds.size.y;

            Vector2 myStart = new Vector2(startAtkX + skillDisStart[i] * facing, startAtkY + skillDisYStart[i]);
            Vector2 myRange = new Vector2(skillDis[i], regionY * skillDisYScale[i]);

            //查找范围内目标
            Collider2D[] player = Physics2D.OverlapBoxAll(myStart, myRange, 0, targetMask);
            if (player.Length > 0)
            {
                //增加概率检测
                if (Random.value <= skillChance[i])
                {
                    skillList.Add(skillName[i]);
                }
            }
        }

        if (skillList.Count > 0)
        {
            return skillList[Random.Range(0, skillList.Count)];
        }
        else
        {
            return "";
        }
    }
    //射击
    void Shoot()
    {
        // Both pooled bullets get the same direction and the Bullet skill. localScale.x takes the
        // facing sign, and the rotation turns the horizontal facing vector onto the aim.
        Bullet bullet1 = PoolManager.Instance.ShowEffect("Bullet").GetComponent<Bullet>();
        bullet1.transform.position = shootPos.position;
        bullet1.transform.localScale = new Vector2(facing, bullet1.transform.localScale.y);
        Vector2 go = new Vector2(facing, shootAngle);
        bullet1.goDir = go.normalized;
        bullet1.thisSK = mySkList.Bullet;
        bullet1.transform.rotation = Quaternion.FromToRotation(new Vector2(facing,0), go);

        Bullet bullet2 = PoolManager.Instance.ShowEffect("Bullet").GetComponent<Bullet>();
        bullet2.transform.position = shootPos2.position;
        bullet2.transform.localScale = new Vector2(facing, bullet2.transform.localScale.y);
        Vector2 go2 = new Vector2(facing, shootAngle);
        bullet2.goDir = go2.normalized;
        bullet2.thisSK = mySkList.Bullet;
        bullet2.transform.rotation = Quaternion.FromToRotation(new Vector2(facing, 0), go2);

        // Each shot raises the aim by 0.05, so the third call of a sweep fires at y = -0.4.
        shootAngle+=0.05f;
    }

    //闪光
    void flashScreen()
    {
        GameManager.Instance.startFlash("#ffffff", 0.1f, 0, 0.05f, 1);
    }
    /// <summary>
    /// Three cycles of a 0.02 offset and reset. Each 0.01 s wait lasts at least one frame, so a
    /// shake spans about six frames.
    /// </summary>
    IEnumerator shakeMe()
    {
        int shakeTime = 3;
        while (shakeTime > 0)
        {
            render.sharedMaterial.SetFloat("_PosX", 0.02f);
            yield return new WaitForSeconds(0.01f);

            render.sharedMaterial.SetFloat("_PosX", 0f);
            yield return new WaitForSeconds(0.01f);
            --shakeTime;
        }
    }
    /// <summary>
    /// t never changes, so the pulse runs until stopped by name in delBerserk or by
    /// StopAllCoroutines. isBerserk is set before the first yield, so onHurt sees it at once.
    /// </summary>
    IEnumerator berserkMe()
    {
        float t = -1;
        isBerserk = true;
        float pulsePhase = 0;
        defaultAnimSpeed = 1.3f;
        moveSpeed = defaultMoveSpeed * 1.3f;
        while (t < 0)
        {
            pulsePhase += 0.1f;
            render.color = GameManager.Instance.setColor_16("#BA6844");
            // PingPong over 0..2 plus 0.5 keeps brightness between 0.5 and 2.5. pulsePhase grows 0.1 per
            // frame, so one full pulse takes 40 frames.
            float showV = Mathf.PingPong(pulsePhase, 2) + .5f;
            render.sharedMaterial.SetFloat("_Value", showV);
            yield return null;
        }
    }
    /// <summary>
    /// Reverses berserkMe: it stops the coroutine, restores the animation and move speeds, clears
    /// the flag and resets the material values.
    /// </summary>
    private void delBerserk()
    {
        StopCoroutine("berserkMe");
        defaultAnimSpeed = 1;
        moveSpeed = defaultMoveSpeed;
        isBerserk = false;
        reSetMaterialValue();
    }
}
/// <summary>
/// 战斗机DNA
/// </summary> 
public class Skill_BossBloodFox
{
    /** 直斩 */
    public SkillInfo Attack_0 = new SkillInfo
    {
        skillName = "直斩",

        atkDamage = -10,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(6, 3),
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },
        atkRangeX = 3.5f,
        atkChance = .35f
    };
    /** 侧斩 */
    public SkillInfo Attack_1 = new SkillInfo
    {
        skillName = "侧斩",
        atkDamage = -12,
        shakeTime = 3,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(5, 5),
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },
        atkRangeX = 0,
        atkChance = 0f
    };
    /** 挑斩 */
    public SkillInfo Attack_2 = new SkillInfo
    {
        skillName = "挑斩",
        atkDamage = -15,
        shakeTime = 3,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(1, 20),
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },
        atkRangeX = 3f,
        atkChance = .30f
    };
    /** 高劈 */
    public SkillInfo Attack_3 = new SkillInfo
    {
        skillName = "高劈",
        atkDamage = -8,
        addRepulse = new Vector2(5, 0),
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },
        atkRangeX = 2.5f,
        atkChance = 0.65f
    };
    /** 外旋劈 */
    public SkillInfo Attack_4 = new SkillInfo
    {
        skillName = "外旋劈",
        atkDamage = -9,
        addRepulse = new Vector2(5, 0),
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },
        atkRangeX = 0,
        atkChance = 0f
    };
    /** 空斩 */
    public SkillInfo AirAttack_0 = new SkillInfo
    {
        skillName = "空斩",
        atkDamage = -10,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(5, 5),
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },
        freezeTime=0.1f,
        atkRangeX = 5f,
        atkChance = 0.20f
    };
    /** 横突刺*/
    public SkillInfo AirAttack_1 = new SkillInfo
    {
        skillName = "横线刺",
        otherParam = new object[] { "rangeColor", Color.yellow },
        atkDamage = -5,
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },
        freezeTime = 0.1f,
        atkRangeX = 12f,
        atkRangeYScale = 4f,
        atkChance = 0.25f
    };
    /** 垂突刺*/
    public SkillInfo AirAttack_2 = new SkillInfo
    {
        skillName = "垂线刺",
        otherParam = new object[] { "rangeColor", Color.cyan },
        atkDamage = -10,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(3,-5),
        freezeTime = 0.1f,
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },
        atkRangeX = 15f,
        atkRangeYScale = 4.5f,
        atkChance = 0.25f
    };
    /** 乱舞斩 */
    public SkillInfo Attack_heavy = new SkillInfo
    {
        skillName = "乱舞斩",
        atkDamage = -8,
        addRepulse = new Vector2(8, 0),
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },
        atkRangeX = 12f,
        atkRangeXStart=2,
        atkRangeYScale = 1.5f,
        atkChance = .4f
    };
    /** 乱舞斩特殊帧 */
    public SkillInfo Attack_k0 = new SkillInfo
    {
        skillName = "乱舞斩尾",
        atkDamage = -12,
        shakeTime = 5,
        freezeTime = 0.1f,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(5,6),
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },
        atkRangeX = 0,
        atkChance = 0f
    };
    /** 侧斩无击倒 */
    public SkillInfo Attack_5 = new SkillInfo
    {
        skillName = "侧斩无击倒",
        atkDamage = -10,
        addRepulse = new Vector2(5,0),
        effectList = new string[] { "GunHurt", "CutEff" },
        soundList = new string[] { "s_cutin" },
        atkRangeX = 0,
        atkChance = 0f
    };
    /** 冲锋 */
    public SkillInfo HideMoveOut = new SkillInfo
    {
        skillName = "冲锋",
        atkRangeX = 12f,
        atkRangeYScale = 1.5f,
        atkRangeXStart = 3f,
        atkChance = 0.6f
    };

    /// <summary>
    /// Like the entries on either side, this preset has no damage or repulse, only a reach, a Y
    /// scale and a chance, plus a "rangeColor" key paired with a color in otherParam.
    /// </summary>
    public SkillInfo JumpUp = new SkillInfo
    {
        skillName = "起跳",
        otherParam = new object[] { "rangeColor", Color.white },
        atkRangeX = 12f,
        atkRangeYScale = 4f,
        atkChance = 0.5f
    };
    /** 隐身 */
    public SkillInfo HideStandOut = new SkillInfo
    {
        skillName = "隐身",
        otherParam = new object[] { "rangeColor", Color.green },
        atkRangeX = 12f,
        atkRangeXStart = 3f,
        atkRangeYScale = 4f,
        atkChance = 0.3f
    };
}
