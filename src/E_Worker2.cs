/*
 * Runs one enemy worker as a state machine over the Action enum. Update makes the decisions
 * (wander, attack, recover from hits, die), FixedUpdate applies walking velocity and the airborne
 * transitions, and switchState maps a state name onto ThisAction together with that state's timers
 * and facing. Awake sets camp, speed, HP, sound and animation names and builds the
 * difficulty-scaled skill table; Start then finds the HpBar, HurtBox, HitBox and Body children.
 * goSkill is the attack chooser shared by Idle and Move, and hitBoxOnEnable later picks the skill
 * entry for the attack action it is given. While enabled, the instance is listed in
 * GameManager.EnemyBox.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class E_Worker2 : CharacterBase
{
    /// <summary>
    /// Damage table for this worker, rebuilt by loadSkill; hitBoxOnEnable copies one of its
    /// Attack_* entries into mySK.
    /// </summary>
    Skill_Worker2 mySkList;

    /// <summary>
    /// Membership in GameManager.EnemyBox follows the enabled state: added here, removed in
    /// OnDisable.
    /// </summary>
    private void OnEnable()
    {
        //添加到敌人列表
        GameManager.EnemyBox.Add(this);
    }

    private void OnDisable()
    {
        //从敌人列表中移除
        GameManager.EnemyBox.Remove(this);
    }

    protected override void Awake()
    {
        base.Awake();

        ThisCamp = Camp.Enemy;
        //最大移动速度
        moveSpeed = defaultMoveSpeed;
        //初始动作识别
        ThisAction = Action.Idle;
        //初始化当前HP
        hp = maxHp;

        //受击声效
        hurtSoundList = new string[] { "e_hurt0", "e_hurt1" };
        //死亡声效
        dieSoundList = new string[] { "e_die0" };
        //攻击声效
        atkSoundList = new string[] { "e_atk0", "e_atk1" };
        hurtAnimList = new string[] { "Hurt0", "Hurt1" };

        // loadSkill reads GameManager.Instance.selectGameMode, so the manager singleton must exist
        // when this Awake runs.
        loadSkill();
        loadProp();
    }

    protected override void Start()
    {
        base.Start();

        //设定寻路目标Layer
        targetMask = playerMask;

        //获取血条脚本
        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
        // hp was set to maxHp in Awake, so the bar starts full.
        myHpBar.initBar(hp, maxHp);

        //关闭指令地点碰撞
        Physics2D.queriesStartInColliders = false;

        //去hurtBox里面获取各种检测器
        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();

        //材质初始化
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        // A new Material is created for each worker, so the _Value set below applies to this
        // worker's own material object.
        render.material = myMat;
        //Shader变量
        render.sharedMaterial.SetFloat("_Value", shader_Value);

        //刚开始在追击，所以转头面向对方
        lookAtTarget(targetT);

        //初始化完毕之后
        afterStart();
    }

    protected override void Update()
    {
        base.Update();


        //修改血条层级
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.canvas != null)
        {
            // Keeps the HP bar canvas one sorting step under the sprite, e.g. sprite order 5 puts
            // the bar at 4. It is re-applied every frame so it follows any change to the sprite's
            // order.
            myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
        }

        //可能有多种状态的动作写在他们上面，合起来写一个switch
        switch (ThisAction)
        {
            #region 思考
            //空闲状态
            case Action.Idle:
                //如果没有开启AI结束此次循环
                if (noAI)
                {
                    // With noAI set, the worker stays in Idle untouched, and the hp check below is
                    // skipped as well.
                    break;
                }

                //如果hp小于等于0转入死亡状态
                if (hp <= 0)
                {
                    // A dead worker in Idle runs the death logic and goes straight to the Dead
                    // animation.
                    onDead();
                    setAnim("Dead", true);
                    break;
                }

                //实时检测是否在空中
                checkInAir();
                //实时面向敌人
                dynamicOrder(targetT);

                //指令技能释放结果
                releaseSkill = goSkill(attackChance);
                // goSkill returns "" when no attack was chosen, and also when it started a jump
                // instead. A non-empty result is passed straight to setAnim as the animation name.
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                    break;
                }

                //Idle状态时间大于2秒时，可以开始思考
                if (clipTime > 2 && Random.value <= moveChance)
                {
                    // Wandering starts only after clipTime exceeds 2 and a per-frame roll passes
                    // moveChance. The new x comes from createMoveX around targetT within roundX,
                    // and y stays at the current height, so the walk is purely horizontal.
                    float ranX = createMoveX(targetT, roundX.x, roundX.y);
                    targetPos = new Vector2(ranX, transform.position.y);

                    //如果目标点 和 自己点差距小于0.5m，持续Idle
                    if (Mathf.Abs(transform.position.x - ranX) < 0.5f)
                    {
                        // Points within 0.5 of the current x are skipped, so no walk starts that
                        // FixedUpdate's 0.1 stop margin would end almost at once.
                        break;
                    }

                    //标记 向左 和 向右
                    var behindL = facing == -1 && transform.position.x < ranX;
                    // True when the chosen point lies behind the current facing, e.g. facing -1 at
                    // x = 2 with ranX = 5 makes behindL true.
                    var behindR = facing == 1 && transform.position.x > ranX;

                    //检测上一级中写的moveTouchTarget若单位前方1米存在建筑物，进入下一级, 
                    //并检测是自己走过头了还是目标点在自己后方，
                    if (moveTouchTarget(targetMask) && (behindL || behindR))
                    {
                        setAnim("Move");
                        break;
                    }
                    //否则进入下一级
                    else
                    {
                        // Touching something on targetMask while the point is still ahead means no
                        // walk this frame; with nothing touched, control falls through to Move.
                        if (moveTouchTarget(targetMask))
                        {
                            break;
                        }
                    }

                    //目标点在自己前方，前方没有建筑，则进入Move行为
                    setAnim("Move");
                }

                break;

            //移动状态
            case Action.Move:
                if (noAI)
                {
                    break;
                }

                checkInAir();
                dynamicOrder(targetT);

                //指令技能释放结果
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill, true);
                    break;
                }

                //指定行走剩余大于0直接持续行走
                if (Time.time - nowMoveTime < moveTime)
                {
                    // moveTime and nowMoveTime are both set on entering Move. For example,
                    // moveTime 3 started at t = 10 keeps walking until t = 13.
                    break;
                }

                //在离开建筑物，消磨一个moveTimes，并根据概率重新进入move行为
                if (Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3f)
                {
                    // A new point is picked and the timer restarted without leaving Move, so while
                    // the target is more than 3 units away horizontally, this branch never lets
                    // the worker drop back to Idle.
                    float ranX = createMoveX(targetT, roundX.x, roundX.y);
                    targetPos = new Vector2(ranX, transform.position.y);
                    lookAtTarget(targetT);
                    nowMoveTime = Time.time;
                    break;
                }
                //并检测moveTimes进入行为是否大于0，若moveTimes为0，则进入idle
                setAnim("Idle", true);

                break;

            //着地状态
            case Action.Landed:
                // Landed, the attacks and GetUp all return to Idle once clipTime reaches 1 and
                // _Act allows acting again.
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle", true);
                }
                break;

            #endregion

            #region 受击
            //受到hit状态
            case Action.Hurt0:
            case Action.Hurt1:
                // Hurt states wait for _Act before turning to the target and running checkHurt.
                if (!_Act)
                    break;
                lookAtTarget(targetT);
                checkHurt();
                break;


            //僵硬状态
            case Action.Stiff:
                // myStiffTime is reduced by the frame time before the test and set to 0 when it
                // runs out, e.g. 0.3 s lasts about 18 frames at 60 fps.
                if ((myStiffTime -= Time.deltaTime) <= 0)
                {
                    myStiffTime = 0;
                    setAnim("Idle");
                }
                break;


            //击飞状态
            case Action.FallFly:
                //如果在地上，且动画播放了1s和动作可以使用，则进入Idle
                if (!inAir && clipTime > 2 && _Act)
                {
                    // Recovery needs the worker grounded, clipTime over 2 and _Act; the hp check
                    // below still runs in the same frame.
                    setAnim("Idle");
                }

                //并检查hp是否小于0，进入dead行为
                if (hp <= 0)
                {
                    // onDead returns early once isDead is set, so calling it every frame while hp
                    // stays at or below 0 in these airborne states takes effect only once.
                    onDead();
                    break;
                }

                break;

            //击飞状态2
            case Action.FallFly2:
                //并检查hp是否小于0，进入dead行为
                if (hp <= 0)
                {
                    onDead();
                    break;
                }
                break;

            //空中受到hit状态
            case Action.HurtAir:
                //并检查hp是否小于0，进入dead行为
                if (hp <= 0)
                {
                    onDead();
                    break;
                }
                break;

            //倒地状态
            case Action.FallDown:
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead", true);
                    break;
                }

                //并检测是否只看倒地时间，若到了看倒地时间则进入起身状态
                if (Time.time - nowLieTime >= lieTime)
                {
                    // isDead keeps a worker that was killed while lying down from getting up.
                    if (!isDead)
                        setAnim("GetUp", true);
                    break;
                }

                break;

            #endregion

            #region 死亡
            //死亡行为
            case Action.Dead:
                if (Time.time - nowLieTime >= lieTime)
                {
                    // deadTask runs once lieTime has passed since entering Dead, and again on each
                    // later frame while the state stays Dead.
                    deadTask();
                }
                break;
            #endregion

            #region 其他状态下需要等待动画播完才能回到IDLE状态

            //攻击状态
            case Action.Attack_0:
            case Action.Attack_1:
            case Action.Attack_2:
            case Action.Attack_k0:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle", true);
                }
                break;

            //起身状态
            case Action.GetUp:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle", true);
                }

                break;
            #endregion
        }
    }
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        switch (this.ThisAction)
        {
            case Action.Move:
                //移动状态 如果卡在坡面上，速度变为正常5倍
                if (isSlope && Mathf.Abs(rb.velocity.x) < 1)
                {
                    // On a slope with horizontal speed under 1, walk speed becomes five times
                    // normal (default 2 gives 10); the else branch restores it as soon as the
                    // worker is moving or off the slope.
                    moveSpeed = defaultMoveSpeed * 5f;
                }
                else
                {
                    moveSpeed = defaultMoveSpeed;
                }

                //检测目标点位于自身左边还是右边
                if (transform.position.x > targetPos.x)
                {
                    // Only the x velocity is replaced; y keeps gravity and any jump velocity.
                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                }
                else
                {
                    rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                }

                //在停止时切换回Idle状态。0.1的范围是避免出现不停微小移动的情况
                if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f)
                {
                    setAnim("Idle");
                }


                //标记 向左 和 向右
                var aheadL = facing == -1 && transform.position.x > targetPos.x;
                // True when targetPos is still ahead in the facing direction; combined with
                // touching a target, this ends the walk instead of pushing into it.
                var aheadR = facing == 1 && transform.position.x < targetPos.x;

                //在行走途中检测moveTouchTarget若单位前方1米存在建筑物，进入下一级, 
                //并检测是自己走过头了还是目标点在自己后方，
                if (moveTouchTarget(targetMask) && (aheadL || aheadR))
                {
                    setAnim("Idle");
                    break;
                }
                break;

            //跳跃上升状态
            case Action.JumpUp:
                //如果y轴速度小于0，进入jump下降状态
                if (rb.velocity.y <= 0)
                {
                    setAnim("JumpFall");
                }
                //检测是否落地
                checkLand();
                break;

            //跳跃上升状态
            case Action.JumpFall:
                //检测是否落地
                checkLand();
                break;

            //击飞状态
            case Action.FallFly:
                //根据y轴速度下坠时转入FallFly2
                if (rb.velocity.y < 0)
                {
                    // Landing is not checked in FallFly itself; the worker switches to FallFly2 on
                    // the way down, and checkLand runs there.
                    setAnim("FallFly2");
                }
                break;

            //击飞2
            case Action.FallFly2:
                //检测是否落地
                checkLand();
                break;

            //空中受击状态
            case Action.HurtAir:
                //检测是否落地
                checkLand();
                break;
        }
    }
    //状态转换器
    protected override void switchState(string stateName)
    {
        // The base class handles the name first, then the name selects ThisAction plus any setup
        // for that state. Names not listed leave ThisAction unchanged here.
        base.switchState(stateName);

        //状态转换
        switch (stateName)
        {
            //攻击0状态
            case "Attack_0":
                ThisAction = Action.Attack_0;
                break;
            //攻击1状态
            case "Attack_1":
                ThisAction = Action.Attack_1;
                break;
            //攻击k0状态
            case "Attack_k0":
                ThisAction = Action.Attack_k0;
                break;
            //攻击2状态
            case "Attack_2":
                ThisAction = Action.Attack_2;
                break;

            //空闲状态
            case "Idle":
                //重置各种数值 包括攻击连击数，行为次数，是否使用绝招
                reSetVaule();
                //重置面向
                lookAtTarget(targetT);
                ThisAction = Action.Idle;
                break;

            //行走状态
            case "Move":
                //刷新面向
                lookAtTarget(targetT);
                //转变为可换身份状态
                crossTarget = 1;
                //赋值行走时间
                moveTime = Random.Range(moveRTime.x, moveRTime.y);
                //刷新行走开始行走时间
                nowMoveTime = Time.time;

                ThisAction = Action.Move;
                break;


            //跳跃上升状态
            case "JumpUp":
                //刷新跳跃高度
                rb.velocity = new Vector2(0, autoJumpHigh);
                ThisAction = Action.JumpUp;
                break;

            //跳跃下降状态
            case "JumpFall":
                ThisAction = Action.JumpFall;
                break;

            //着陆状态
            case "Landed":
                ThisAction = Action.Landed;
                break;


            //受到hit状态1
            case "Hurt0":
                //调整朝向面向目标
                setOrder(targetT, -1);
                ThisAction = Action.Hurt0;
                break;

            //受到hit状态2
            case "Hurt1":
                //调整朝向面向目标
                setOrder(targetT, -1);
                ThisAction = Action.Hurt1;
                break;


            //僵硬状态
            case "Stiff":
                ThisAction = Action.Stiff;
                break;


            //空中受到hit状态1
            case "HurtAir":
                //调整朝向面向目标
                setOrder(targetT, -1);
                ThisAction = Action.HurtAir;
                break;

            //击飞状态
            case "FallFly":
                //调整朝向面向目标
                setOrder(targetT, -1);

                ThisAction = Action.FallFly;
                break;
            //击飞状态
            case "FallFly2":
                //调整朝向面向目标
                setOrder(targetT, -1);

                ThisAction = Action.FallFly2;
                break;

            //倒地状态
            case "FallDown":
                //刷新倒地时间，计算倒地时间
                nowLieTime = Time.time;
                ThisAction = Action.FallDown;
                break;

            //死亡行为
            case "Dead":
                //刷新倒地时间，计算倒地时间
                nowLieTime = Time.time;
                ThisAction = Action.Dead;
                break;

            //落地后不使用属性倒地
            case "FallDown_noParam":
                // Enters FallDown without restamping nowLieTime, so the lie timer is measured from
                // whatever stamp it already holds.
                ThisAction = Action.FallDown;
                break;

            //起身状态
            case "GetUp":
                ThisAction = Action.GetUp;
                break;


        }
    }

    //hitBox.遇到敌人时，使用it的hitBox.onEnable语句。并根据state调动数据脚本（伤害、数值计算）
    public override void hitBoxOnEnable(Action _thisAction)
    {
        //重置招式属性以及数值
        reSetSkillInfo();

        // mySK is reset first; any action other than the four attacks leaves it in that reset
        // state.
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
            case Action.Attack_2:
                mySK = mySkList.Attack_2;
                break;
        }
    }

    //死亡方法里自定义
    protected override void onDead()
    {
        // Guard so the death handling and onDeadEnemy run once per life, even though Update calls
        // onDead on every frame while hp is at or below 0.
        if (isDead) { return; }
        isDead = true;
        base.onDead();

        base.onDeadEnemy(true);
    }
    protected override void deadTask()
    {
        base.deadTask();
    }
    public override void loadSkill()
    {
        // A new Skill_Worker2 is built on every call, so damage values do not carry over from an
        // earlier load.
        mySkList = new Skill_Worker2();

        //load local skill list
        switch (GameManager.Instance.selectGameMode)
        {
            // Damage values are stored as negative numbers. Normal and Hard share one table, and
            // any other mode keeps Skill_Worker2's own values.
            case gameMode.Easy:
                mySkList.Attack_0.atkDamage = -10;
                mySkList.Attack_1.atkDamage = -10;
                mySkList.Attack_k0.atkDamage = -10;
                mySkList.Attack_2.atkDamage = -14;
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                mySkList.Attack_0.atkDamage = -12;
                mySkList.Attack_1.atkDamage = -13;
                mySkList.Attack_k0.atkDamage = -14;
                mySkList.Attack_2.atkDamage = -15;
                break;
            case gameMode.Expert:
                mySkList.Attack_0.atkDamage = -16;
                mySkList.Attack_1.atkDamage = -17;
                mySkList.Attack_k0.atkDamage = -18;
                mySkList.Attack_2.atkDamage = -20;
                break;

        }


        // The public fields of Skill_Worker2 are read by reflection and handed to analyzeSkill
        // with the instance, so any public field added there is passed along too.
        FieldInfo[] skListFields = typeof(Skill_Worker2).GetFields();
        analyzeSkill(mySkList, skListFields);
    }

    //释放技能方法
    string goSkill(float t)
    {
        //检测脚下是否有建筑，如果有则检测是否可以进入跳跃蓄力状态
        Collider2D barrier = moveTouchTarget(LayerMask.GetMask("Building"));
        // When a Building collider is touched ahead, a jumpPrecent roll starts a jump: running
        // coroutines are stopped, JumpMove is started and JumpUp is requested. "" is returned so
        // the caller starts no attack.
        if (barrier && Random.value < jumpPrecent)
        {
            //调动协程，跳到目标物释放技能
            StopAllCoroutines();
            StartCoroutine("JumpMove");

            setAnim("JumpUp");
            return "";
        }

        //捡垃圾
        if (barrier && barrier.tag == "OilDrum" && Random.value < beatPrecent)
        {
            // The integer Random.Range(0, 3) excludes 3, so this picks one of the first three
            // skill names; skillName needs at least three entries.
            return skillName[Random.Range(0, 3)];
        }


        //清空技能队列
        List<string> skillGroup = new List<string>();

        #region 技能释放代码

        // t is the attack chance: with t = 0.3, about 70% of calls stop here.
        if (Random.value > t)
        {
            return "";
        }

        //在跳跃行为过程中不使用技能
        if (inAir)
        {
            return "";
        }
        // No attack is chosen while the target is down, getting up or reviving.
        if (
            targetTSC.MyAction == Action.FallDown ||
            targetTSC.MyAction == Action.GetUp ||
            targetTSC.MyAction == Action.Revive)
        {
            return "";
        }

        for (int i = 0; i < skillName.Length; i++)
        {
            // Each skill gets a box in front of the collider. Example: centre x 0, facing 1,
            // skillDis 2, skillDisStart 0.5 puts x at 1 and the box centre at 1.5, 2 wide, so it
            // covers 0.5 to 2.5 and is checked against targetMask.
            float x = col.bounds.center.x + (skillDis[i] * 0.5f) * facing;
            float y = col.bounds.center.y;
            float h = col.bounds.size.y;
            //边缘为文件架中心点 + 投射到技能长一半的距离 （偏移量）
            Vector2 boxCenter = new Vector2(x + (skillDisStart[i] * facing), y + skillDisYStart[i]);
            //可触范围即为技能长 乘 y轴技能偏移量 单位偏移值修正技能Y轴
            Vector2 boxSize = new Vector2(skillDis[i], h * skillDisYScale[i]);
            //筛选触碰到的对象个数
            if (Physics2D.OverlapBoxAll(boxCenter, boxSize, 0, targetMask).Length > 0)
            {
                //满足释放条件则开始添加技能到队列
                if (Random.value <= skillChance[i])
                    skillGroup.Add(skillName[i]);
            }
        }

        #endregion

        // Each skill in range joins the list by its own skillChance roll, then one is drawn
        // uniformly; an empty list means no attack.
        if (skillGroup.Count <= 0)
        {
            return "";
        }

        //返回队列中随机一个技能状态
        string s = skillGroup[Random.Range(0, skillGroup.Count)];
        return s;
    }
}
