/*
 * An enemy fighter driven by a per-frame state machine: Update runs the AI and ends each
 * animation-based state, FixedUpdate moves the rigidbody and checks landings, and switchState is
 * where a requested animation name sets ThisAction and resets per-state timers. Skill data is
 * built once in Awake by loadSkill with difficulty-scaled damage, and hitBoxOnEnable later picks
 * the entry for the attack that is playing. goSkill chooses an attack or a jump by testing wall
 * contact, the target's state and one overlap box per skill. The enemy is in GameManager.EnemyBox
 * only while the component is enabled.
 */
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

public class E_GlassPurple : CharacterBase
{
    /// <summary>
    /// Holds this enemy's four attacks; created in loadSkill and read by hitBoxOnEnable, so it
    /// stays null until Awake has run.
    /// </summary>
    private Skill_GlassPurple mySkList = null;
    #region 技能参数列表
    [Header("使用武器")]
    public SpriteRenderer ax;
    public Sprite weaponSprite;
    #endregion

    private void OnEnable()
    {
        // Enabling and disabling keep registration in step with activity, so a disabled enemy is
        // not in EnemyBox.
        GameManager.EnemyBox.Add(this);
    }

    private void OnDisable()
    {
        GameManager.EnemyBox.Remove(this);
    }
    protected override void Awake()
    {
        base.Awake();

        // Everything here runs before Start, so the hp passed to initBar in Start is already
        // maxHp.
        this.ThisCamp = Camp.Enemy;
        this.moveSpeed = this.defaultMoveSpeed;
        this.ThisAction = Action.Idle;
        this.hp = this.maxHp;

        this.hurtAnimList = new string[] { "Hurt0" };
        this.hurtSoundList = new string[] { "e2_hurt0", "e2_hurt1" };
        this.dieSoundList = new string[] { "e2_die0" };
        this.atkSoundList = new string[] { "e2_atk0", "e2_atk1" };

        ax.sprite = weaponSprite;
        // The skills load in Awake, which runs before any state can call hitBoxOnEnable and read
        // mySkList.
        loadSkill();
        loadProp();
    }

    protected override void Start()
    {
        base.Start();
        targetMask = playerMask;
        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
        myHpBar.initBar(this.hp, this.maxHp);
        // This is a global Physics2D setting, so from here on no query anywhere in the scene
        // reports a collider that contains the query's start point.
        Physics2D.queriesStartInColliders = false;
        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        /*设置材质著色*/
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        // Assigning a new Material makes sharedMaterial this per-enemy instance, so setting _Value
        // on it does not touch other renderers.
        render.material = myMat;
        render.sharedMaterial.SetFloat("_Value", shader_Value);

        // The enemy turns toward targetT once before afterStart runs.
        lookAtTarget(targetT);
        afterStart();
    }

    private void LateUpdate()
    {
        // Runs after the frame's order changes so the weapon always sorts one layer above the
        // body.
        ax.sortingOrder = render.sortingOrder + 1;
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
                    // The bar canvas sorts one layer below the body, so it follows the changes
                    // that dynamicOrder and setOrder make.
                    myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
                }
            }
        }
        switch (ThisAction)
        {
            #region Idle（人形判定）
            case Action.Idle:
                // With noAI set, Idle never checks hp, so such an enemy does not die from this
                // branch.
                if (noAI) { return; }
                // 死亡
                if (this.hp <= 0) { this.onDead(); setAnim("Dead", true); return; }
                // AI ================================
                // 水空检测
                checkInAir();
                // 确保不会将玩家挡在脚本前
                dynamicOrder(targetT);
                // goSkill can itself start a jump and still return an empty string, so an empty
                // result does not always mean nothing happened.
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    // 动态确保不会将玩家挡在脚本前
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                }
                else if (clipTime > 2f && Random.value <= moveChance)
                {
                    // 后备手段：时间充足摇一摇
                    float moveX = createMoveX(targetT, roundX.x, roundX.y, false);
                    targetPos = new Vector2(moveX, transform.position.y);
                    // Skips the move when the chosen x is within 0.5 of the current x; for
                    // example, at x 3.2 a moveX of 3.5 gives 0.3, and the enemy stays idle.
                    if (Mathf.Abs(transform.position.x - moveX) < 0.5f) { return; }
                    // Behind means the chosen x lies on the side opposite to facing; walking there
                    // moves away from a target the enemy is touching.
                    bool behindL = (facing == -1f && transform.position.x < moveX);
                    bool behindR = (facing == 1f && transform.position.x > moveX);
                    // Moves when not touching the target, or when touching it but walking away;
                    // touching it while the chosen x lies ahead keeps the enemy idle.
                    if (moveTouchTarget(targetMask, 0.9f) && (behindL || behindR)) { setAnim("Move"); }
                    else if (!moveTouchTarget(targetMask, 0.9f)) { setAnim("Move"); }
                }
                break;
            #endregion

            #region Move（人形判定）
            case Action.Move:
                if (noAI) { return; }
                // 水空检测
                checkInAir();
                // 确保不会将玩家挡在脚本前
                dynamicOrder(targetT);
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    // 动态确保不会将玩家挡在脚本前
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                    break;
                }
                if (noAI) { return; }
                // 到时间停止移动 // or 距离不可攻击
                if (Time.time - nowMoveTime >= moveTime)
                {
                    // When moveTime runs out, a new x is chosen if the chance roll passes or the
                    // target is more than 3 units away on x; otherwise the enemy goes back to
                    // Idle.
                    if (Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3)
                    {
                        float moveX = createMoveX(targetT, roundX.x, roundX.y, false);
                        targetPos = new Vector2(moveX, transform.position.y);
                        lookAtTarget(targetT);
                        nowMoveTime = Time.time;
                    }
                    else
                    {
                        setAnim("Idle", true);
                    }
                }
                break;
            #endregion

            #region Attack_0（人形判定）
            case Action.Attack_0:
                // An attack state ends only after clipTime reaches 1 and _Act is set, which ties
                // the change to the end of the animation.
                if (clipTime >= 1 && _Act)
                {
                    // After Attack_0 ends, 40% of rolls chain into Attack_k0 and the other 60%
                    // chain into Attack_heavy.
                    if (Random.value <= 0.4f)
                    {
                        setAnim("Attack_k0", 0.2f);
                    }
                    else
                    {
                        setAnim("Attack_heavy", 0.1f);
                    }
                }
                break;
            #endregion

            #region Attack_1（人形判定）
            case Action.Attack_1:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle", true);
                }
                break;
            #endregion

            #region Attack_k0（人形判定）
            case Action.Attack_k0:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle", true);
                }
                break;
            #endregion

            #region Attack_heavy（人形判定）
            case Action.Attack_heavy:
                if (clipTime >= 1 && _Act)
                {                    
                    setAnim("Idle");
                }
                break;
            #endregion

            #region Hurt0/1（人形判定）
            // 根据动画帧数来判断是否动画播放完毕
            case Action.Hurt0:
            case Action.Hurt1:
                // The hurt states wait for _Act, then turn to the target and hand over to
                // checkHurt.
                if (_Act)
                {
                    lookAtTarget(targetT);
                    checkHurt();
                }
                break;
            #endregion

            #region Stiff（人形判定）
            case Action.Stiff:
                // The stiff timer counts down by frame time; a stiffTime of 0.5 at 60 fps lasts
                // about 30 frames, then the timer is clamped to 0 and the enemy goes back to Idle.
                if ((myStiffTime -= Time.deltaTime) <= 0)
                {
                    myStiffTime = 0;
                    setAnim("Idle");
                }
                break;
            #endregion

            #region FallFly（人形判定）
            // 根据动画帧数来判断是否动画播放完毕
            case Action.FallFly:
                // Only gets up after touching ground and once clipTime passes 2.
                if (!inAir)
                {
                    if (clipTime > 2 && _Act) { setAnim("Idle"); }
                }
                // The airborne states call onDead without playing Dead, so the death animation
                // comes from the later fall states.
                if (this.hp <= 0 && !isDead) { this.onDead(); }
                break;
            #endregion

            #region FallFly2（人形判定）
            case Action.FallFly2:
                if (this.hp <= 0 && !isDead) { this.onDead(); }
                break;
            #endregion

            #region HurtAir（人形判定）
            case Action.HurtAir:
                if (this.hp <= 0 && !isDead) { this.onDead(); }
                break;
            #endregion

            #region FallDown（人形判定）
            case Action.FallDown:
                // While lying down, zero hp plays Dead; otherwise GetUp plays once lieTime has
                // passed since nowLieTime.
                if (this.hp <= 0) { this.onDead(); setAnim("Dead", true); }
                else if (Time.time - nowLieTime >= lieTime && !isDead) { setAnim("GetUp", true); }
                break;
            #endregion

            #region Dead（人形判定）
            case Action.Dead:
                // nowLieTime is reset on entering Dead, so deadTask runs lieTime seconds after
                // death and is called on every later frame.
                if (Time.time - nowLieTime >= lieTime) { deadTask(); }
                break;
            #endregion

            #region GetUp（人形判定）
            case Action.GetUp:
                if (clipTime >= 1 && _Act) { setAnim("Idle", true); }
                break;
            #endregion

            #region Landed（人形判定）
            case Action.Landed:
                if (clipTime >= 1 && _Act) { setAnim("Idle", true); }
                break;
            #endregion

            #region GetUpRoll（人形判定）
            case Action.GetUpRoll:
                break;
                #endregion
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        switch (ThisAction)
        {
            #region Move（人形判定）
            case Action.Move:
                if (noAI) { return; }
                // On a slope, when horizontal speed falls below 1, the speed is raised to five
                // times the default so the enemy can climb.
                if (isSlope && Mathf.Abs(rb.velocity.x) < 1) { moveSpeed = defaultMoveSpeed * 5; }
                else { moveSpeed = defaultMoveSpeed; }
                // Only x velocity is set here; y is kept so gravity still acts while walking.
                if (transform.position.x > targetPos.x) { rb.velocity = new Vector2(-moveSpeed, rb.velocity.y); }
                else { rb.velocity = new Vector2(moveSpeed, rb.velocity.y); }
                // Arriving within 0.1 units of targetPos ends the walk.
                if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f) { setAnim("Idle"); }
                // Ahead means targetPos lies on the facing side, so walking on would push into a
                // target that is already touched; the walk stops instead.
                bool aheadL = (facing == -1f && transform.position.x > targetPos.x);
                bool aheadR = (facing == 1f && transform.position.x < targetPos.x);
                if (moveTouchTarget(targetMask, 0.9f) && (aheadL || aheadR)) { setAnim("Idle"); }
                break;
            #endregion

            #region JumpUp（人形判定）
            case Action.JumpUp:
                // At the top of a jump, when y velocity turns negative, the enemy goes into
                // Attack_k0, which makes an air kick on the way down.
                if (rb.velocity.y < 0.0f) setAnim("Attack_k0", 0.2f);
                checkLand();
                break;
            #endregion

            #region JumpFall（人形判定）
            case Action.JumpFall:
                checkLand();
                break;
            #endregion

            #region FallFly（人形判定）
            case Action.FallFly:
                // The knock-up turns into FallFly2 once y velocity turns negative, and FallFly2
                // then waits for checkLand.
                if (rb.velocity.y < 0) { setAnim("FallFly2"); }
                break;
            #endregion

            #region FallFly2（人形判定）
            case Action.FallFly2:
                checkLand();
                break;
            #endregion

            #region HurtAir（人形判定）
            case Action.HurtAir:
                checkLand();
                break;
            #endregion
        }
    }

    protected override void switchState(string stateName)
    {
        // The base runs first; each case then sets ThisAction, which Update and FixedUpdate use to
        // choose their branch on the next frame.
        base.switchState(stateName);
        switch (stateName)
        {
            #region Idle
            case "Idle":
                reSetVaule();
                //转向目标
                lookAtTarget(targetT);
                //进入行动
                ThisAction = Action.Idle;
                break;
            #endregion

            #region Move
            // Move picks a fresh walk length from moveRTime and stamps nowMoveTime; Update
            // compares the two when it decides whether to keep walking.
            case "Move":
                //转向目标
                lookAtTarget(targetT);
                //基础条件
                crossTarget = 1;
                //长短距离
                moveTime = Random.Range(moveRTime.x, moveRTime.y);
                //锁定开始时间
                nowMoveTime = Time.time;
                //进入行动
                ThisAction = Action.Move;
                break;
            #endregion

            #region Attack_0
            case "Attack_0":
                ThisAction = Action.Attack_0;
                break;
            #endregion

            #region Attack_1
            case "Attack_1":
                ThisAction = Action.Attack_1;
                break;
            #endregion

            #region Attack_k0
            case "Attack_k0":
                ThisAction = Action.Attack_k0;
                break;
            #endregion

            #region Attack_heavy
            case "Attack_heavy":
                ThisAction = Action.Attack_heavy;
                break;
            #endregion

            #region JumpUp
            // The jump is straight up: x velocity is set to zero and y to autoJumpHigh.
            case "JumpUp":
                // 进入上升阶段
                rb.velocity = new Vector2(0, autoJumpHigh); // 立刻拥有向上速度
                ThisAction = Action.JumpUp;
                break;
            #endregion

            #region JumpFall
            case "JumpFall":
                // 进入下落阶段
                ThisAction = Action.JumpFall;
                break;
            #endregion

            #region Landed
            case "Landed":
                ThisAction = Action.Landed;
                break;
            #endregion

            #region Hurt0
            case "Hurt0":
                //动态确保不会将玩家挡在脚本前
                setOrder(targetT, -1);
                ThisAction = Action.Hurt0;
                break;
            #endregion

            #region Stiff
            case "Stiff":
                ThisAction = Action.Stiff;
                break;
            #endregion

            #region HurtAir
            case "HurtAir":
                //动态确保不会将玩家挡在脚本前
                setOrder(targetT, -1);
                ThisAction = Action.HurtAir;
                break;
            #endregion

            #region FallFly
            case "FallFly":
                //动态确保不会将玩家挡在脚本前
                setOrder(targetT, -1);
                // 进入被击飞阶段
                ThisAction = Action.FallFly;
                break;
            #endregion

            #region FallFly2
            case "FallFly2":
                //动态确保不会将玩家挡在脚本前
                setOrder(targetT, -1);
                // 进入被击飞下落阶段
                ThisAction = Action.FallFly2;
                break;
            #endregion

            #region FallDown
            // Entering FallDown stamps nowLieTime, which starts the wait before GetUp.
            case "FallDown":
                // 返回倒地时间
                nowLieTime = Time.time;
                ThisAction = Action.FallDown;
                break;
            #endregion

            #region Dead
            case "Dead":
                nowLieTime = Time.time;
                ThisAction = Action.Dead;
                break;
            #endregion

            #region FallDown_noParam
            // Enters FallDown without stamping nowLieTime, so the earlier lie timer keeps
            // counting.
            case "FallDown_noParam":
                ThisAction = Action.FallDown;
                break;
            #endregion

            #region GetUp
            case "GetUp":
                ThisAction = Action.GetUp;
                break;
                #endregion
        }
    }

    public override void hitBoxOnEnable(Action _thisAction)
    {
        // Skill info is reset first, so an action with no case here keeps the reset values in
        // mySK.
        reSetSkillInfo();
        switch (_thisAction)
        {
            #region Attack_0
            case Action.Attack_0:
                this.mySK = mySkList.Attack_0;
                break;
            #endregion
            #region Attack_1
            case Action.Attack_1:
                this.mySK = mySkList.Attack_1;
                break;
            #endregion
            #region Attack_k0
            case Action.Attack_k0:
                this.mySK = mySkList.Attack_k0;
                break;
            #endregion
            #region Attack_heavy
            case Action.Attack_heavy:
                this.mySK = mySkList.Attack_heavy;
                break;
                #endregion
        }
    }
    public override void loadSkill()
    {
        // A new Skill_GlassPurple starts with its own defaults, and only atkDamage is changed
        // below.
        mySkList = new Skill_GlassPurple();
        #region 难度参数修正 KEY
        // Damage values are negative, so larger magnitudes hit harder; Attack_1 goes from -16 on
        // Easy to -20 on Normal and Hard and -22 on Expert. Any other mode keeps the defaults.
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                {
                    mySkList.Attack_0.atkDamage = -8;
                    mySkList.Attack_1.atkDamage = -16;
                    mySkList.Attack_k0.atkDamage = -8;
                    mySkList.Attack_heavy.atkDamage = -12;
                }
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                {
                    mySkList.Attack_0.atkDamage = -10;
                    mySkList.Attack_1.atkDamage = -20;
                    mySkList.Attack_k0.atkDamage = -10;
                    mySkList.Attack_heavy.atkDamage = -14;
                }
                break;
            case gameMode.Expert:
                {
                    mySkList.Attack_0.atkDamage = -10;
                    mySkList.Attack_1.atkDamage = -22;
                    mySkList.Attack_k0.atkDamage = -12;
                    mySkList.Attack_heavy.atkDamage = -18;
                }
                break;
        }
        #endregion
        // GetFields with no flags returns the public fields, so all four SkillInfo fields go to
        // analyzeSkill after the difficulty changes have been made.
        FieldInfo[] fields = typeof(Skill_GlassPurple).GetFields();
        analyzeSkill(mySkList, fields);
    }

    protected override void onDead()
    {
        // Several Update states call onDead on every frame while hp is zero or below; the isDead
        // guard runs the death handling once.
        if (isDead) { return; }
        isDead = true;
        base.onDead();
        onDeadEnemy(true);
    }

    protected override void deadTask()
    {
        base.deadTask();
    }

    /// <summary>
    /// 空气墙技能分布 欢喜操作
    /// </summary>
    private string goSkill(float t)
    {
        // 是否撞空气墙 等待KEY
        Collider2D _built = moveTouchTarget(LayerMask.GetMask("Building"), 0.9f);
        // A Building collider within 0.9 in front counts as a wall: a jumpPrecent roll starts
        // JumpMove and JumpUp, and otherwise an OilDrum may be struck with skill index 1, 2 or 3,
        // since the int Random.Range excludes the upper bound.
        if (_built)
        {
            if (Random.value < jumpPrecent)
            {
                StopAllCoroutines();
                StartCoroutine("JumpMove");
                setAnim("JumpUp");
                return "";
            }
            else if (_built.tag == "OilDrum")
            {
                if (Random.value < beatPrecent)
                {
                    // This return skips the attackChance, inAir and target-state checks below.
                    return skillName[Random.Range(1, 4)];
                }
            }
        }


        // 是否发动技能
        if (Random.value > t) { return ""; }
        // 是否进入跳升或者下落阶段
        if (inAir == true) { return ""; }
        // 是否对方不可被攻击
        if (targetTSC.MyAction == Action.FallDown ||
            targetTSC.MyAction == Action.GetUp ||
            targetTSC.MyAction == Action.Revive) { return ""; }


        // Each skill whose box holds a target and whose skillChance roll passes goes into the
        // list, and one list entry is then returned at random.
        List<string> _releaseSkill = new List<string>();
        for (int i = 0; i < skillName.Length; i++)
        {
            // The box starts at the collider centre, shifts half of skillDis plus skillDisStart in
            // the facing direction, and spans skillDis in width; for example, with centre x 0,
            // skillDis 2, skillDisStart 0.5 and facing 1, the box is centred at 1.5 and spans 0.5
            // to 2.5.
            float centerX = col.bounds.center.x + skillDis[i] * 0.5f * facing;
            float centerY = col.bounds.center.y;
            float colHeight = col.bounds.size.y;
            // 建立一个矩形区域，检测区域内玩家
            Vector2 boxCenter = new Vector2(centerX + skillDisStart[i] * facing, centerY + skillDisYStart[i]);
            Vector2 boxSize = new Vector2(skillDis[i], colHeight * skillDisYScale[i]);
            // Only layers in targetMask count, and Start sets targetMask to playerMask.
            Collider2D[] dete_Targets = Physics2D.OverlapBoxAll(boxCenter, boxSize, 0, targetMask);
            if (dete_Targets.Length != 0)
            {
                // 攻击几率
                if (Random.value <= skillChance[i])
                {
                    _releaseSkill.Add(skillName[i]);
                }
            }

        }
        if (_releaseSkill.Count <= 0)
        {
            return "";
        }
        else
        {
            // The int Random.Range excludes Count, so every candidate has the same chance.
            return _releaseSkill[Random.Range(0, _releaseSkill.Count)];
        }
    }
}
