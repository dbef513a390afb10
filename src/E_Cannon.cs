/*
 * An enemy cannon unit. Skill_Cannon holds its skill data, and E_Cannon runs the unit through a
 * state machine keyed on ThisAction. Update makes the per-frame decisions: it picks a skill
 * through goSkill, starts moves, returns to Idle when a clip finishes and calls onDead at zero hp.
 * FixedUpdate applies Move velocity and jump/fall physics, and switchState turns a state name into
 * ThisAction plus any setup. Awake loads game-mode-adjusted skill values by reflecting over
 * Skill_Cannon's public fields; HurlBomb and Shoot spawn projectiles carrying mySkList.Hurl and
 * mySkList.Bullet. While enabled, the unit stays registered in GameManager.EnemyBox.
 */
using UnityEngine;
using System.Reflection;

public class Skill_Cannon
{//テックス定義

    /// <summary>
    /// The -20 damage here is only a default: loadSkill overwrites it per game mode on the instance
    /// this enemy actually uses.
    /// </summary>
    public SkillInfo Hurl = new SkillInfo//爆弾
    {
        skillName = "炸弹",//设置简称
        atkRangeXStart = 5,//x轴开始位置偏移
        atkRangeX = 5,//x轴范围
        atkRangeYScale = 4.0f,//y轴范围
        atkChance = 0.15f,//释放概率
        weaponType = "Bomb",//武器类型名

        atkDamage = -20,//基础攻撃力
        reactAnimName = "FallFly",//附加动画(击中后产生的动画)
        addRepulse = new Vector2(5, 8),//击退力（x，y）
        effectList = new string[] { "HitEff_1" },//特效列表
        soundList = new string[] { "hit_2" },//音效列表
    };
    /// <summary>
    /// Sets only range and chance and no damage; the bullets Shoot fires carry Bullet's values
    /// instead.
    /// </summary>
    public SkillInfo StandForward = new SkillInfo//向前射击
    {
        skillName = "向前射击",//设置简称
        atkRangeX = 9,//x轴范围
        atkRangeYScale = 1.4f,//y轴范围
        atkChance = 0.35f,//释放概率
    };
    /// <summary>
    /// atkRangeYStart lifts the detection box 4 units above the collider centre, so this skill
    /// reacts to targets above the cannon.
    /// </summary>
    public SkillInfo StandToUp = new SkillInfo//向上射击
    {
        skillName = "向上射击",//设置简称
        atkRangeX = 7,//x轴范围
        atkRangeYStart = 4f,
        atkRangeYScale = 2.5f,//y轴范围
        atkChance = 0.35f,//释放概率
    };

    /// <summary>
    /// Shoot attaches this entry to every bullet it spawns, so the per-mode damage set in loadSkill
    /// reaches the projectiles.
    /// </summary>
    public SkillInfo Bullet = new SkillInfo
    {
        skillName = "机枪子弹",//技能的简称
        atkDamage = -8,//基础攻撃力
        weaponType = "Bullet",//武器类型名
        addRepulse = new Vector2(3, 0),//击退力
        effectList = new string[] { "GunHurt" },//击中特效，在HurtBehavior上的obj中取一个名字
        soundList = new string[] { "s_bulletHurt0" },//击中音效
        freezeTime = 0.1f,//顿帧时间
        atkChance = 0,
    };

}

public class E_Cannon : CharacterBase
{
    /// <summary>
    /// Rebuilt in loadSkill; projectiles receive references to its entries, not fresh defaults.
    /// </summary>
    Skill_Cannon mySkList;//技能定义
    [Header("射击点")]
    public Transform shootPos;//枪口id
    [Header("蒸汽点")]
    public Transform steamPos;//蒸汽id
    /* --------地面执行函数-------- Start*/
    private void OnEnable()
    {
        // Registration is paired with OnDisable, so a destroyed or disabled cannon leaves the
        // list.
        GameManager.EnemyBox.Add(this);
    }

    private void OnDisable()
    {
        GameManager.EnemyBox.Remove(this);
    }

    /// <summary>
    /// loadSkill must run after base.Awake and after the sound lists are set, since it feeds the
    /// skill tables used by goSkill.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ThisCamp = Camp.Enemy;//所属阵营
        // FixedUpdate may temporarily raise moveSpeed on slopes and resets it to this value
        // otherwise.
        moveSpeed = defaultMoveSpeed;//直接赋值所有动作统一使用该速度
        ThisAction = Action.Idle;
        hp = maxHp;
        //以下なるべくこの形でやらないでください----------B
        hurtAnimList = new string[] { "Hurt0" };
        hurtSoundList = new string[] { "e3_hurt0", "e3_hurt1" };
        dieSoundList = new string[] { "e3_die0" };
        atkSoundList = new string[] { "e3_hurt0" };
        loadSkill();//寻找并加载技能属性
        loadProp();
    }

    protected override void Start()
    {
        base.Start();
        targetMask = playerMask;
        //获取hpBar组件
        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
        myHpBar.initBar(hp, maxHp);
        // This is a global Physics2D setting, so casts that start inside a collider stop reporting
        // that collider for every script, not just this one.
        Physics2D.queriesStartInColliders = false;
        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        // A new material per instance lets _Value differ per enemy; after the assignment,
        // sharedMaterial refers to this same instance.
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;
        render.sharedMaterial.SetFloat("_Value", shader_Value);
        lookAtTarget(targetT);

        afterStart();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        if (myHpBar != null && myHpBar.gameObject.activeSelf)
        {
            if (myHpBar.canvas != null)
            {
                myHpBar.canvas.sortingOrder = render.sortingOrder - 1;//设置hp条在本体下一层（用来防止遮挡
            }
        }

        switch (ThisAction)
        {
            case Action.Idle:
                // return, not break, skips the whole rest of Update while AI is off.
                if (noAI) return;
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead", true);
                    break;
                }

                // True when facing right with the target on the left, or the reverse; SetPose then
                // flips localScale when its clip ends.
                if ((facing > 0 && transform.position.x > targetT.transform.position.x) || (facing < 0 && transform.position.x < targetT.transform.position.x))
                {
                    setAnim("SetPose", true);
                }
                checkInAir();
                dynamicOrder(targetT);
                // goSkill may itself start a jump and return "", in which case neither branch
                // below starts a skill.
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                }
                else if (clipTime > 2 && UnityEngine.Random.value <= moveChance)
                {
                    // A destination within 0.5 units of the current x is treated as already
                    // reached and the unit stays idle.
                    float targetAtkPos = createMoveX(targetT, roundX.x, roundX.y);
                    targetPos = new Vector2(targetAtkPos, transform.position.y);
                    if (Mathf.Abs(transform.position.x - targetAtkPos) < 0.5f)
                        return;

                    // behind means the destination lies opposite the facing; e.g. facing -1 at x=3
                    // with destination 5 gives behindL true.
                    bool behindL = ((facing == -1) && transform.position.x < targetAtkPos);
                    bool behindR = ((facing == 1) && transform.position.x > targetAtkPos);
                    // When already touching a target in front, the unit may only walk away from
                    // it; with nothing touched, any destination is allowed.
                    if (moveTouchTarget(targetMask, 0.9f) && (behindL || behindR))
                    {
                        setAnim("Move");
                    }
                    else if (!moveTouchTarget(targetMask, 0.9f))
                        setAnim("Move");
                }

                break;

            case Action.Move:
                if (noAI) return;
                checkInAir();
                dynamicOrder(targetT);
                // Skills are checked every frame during Move too, so an attack can cut a walk
                // short.
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                    break;
                }
                if (noAI) return;
                // moveTime is drawn from moveRTime each time Move starts; when it expires, the
                // unit either picks a new destination or returns to Idle.
                if (Time.time - nowMoveTime >= moveTime)
                {
                    // A target more than 4 units away always forces a new destination, regardless
                    // of moveChance.
                    if (UnityEngine.Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 4)
                    {
                        float targetAtkPos = createMoveX(targetT, roundX.x, roundX.y);
                        targetPos = new Vector2(targetAtkPos, transform.position.y);
                        lookAtTarget(targetT);
                        nowMoveTime = Time.time;
                    }
                    else
                        setAnim("Idle",
                            true);
                }

                break;

            case Action.Hurt0:
            case Action.Hurt1:
                // Hurt states wait for _Act before turning to face the target and checking
                // recovery.
                if (_Act == false) return;
                lookAtTarget(targetT);
                checkHurt();
                break;
            case Action.Stiff:
                if (clipTime >= 2 && _Act) { setAnim("Idle", true); }
                break;

            case Action.FallFly:
                //最高点设定
                if (!inAir && clipTime > 2 && _Act)
                {
                    setAnim("Idle");
                }
                // onDead is guarded by isDead, so calling it every frame while at zero hp runs its
                // body only once.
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
                else
                {
                    // lieTime is measured from nowLieTime, which switchState sets on entering
                    // FallDown.
                    if (Time.time - nowLieTime >= lieTime && !isDead)
                    {
                        setAnim("GetUp", true);
                    }
                }
                break;
            case Action.Dead:
                if (clipTime >= 1 && _Act)
                {
                    // Destroying the object triggers OnDisable, which removes it from EnemyBox.
                    Destroy(gameObject);
                }
                break;
            case Action.GetUp:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle", true);
                }
                break;

            // All three attack states share the same exit: back to Idle once the clip has played
            // and _Act is set.
            case Action.Attack_0:
            case Action.StandForward:
            case Action.StandToUp:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle");
                }
                break;

            case Action.SetPose:
                if (clipTime >= 1 && _Act)
                {
                    // Negating localScale.x mirrors the sprite to complete the turn started in the
                    // Idle facing check.
                    transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
                    setAnim("Idle", true);
                }
                break;

            case Action.Landed:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle", true);

                }
                break;
            case Action.Hurl:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle");
                }
                break;
        }

    }
    /* --------物理定帧-------- Start*/
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        switch (ThisAction)
        {
            case Action.Move:
                if (noAI) return;
                // On a slope with horizontal speed under 1, speed is multiplied by 5; e.g.
                // defaultMoveSpeed 2 becomes 10 until the unit is moving again.
                if (isSlope && (Mathf.Abs(rb.velocity.x) < 1f))
                {
                    moveSpeed = defaultMoveSpeed * 5;
                }
                else
                {
                    moveSpeed = defaultMoveSpeed;
                }
                // Only x velocity is driven; y keeps whatever gravity or jumps produced.
                if (transform.position.x > targetPos.x)
                {
                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                }
                else rb.velocity = new Vector2(moveSpeed, rb.velocity.y);

                // Arrival uses a 0.1 tolerance, tighter than the 0.5 used when choosing a
                // destination in Update.
                if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f)
                {
                    setAnim("Idle");
                }

                // ahead means the destination lies in the facing direction; touching a target that
                // way stops the walk so the unit does not push into it.
                bool aheadL = ((facing == -1) && transform.position.x > targetPos.x);
                bool aheadR = ((facing == 1) && transform.position.x < targetPos.x);
                if (moveTouchTarget(targetMask, 0.9f) && (aheadL || aheadR))
                {
                    setAnim("Idle");
                }


                break;
            case Action.JumpUp:
                //最高点设定
                if (rb.velocity.y <= 0)
                {

                    // Switches to the falling state once upward velocity reaches zero.
                    setAnim("JumpFall");
                }
                checkLand();
                break;
            case Action.JumpFall:
                checkLand();
                break;
            case Action.FallFly:
                // Upward launch speed is capped at 5, and the state moves to FallFly2 once the
                // unit starts descending.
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
                checkLand();
                break;
            case Action.HurtAir:
                checkLand();
                break;
            case Action.Crouch:
                break;
            case Action.Dash:
                break;
            default: break;
        }
    }
    /* --------动画改变时执行一次的函数-------- Start*/
    protected override void switchState(string stateName)
    {
        // The base handles the shared transition work before this class sets ThisAction.
        base.switchState(stateName);

        switch (stateName)
        {
            case "Hurl":
                {
                    ThisAction = Action.Hurl;
                    break;
                }

            case "StandForward"://向前射击
                {
                    ThisAction = Action.StandForward;

                    break;
                }

            case "StandToUp"://向上射击
                {
                    ThisAction = Action.StandToUp;
                    break;
                }

            case "SetPose":
                {
                    ThisAction = Action.SetPose;
                    break;
                }

            case "Idle":
                {
                    // Entering Idle resets values through reSetVaule before the state changes.
                    reSetVaule();
                    ThisAction = Action.Idle;

                    break;
                }

            case "Move":
                {
                    // Each walk start emits a steam effect at steamPos, drifting in the facing
                    // direction and upward.
                    Transform steam = PoolManager.Instance.ShowEffect("Steam").transform;
                    steam.position = steamPos.position;
                    steam.GetComponent<EffectBase>().moveMent = new Vector3(facing, 3);

                    crossTarget = 1;
                    // Random walk duration, checked against nowMoveTime in Update.
                    moveTime = UnityEngine.Random.Range(moveRTime.x, moveRTime.y);
                    nowMoveTime = Time.time;
                    ThisAction = Action.Move;

                    break;
                }

            case "JumpUp":
                {
                    // A jump zeroes horizontal speed and launches straight up at autoJumpHigh.
                    rb.velocity = new Vector2(0, autoJumpHigh);
                    ThisAction = Action.JumpUp;

                    break;
                }

            case "JumpFall":
                {
                    ThisAction = Action.JumpFall;

                    break;
                }

            case "Landed":
                {
                    ThisAction = Action.Landed;

                    break;
                }

            case "Hurt0":
                {
                    // Hurt states pass -1 to setOrder, while starting a skill passes 1.
                    setOrder(targetT, -1);
                    ThisAction = Action.Hurt0;

                    break;
                }

            case "Hurt1":
                {
                    setOrder(targetT, -1);
                    ThisAction = Action.Hurt1;

                    break;
                }


            case "Stiff":
                {
                    ThisAction = Action.Stiff;
                    break;
                }

            case "HurtAir":
                {
                    setOrder(targetT, -1);
                    ThisAction = Action.HurtAir;
                    break;
                }

            case "FallFly":
                {
                    setOrder(targetT, -1);
                    ThisAction = Action.FallFly;
                    break;
                }

            case "FallFly2":
                {
                    setOrder(targetT, -1);
                    ThisAction = Action.FallFly2;
                    break;
                }

            case "FallDown":
                {
                    // Starts the lie-down timer that Update compares against lieTime.
                    nowLieTime = Time.time;
                    ThisAction = Action.FallDown;

                    break;
                }


            case "Dead":
                nowLieTime = Time.time;
                ThisAction = Action.Dead;

                break;

            // Enters FallDown without resetting nowLieTime, so the previous timestamp still
            // governs when GetUp starts.
            case "FallDown_noParam":
                ThisAction = Action.FallDown;

                break;

            case "GetUp":
                ThisAction = Action.GetUp;

                break;

        }
    }
    /* --------非共同的函数-------- Start*/
    public override void hitBoxOnEnable(Action _thisAction)
    {
        // The action argument is ignored; skill info is reset the same way for every hit box
        // activation.
        reSetSkillInfo();
    }

    public override void loadSkill()
    {

        mySkList = new Skill_Cannon();

        // Easy keeps Hurl at -20 but lowers Bullet to -6, Normal and Hard share -30 and -8, and
        // Expert uses -35 and -10; any other mode keeps the Skill_Cannon defaults.
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                {
                    mySkList.Hurl.atkDamage = -20;
                    mySkList.Bullet.atkDamage = -6;
                    break;
                }
            case gameMode.Normal:
            case gameMode.Hard:
                {
                    mySkList.Hurl.atkDamage = -30;
                    mySkList.Bullet.atkDamage = -8;
                    break;
                }
            case gameMode.Expert:
                {
                    mySkList.Hurl.atkDamage = -35;
                    mySkList.Bullet.atkDamage = -10;
                    break;
                }
        }
        // GetFields returns the class's public fields, which here are its four SkillInfo entries;
        // analyzeSkill reads them from mySkList.
        System.Reflection.FieldInfo[] fieldInfo = typeof(Skill_Cannon).GetFields();
        analyzeSkill(mySkList, fieldInfo);
    }

    protected override void onDead()
    {
        // Stops repeated calls from the several states that check hp each frame from running death
        // logic again.
        if (isDead) return;
        isDead = true;
        base.onDead();
        base.onDeadEnemy(false);
    }

    protected override void deadTask()
    {

    }

    public override void onHurt(AttackInfo atkInfo)
    {
        // No base call: a hit only spawns a RobotPart effect 2 units above the cannon at 0.7
        // scale.
        Transform robotPart = PoolManager.Instance.ShowEffect("RobotPart").GetComponent<Transform>();
        robotPart.position = new Vector2(transform.position.x, transform.position.y + 2);
        robotPart.localScale = Vector2.one * 0.7f;
    }

    string goSkill(float t)
    {
        // Probes ahead for Building-layer colliders; the result gates both the jump and the
        // oil-drum cases.
        Collider2D wall = moveTouchTarget(LayerMask.GetMask("Building"), 0.9f);//检测有无障碍物，并且障碍物是否是可摧毁障碍
        // A blocking wall may trigger a jump: running coroutines are stopped before JumpMove
        // starts by name.
        if ((bool)wall && UnityEngine.Random.value < jumpPrecent)
        {
            StopAllCoroutines();
            StartCoroutine("JumpMove");
            setAnim("JumpUp");
            return "";
        }
        // Random.Range with ints excludes its maximum, so this always returns skillName at index
        // 1.
        if ((bool)wall && wall.tag == "OilDrum" && UnityEngine.Random.value < beatPrecent)
        {
            return skillName[UnityEngine.Random.Range(1, 2)];
        }
        // The t roll (attackChance) comes after the wall checks, so jumps and oil-drum attacks
        // bypass it.
        if (UnityEngine.Random.value > t)
        {
            return "";
        }
        if (inAir)
        {
            return "";
        }
        // No attacks are chosen while the target is down, getting up or reviving.
        if (targetTSC.MyAction == Action.FallDown ||
            targetTSC.MyAction == Action.GetUp ||
            targetTSC.MyAction == Action.Revive)
        {
            return "";
        }
        System.Collections.Generic.List<string> hasSkill = new System.Collections.Generic.List<string>();
        for (int i = 0; i < skillName.Length; i++)
        {
            // Box centre is half the range ahead plus skillDisStart; e.g. centre x 0, facing 1,
            // skillDis 5 and start 5 give centre 7.5, covering x 5 to 10.
            float boxCenterPosX = col.bounds.center.x + skillDis[i] * 0.5f * facing;
            float boxCenterPosY = col.bounds.center.y;

            float atkH_distanceY = col.bounds.size.y;

            Vector2 boxPos = new Vector2(boxCenterPosX + skillDisStart[i] * facing, boxCenterPosY + skillDisYStart[i]);
            Vector2 boxSize = new Vector2(skillDis[i], (atkH_distanceY * skillDisYScale[i]));
            int cNUM = Physics2D.OverlapBoxAll(boxPos, boxSize, 0, (int)targetMask).Length;
            // Each skill in range rolls its own chance, so several can qualify in one frame.
            if (cNUM != 0 && UnityEngine.Random.value <= skillChance[i])
            {
                hasSkill.Add(skillName[i]);
            }
        }


        if (hasSkill.Count > 0)
        {
            // Picks uniformly among the skills that passed.
            return hasSkill[UnityEngine.Random.Range(0, hasSkill.Count)];
        }

        return "";
    }

    #region//子弹定义
    /// <summary>
    /// Spawns a muzzle effect, then a bomb that receives the facing, the target and mySkList.Hurl.
    /// </summary>
    void HurlBomb()//射击
    {
        FrameSound("s_bomb");
        Instantiate(EffectManager.Instance.Bomb_2).transform.position = shootPos.position;
        GameObject bombPrefab = EffectManager.Instance.Bomb;
        Vector3 pos = shootPos.position;
        Bomb bomb = Instantiate(bombPrefab, pos, Quaternion.identity).GetComponent<Bomb>();
        bomb.facing = facing;
        bomb.targetObj = targetT;
        bomb.thisSK = mySkList.Hurl;
    }

    /// <summary>
    /// Any value other than "up" fires horizontally; "up" uses (facing, 0.55), which normalises to
    /// about (0.876, 0.482) for facing 1, a rise of about 28.8 degrees.
    /// </summary>
    void Shoot(string dirStr = "forward")//射击
    {
        Bullet bullet = PoolManager.Instance.ShowEffect("Bullet2").GetComponent<Bullet>();
        bullet.transform.position = shootPos.position;
        // Sets the x scale to facing, so a pooled bullet is mirrored for the current direction.
        bullet.transform.localScale = new Vector2(facing, bullet.transform.localScale.y);
        Vector2 goDir;
        if (dirStr == "up")
        {
            goDir = new Vector2(facing, 0.55f);
        }
        else
        {
            goDir = new Vector2(facing, 0);
        }

        bullet.goDir = goDir.normalized;
        bullet.thisSK = mySkList.Bullet;
        // Rotates the sprite from the horizontal firing direction to goDir, so an upward shot is
        // tilted to match its path.
        bullet.transform.rotation = Quaternion.FromToRotation(new Vector2(facing, 0), goDir);
    }
    #endregion


}
