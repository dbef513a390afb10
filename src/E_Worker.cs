/*
 * Runs one melee enemy that can also throw bombs, driven by the ThisAction state machine. Awake
 * and Start set its camp, sounds, difficulty-scaled skills, hit boxes and material. Update makes
 * the AI decisions through goSkill, which picks an attack, a jump or nothing. FixedUpdate applies
 * the movement and landing physics. switchState maps each state name passed through setAnim onto
 * ThisAction and resets per-state timers such as nowMoveTime and nowLieTime, which Update and
 * FixedUpdate then read.
 */
using UnityEngine;

using System.Collections.Generic;//list必须引用

public class E_Worker : CharacterBase
{
    /// <summary>
    /// Damage table built in loadSkill. hitBoxOnEnable and HurlBomb copy entries from it into mySK.
    /// </summary>
    private Skill_Worker mySkList;
     /// <summary>
    /// 物体active的情况
    /// </summary>
    void OnEnable()
    {
        //如果物体被激活，将他加入到与玩家交互的物体列表        
        GameManager.EnemyBox.Add(this);
    }

    /// <summary>
    /// 物体desactive的情况
    /// </summary>
    void OnDisable()
    {   //如果物体隐藏，将他从与玩家交互的物体列表中移除        
        GameManager.EnemyBox.Remove(this);
    }

    protected override void Awake()
    {
        base.Awake();
        // Skills and properties load last, so loadSkill can already read the selected game mode
        // and the defaults set above.
        ThisCamp = Camp.Enemy;
        moveSpeed = defaultMoveSpeed;
        ThisAction = Action.Idle;
        hp = maxHp;
        hurtAnimList = new string[] { "Hurt0", "Hurt1" };
        hurtSoundList = new string[] { "e_hurt0", "e_hurt1" };
        dieSoundList = new string[] { "e_die0" };
        atkSoundList = new string[] { "e_atk0", "e_atk1" };

        loadSkill();
        loadProp();
    }

    protected override void Start()
    {
        base.Start();
        targetMask = playerMask;

        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
        myHpBar.initBar(hp, maxHp);

        // This is a global Physics2D setting, so it affects every 2D query in the scene, not only
        // this enemy's.
        Physics2D.queriesStartInColliders = false;
        //害怕自己射线打到自己，所以这句一定要加，就可以禁止射线检测到它所在的对象

        hurtBox = transform.Find("HurtBox");

        hitBox = transform.Find("HitBox").GetComponent<HitBox>();

        hitBox.init();

        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();

        // A new material per enemy, so setting _Value on sharedMaterial only changes this object,
        // because sharedMaterial now refers to myMat.
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;
        render.sharedMaterial.SetFloat("_Value", shader_Value);

        lookAtTarget(targetT);

        afterStart();

    }

    protected override void Update()
    {
        base.Update();
        if (myHpBar != null)
        {
            if (myHpBar.gameObject.activeSelf)
            {
                if (myHpBar.canvas != null)
                {
                    // One below the sprite's own order, so the bar stays directly beneath the body
                    // as dynamic ordering changes it.
                    myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
                }
            }

        }
        switch (ThisAction)
        {

            case Action.Attack_0:
            case Action.Attack_1:
            case Action.Attack_k0:
                // Attack states wait until clipTime reaches 1 and _Act is set before returning to
                // Idle.
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.Hurl:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.Idle:

                // Returning skips every later state check for this frame, including the death
                // check below.
                if (noAI) return;

                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead", true);
                    break;
                }

                checkInAir();
                dynamicOrder(targetT);

                // goSkill runs every Idle frame. An empty string means no attack this frame, so
                // movement is considered instead.
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                }
                else
                {
                    // Example: when the destination is 0.5 or more away and moveTouchTarget finds
                    // a target, the enemy moves only if the destination lies on the side opposite
                    // to facing's sign. That means it may back away from a touched target but
                    // never press into it. FixedUpdate's stop check below is the mirror of this.
                    if ((clipTime > 2f) && UnityEngine.Random.value <= moveChance)
                    {
                        float moveHorF = createMoveX(targetT, roundX.x, roundX.y, false);
                        targetPos = new Vector2(moveHorF, base.transform.position.y);

                        if (Mathf.Abs(base.transform.position.x - moveHorF) < 0.5f)
                        {
                        }
                        else
                        {
                            if ((facing == -1) && (base.transform.position.x < moveHorF) && (bool)moveTouchTarget(targetMask, 0.9f) ||
                                (facing == 1) && (base.transform.position.x > moveHorF) && (bool)moveTouchTarget(targetMask, 0.9f))
                            {
                                setAnim("Move");
                            }
                            else if ((bool)moveTouchTarget(targetMask, 0.9f))
                            {

                            }
                            else
                            {
                                setAnim("Move");
                            }

                        }

                    }
                }

                break;
            case Action.Move:

                if (noAI) return;
                checkInAir();
                dynamicOrder(targetT);
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                    break;
                }
                // Once the random moveTime from the Move switchState runs out, the enemy either
                // picks a fresh destination and restarts the timer, or goes Idle. Being more than
                // 3 units from the target always forces a new destination.
                if (Time.time - nowMoveTime >= moveTime)
                {
                    if (Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3)
                    {
                        float moveHorF = createMoveX(targetT, roundX.x, roundX.y, false);
                        targetPos = new Vector2(moveHorF, base.transform.position.y);
                        lookAtTarget(targetT);
                        nowMoveTime = Time.time;
                    }
                    else
                    {
                        setAnim("Idle", true);
                        return;//跳出，否则有移动的可能
                    }
                }
                break;
            case Action.Hurt0:
            case Action.Hurt1:
                if (!_Act)
                {
                    break;
                }
                lookAtTarget(targetT);
                checkHurt();
                break;
            case Action.Stiff:
                // The countdown happens inside the condition, so myStiffTime shrinks every frame
                // and is clamped to 0 before returning to Idle.
                if ((myStiffTime -= Time.deltaTime) <= 0f)
                {
                    myStiffTime = 0f;
                    setAnim("Idle");
                }
                break;
            case Action.FallFly:
                if (!inAir && clipTime > 2f && _Act)
                {
                    setAnim("Idle");
                }

                // onDead can run every frame here while hp is at most 0. Its isDead guard keeps
                // the death handling to a single run.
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
                // lieTime is counted from the nowLieTime stamped by the Dead switchState.
                if (Time.time - nowLieTime >= lieTime)
                {
                    deadTask();
                }
                break;
            case Action.GetUp:
                if (clipTime >= 1f && _Act)
                {
                    setAnim("Idle", true);
                }
                break;
            case Action.Landed:
                if (clipTime >= 1f && _Act)
                {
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
            case Action.Move:
                // On a slope with horizontal speed below 1, speed is multiplied by 5 so the body
                // can climb. Example: defaultMoveSpeed 2 gives 10.
                if(isSlope && Mathf.Abs(rb.velocity.x) < 1)
                {
                    moveSpeed = defaultMoveSpeed * 5f;
                }
                else
                {
                    moveSpeed = defaultMoveSpeed;
                }

                // Only x velocity is driven. y is kept so gravity and jumps still act.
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
                // Stops when touching a target and the destination lies on the same side as
                // facing's sign. This is the case Idle refuses to start.
                if ((facing == -1) && (base.transform.position.x > targetPos.x) && (bool)moveTouchTarget(targetMask, 0.9f) ||
                (facing == 1) && (base.transform.position.x < targetPos.x) && (bool)moveTouchTarget(targetMask, 0.9f))
                {
                    setAnim("Idle");
                }
                break;

            case Action.JumpUp:
                if (rb.velocity.y <= 0f)
                {
                    setAnim("JumpFall");
                }
                checkLand();
                break;
            case Action.JumpFall:
                checkLand();
                break;
            case Action.FallFly:
                // Once upward velocity turns negative, the rising FallFly switches to FallFly2,
                // which then waits for checkLand.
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

    /// <summary>
    /// The base handling runs first, then the name picks ThisAction. Unknown names leave ThisAction
    /// unchanged.
    /// </summary>
    protected override void switchState(string stateName)
    {
        base.switchState(stateName);

        switch (stateName)
        {
            case "Attack_0":
                ThisAction = Action.Attack_0;
                break;
            case "Attack_1":
                ThisAction = Action.Attack_1;
                break;
            case "Attack_k0":
                ThisAction = Action.Attack_k0;
                break;
            case "Hurl":
                ThisAction = Action.Hurl;
                break;
            case "Idle":

                // Returning to Idle resets values through reSetVaule and turns toward the target
                // before AI resumes.
                reSetVaule();
                lookAtTarget(targetT);
                ThisAction = Action.Idle;

                break;
            case "Move":

                lookAtTarget(targetT);
                // crossTarget is set to 1 every time a Move starts.
                crossTarget = 1;
                // The Move duration is drawn once per Move entry. The Move branch in Update
                // compares nowMoveTime against it.
                moveTime = Random.Range(moveRTime.x, moveRTime.y);
                nowMoveTime = Time.time;
                ThisAction = Action.Move;

                break;
            case "JumpUp":

                // The upward velocity is set here. The JumpUp branch in FixedUpdate switches to
                // JumpFall once y velocity is no longer positive.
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

                // Hurt and fall states call setOrder with -1, while attacks use 1 in Update.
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

                // The time is stamped here so the FallDown and Dead branches in Update can measure
                // lieTime.
                nowLieTime = Time.time;
                ThisAction = Action.FallDown;
                break;

            case "Dead":

                nowLieTime = Time.time;
                ThisAction = Action.Dead;
                break;
            // Enters FallDown without restamping nowLieTime, so the lie time runs from the
            // previous stamp.
            case "FallDown_noParam":
                ThisAction = Action.FallDown;
                break;
            case "GetUp":
                ThisAction = Action.GetUp;
                break;
                
        }


    }


    //敌人进攻技能
    //---------------------------------------------------------------------
    public override void hitBoxOnEnable(Action _thisAction)
    {

        // Skill info is reset first. Actions without a case keep whatever reSetSkillInfo left in
        // mySK.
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
        }

    }

    /// <summary>
    /// 投爆炸瓶子
    /// </summary>
    void HurlBomb()
    {
        FrameSound("atk_punch_0");
        // The punch sound always plays. An extra random attack voice plays about half the time.
        if (Random.value < 0.5f)
        {
            int rn = Random.Range(0, atkSoundList.Length);
            FrameSound(atkSoundList[rn]);
        }

        GameObject bomb = EffectManager.Instance.BombBar;

        // Spawned one unit above the enemy's origin. The thrown object gets this enemy as host,
        // the current target and the Hurl damage entry.
        Vector3 thisPos = transform.position + new Vector3(0, 1, 0);
        CharacterBase thrown = GameObject.Instantiate(bomb, thisPos, Quaternion.identity).GetComponent<CharacterBase>();
        thrown.hostObj = gameObject;
        thrown.targetObj = targetT;

        thrown.mySK = mySkList.Hurl;
    }

    /// <summary>
    /// Zeroes skillChance for every skill not named Attack_0, so the roll in goSkill can pass only
    /// for Attack_0. The oil-drum path in goSkill ignores skillChance.
    /// </summary>
    public void BaseSkill()
    {
        for (int i = 0; i < skillName.Length; i++)
        {
            if (skillName[i] != "Attack_0")
            {
                skillChance[i] = 0;
            }
        }
    }


    //------------------------------------------------------------------------
    protected override void onDead()
    {
        // isDead makes this idempotent. Repeated calls from the hp checks in Update run
        // base.onDead and onDeadEnemy only once.
        if (isDead) return;
        isDead = true;
        base.onDead();
        onDeadEnemy(true);
    }
    /// <summary>
    /// 自我销毁
    /// </summary>
    protected override void deadTask()
    {
        base.deadTask();
    }

    public override void loadSkill()
    {
        mySkList = new Skill_Worker();

        // Damage is negative. Example: Easy gives Attack_0 -8, Normal and Hard share -10, Expert
        // gives -15. Hurl is -20 on every mode except Expert (-25).
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                mySkList.Attack_0.atkDamage = Mathf.RoundToInt(-8 * 1);
                mySkList.Attack_1.atkDamage = Mathf.RoundToInt(-10 * 1);
                mySkList.Attack_k0.atkDamage = Mathf.RoundToInt(-8 * 1);
                mySkList.Hurl.atkDamage = Mathf.RoundToInt(-20 * 1);
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                mySkList.Attack_0.atkDamage = Mathf.RoundToInt(-10 * 1);
                mySkList.Attack_1.atkDamage = Mathf.RoundToInt(-12 * 1);
                mySkList.Attack_k0.atkDamage = Mathf.RoundToInt(-12 * 1);
                mySkList.Hurl.atkDamage = Mathf.RoundToInt(-20 * 1);
                break;
            case gameMode.Expert:
                mySkList.Attack_0.atkDamage =
                Mathf.RoundToInt(-15 * 1);
                mySkList.Attack_1.atkDamage =
                Mathf.RoundToInt(-20 * 1);
                mySkList.Attack_k0.atkDamage =
                Mathf.RoundToInt(-15 * 1);
                mySkList.Hurl.atkDamage =
                Mathf.RoundToInt(-25 * 1);
                break;
        }

        // Every public field of Skill_Worker is handed to analyzeSkill together with the instance
        // just configured.
        System.Reflection.FieldInfo[] fields = typeof(Skill_Worker).GetFields();
        analyzeSkill(mySkList, fields);
    }

    /// <summary>
    /// Decides in a fixed order. A building in contact may trigger a jump, an oil drum may trigger
    /// a random attack, and the t chance, being in the air or a downed target can each cancel. Only
    /// then does it test each skill's range box.
    /// </summary>
    string goSkill(float t)
    {
        Collider2D barrier = moveTouchTarget(LayerMask.GetMask("Building"), 0.9f);
        if (barrier && Random.value < jumpPrecent)
        {
            // Existing coroutines stop before JumpMove starts. Returning an empty string means the
            // caller does not also start an attack.
            StopAllCoroutines();
            StartCoroutine("JumpMove");
            setAnim("JumpUp");

            return "";

        }//检查一下跳起来的念头
        if (barrier && barrier.tag == "OilDrum" && Random.value < beatPrecent)
        {
            // Random.Range with ints excludes the upper bound, so one of the first three skill
            // names is picked (indices 0 to 2). skillChance is not consulted here.
            return skillName[Random.Range(0, 3)];//随机攻击
        }

        if (Random.value > t)
        {
            return "";
        }
        if (inAir)
        {
            return "";
        }
        // No new attack starts while the target is down, getting up or reviving.
        if (targetTSC.MyAction == Action.FallDown || targetTSC.MyAction == Action.GetUp || targetTSC.MyAction == Action.Revive)
        {
            return "";
        }


        List<string> posAtkSkillList = new List<string>();
        for (int i = 0; i < skillName.Length; i++)
        {
            //注意：此时的物体不应该ACTIVE为FALSE，否则会默认ENTITY碰不到
            float boxX = col.bounds.center.x + skillDis[i] * .5f * facing;
            float boxY = col.bounds.center.y;

            float colHeight = col.bounds.size.y;
            //facing是朝向，iskill[]是技能距.5是让总长度取一半
            Vector2 boxCenter = new Vector2(boxX + skillDisStart[i] * facing, boxY + skillDisYStart[i]);
            Vector2 boxSize = new Vector2(skillDis[i], colHeight * skillDisYScale[i]);
            // A skill qualifies only if its box overlaps something on targetMask and it passes its
            // own skillChance roll. One qualifying skill is then chosen uniformly.
            if (Physics2D.OverlapBoxAll(boxCenter, boxSize, 0, targetMask).Length != 0 &&
                Random.value <= skillChance[i])
            {
                posAtkSkillList.Add(skillName[i]);
                //有可能的动作加入列表中
            }

        }

        if (posAtkSkillList.Count > 0)
        {
            return posAtkSkillList[Random.Range(0, posAtkSkillList.Count)];//随机攻击
        }
        else
        {
            return "";


        }


    }


}

#region //工兵技能
/// <summary>
/// Each field is a SkillInfo built with an object initializer. Any property left out keeps
/// SkillInfo's own default.
/// </summary>
class Skill_Worker2
{

    public SkillInfo Attack_0 = new SkillInfo
    {
        skillName = "勾拳",
        atkDamage = -8,
        atkRangeX = 1.3f,
        atkChance = 1f
    };

    /// <summary>
    /// The heaviest of the first three entries adds repulse, a FallFly reaction, a hit effect and a
    /// freeze time, and has the lowest atkChance, 0.2.
    /// </summary>
    public SkillInfo Attack_1 = new SkillInfo
    {
        skillName = "直拳",
        atkDamage = -10,
        shakeTime = 3f,
        isStrikeStuff = true,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(8, 5),
        effectList = new string[] { "HitEff_1" },
        freezeTime = 0.2f,
        atkRangeX = 2f,
        atkChance = 0.2f
    };

    public SkillInfo Attack_k0 = new SkillInfo
    {
        skillName = "踹击",
        atkDamage = -8,
        isStrikeStuff = true,
        addRepulse = new Vector2(3, 0),
        stiffTime = 0.5f,
        atkRangeX = 1.5f,
        atkChance = 0.3f
    };

    /// <summary>
    /// This entry has the longest reach, atkRangeX 2.8, and the highest damage, -15.
    /// </summary>
    public SkillInfo Attack_2 = new SkillInfo
    {

        skillName = "水管猛击",
        atkDamage = -15,
        addRepulse = new Vector2(5, 0),
        effectList = new string[] { "HitEff_1" },
        shakeTime = 5f,
        stiffTime = 0.8f,
        atkRangeX = 2.8f,
        atkChance = 0.5f
    };
}

#endregion
