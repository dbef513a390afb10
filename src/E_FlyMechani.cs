/*
 * An enemy character that flies around its target and shoots. It is listed in GameManager.EnemyBox
 * only while enabled. Awake sets stats and loads skills, and Start looks up child components and
 * builds a per-instance material. Each frame Update runs a state machine on ThisAction: it picks a
 * skill with goSkill, or a new flight destination, or waits for clips to end. FixedUpdate moves
 * the body toward targetPos or holds it in place. switchState turns animation names into
 * ThisAction values and resets the timers those states read.
 */
using System.Collections.Generic;
using System.Reflection;
using BRAROTO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 带皮肤的舍弃会飞的机械人
/// </summary>
public class E_FlyMechani : CharacterBase
{
    /// <summary>
    /// Built in loadSkill; Shoot hands its Bullet entry to each spawned bullet, so difficulty
    /// changes to it reach every shot.
    /// </summary>
    Skill_FlyMechani mySkList;
    [Header("射击点")]
    public Transform shootPos;
    [Header("蒸汽点")]
    public Transform steamPos;
    /// <summary>
    /// A random value from x to y is added to the target's y whenever a new flight destination is
    /// chosen.
    /// </summary>
    [Header("距离主角高度(主角坐标 + 随机x ~ y)")]
    public Vector2 verticalPos;

    /// <summary>
    /// OnEnable and OnDisable keep GameManager.EnemyBox in step with the active state, including
    /// when the object is pooled or disabled.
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
    /// Restores full hp and the Idle action. The "NON" entries leave death and attack sounds
    /// without a named clip.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ThisCamp = Camp.Enemy;
        moveSpeed = defaultMoveSpeed;
        ThisAction = Action.Idle;
        hp = maxHp;
        hurtAnimList = new string[] { "Hurt0" };
        hurtSoundList = new string[] { "ironBreak" };
        dieSoundList = new string[] { "NON" };
        atkSoundList = new string[] { "NON" };
        loadSkill();
        loadProp();
    }

    /// <summary>
    /// Finds the HpBar, HurtBox, HitBox and Body children by name, so a prefab missing any of them
    /// throws here.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        targetMask = playerMask;
        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
        myHpBar.initBar(hp, maxHp);
        // This is a global Physics2D setting, so it changes queries from every script: a cast or
        // overlap that starts inside a collider no longer reports that collider.
        Physics2D.queriesStartInColliders = false;
        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        // A new Material is created for each enemy so that setting _Value does not change other
        // enemies. Once render.material is assigned, sharedMaterial refers to this same instance.
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;
        render.sharedMaterial.SetFloat("_Value", shader_Value);
        lookAtTarget(targetT);
        afterStart();
    }


    protected override void Update()
    {
        base.Update();
        // Keeps the hp bar drawn one sorting order under the sprite as dynamicOrder changes the
        // sprite's order.
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.canvas != null)
        {
            myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
        }
        switch (ThisAction)
        {
            case Action.Idle:
                if (noAI) return;
                if (hp <= 0)
                {
                    onDead();
                    setAnim(dName.Dead, true);
                    break;
                }
                // If the target is behind the facing side, SetPose plays, and its case below flips
                // localScale when the clip ends. For example, facing 1 at x=5 with the target at
                // x=3 turns around.
                if (facing > 0)
                {
                    if (transform.position.x > targetT.transform.position.x)
                    {
                        setAnim(dName.SetPose, true);
                    }
                }
                else if (facing < 0)
                {
                    if (transform.position.x < targetT.transform.position.x)
                    {
                        setAnim(dName.SetPose, true);
                    }
                }
                dynamicOrder(targetT);
                // A non-empty name from goSkill starts that skill's animation and skips moving for
                // this frame.
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill);
                    return;
                }
                // No new move is considered until clipTime passes 1, so the Idle clip plays out
                // first.
                if (clipTime <= 1f)
                    return;
                if (Random.value <= moveChance)
                {
                    float moveX;
                    // The true flag goes to createMoveX only when the enemy is within 1 unit
                    // horizontally of the target.
                    if (transform.position.x < targetT.transform.position.x + 1f && transform.position.x > targetT.transform.position.x - 1f)
                        moveX = createMoveX(targetT, roundX.x, roundX.y, true);
                    else
                        moveX = createMoveX(targetT, roundX.x, roundX.y, false);
                    targetPos = new Vector2(moveX, targetT.transform.position.y + Random.Range(verticalPos.x, verticalPos.y));
                    // Destinations less than 0.5 away horizontally are dropped, which avoids tiny
                    // hops.
                    if (Mathf.Abs(transform.position.x - moveX) < 0.5f) return;
                    // These compare the float facing to exactly -1 and 1, so any other facing
                    // value never counts as moving behind.
                    bool behindL = facing == -1f && transform.position.x < moveX;
                    bool behindR = facing == 1f && transform.position.x > moveX;
                    // Touching the target within 0.9 only allows a move whose destination lies behind
                    // the facing side (backing away); a blocked move ahead leaves the enemy idle.
                    if ((moveTouchTarget(targetMask, 0.9f) & behindL) || (moveTouchTarget(targetMask, 0.9f) & behindR))
                    {
                        setAnim(dName.Move);
                    }
                    else if (moveTouchTarget(targetMask, 0.9f))
                    {
                        return;
                    }
                    else
                    {
                        setAnim(dName.Move);
                    }
                }
                else
                {
                    return;
                }
                break;
            case Action.Move:
                if (noAI) return;
                dynamicOrder(targetT);
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    setOrder(targetT, 1);
                    setAnim(releaseSkill, true);
                    break;
                }
                // While moving, a new destination is rolled every moveTime seconds. Being more
                // than 3 units from the target forces a re-roll whatever moveChance gives;
                // otherwise a failed roll returns to Idle.
                if (Time.time - nowMoveTime >= moveTime)
                {
                    if (Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3)
                    {
                        float moveX = createMoveX(targetT, roundX.x, roundX.y, false);
                        targetPos = new Vector2(moveX, targetT.transform.position.y + Random.Range(verticalPos.x, verticalPos.y));
                        lookAtTarget(targetT);
                        nowMoveTime = Time.time;
                    }
                    else
                    {
                        setAnim(dName.Idle, true);
                    }
                }
                break;
            case Action.Landed:
                if (clipTime >= 1f)
                {
                    // _Act gates every clip-end change back to Idle in these states.
                    if (_Act) setAnim(dName.Idle, true);
                }
                break;
            case Action.Hurt0:
            case Action.HurtAir:
                if (hp <= 0)
                {
                    onDead();
                    setAnim(dName.Dead, true);
                    break;
                }
                if (!_Act) break;
                // Hurt states turn to face the target again before checkHurt runs.
                lookAtTarget(targetT);
                checkHurt();
                break;
            case Action.Stiff:
                if (clipTime >= 2f)
                {
                    if (_Act) setAnim(dName.Idle, true);
                }
                break;
            case Action.FallFly:
                // FixedUpdate zeroes velocity in FallFly, so this state exits to Idle only once
                // inAir is false and clipTime is over 2.
                if (!inAir && clipTime > 2)
                {
                    if (_Act)
                        setAnim(dName.Idle);
                }
                if (hp <= 0)
                {
                    onDead();
                    break;
                }
                break;
            case Action.FallFly2:
                // onDead is called every frame here while hp is at or below zero; the isDead guard
                // in onDead makes only the first call act.
                if (hp <= 0)
                {
                    onDead();
                    break;
                }
                break;
            case Action.FallDown:
                if (hp <= 0)
                {
                    onDead();
                    setAnim(dName.Dead, true);
                    break;
                }
                // nowLieTime is set on entering FallDown through switchState, so getting up waits
                // lieTime seconds from that moment.
                if (Time.time - nowLieTime >= lieTime && !isDead)
                {
                    setAnim(dName.GetUp, true);
                }
                break;
            case Action.Dead:
                // Death cleanup waits lieTime seconds from the nowLieTime set when Dead was
                // entered.
                if (Time.time - nowLieTime >= lieTime)
                {
                    deadTask();
                }
                break;
            case Action.GetUp:
                if (clipTime >= 1f)
                {
                    if (_Act) setAnim(dName.Idle, true);
                }
                break;
            case Action.SetPose:
                if (clipTime >= 1f)
                {
                    if (_Act)
                    {
                        transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
                        setAnim(dName.Idle, true);
                    }
                }
                break;
            case Action.StandForward:
                if (clipTime >= 1f)
                {
                    if (_Act) setAnim(dName.Idle);
                }
                break;
        }
    }
    /// <summary>
    /// Physics-step movement; Time.deltaTime inside FixedUpdate gives the fixed step.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        switch (ThisAction)
        {
            case Action.Move:
                if (noAI) return;
                if (Vector2.Distance(transform.position, targetPos) > .1f)
                {
                    // MoveTowards never passes targetPos. Within 0.1 the enemy goes back to Idle,
                    // which ends Move even before moveTime runs out.
                    transform.position = Vector2.MoveTowards(transform.position, targetPos, moveSpeed * Time.deltaTime);
                }
                else
                {
                    setAnim(dName.Idle);
                }
                break;
            case Action.FallFly:
            case Action.FallFly2:
                rb.velocity = Vector2.zero;
                break;
            case Action.Dead:
                // For the first half of the death clip the body is pushed upward at 2. After that,
                // gravity scale 3, also stored in defaultGravity, makes it drop.
                if (clipTime >= .5f)
                {
                    defaultGravity = rb.gravityScale = 3f;
                }
                else
                {
                    rb.velocity = new Vector2(rb.velocity.x, 2f);
                }
                break;
        }
    }
    /// <summary>
    /// The base handler runs first. Each case then sets ThisAction plus any timer or velocity that
    /// the Update and FixedUpdate cases for that state expect.
    /// </summary>
    protected override void switchState(string stateName)
    {
        base.switchState(stateName);
        switch (stateName)
        {
            case dName.StandForward:
                ThisAction = Action.StandForward;
                break;
            case dName.SetPose:
                ThisAction = Action.SetPose;
                break;
            case dName.Idle:
                reSetVaule();
                ThisAction = Action.Idle;
                break;
            case dName.Move:
                // moveTime is drawn from moveRTime, and nowMoveTime restarts so the Move re-roll
                // timer counts from this entry.
                crossTarget = 1;
                moveTime = Random.Range(moveRTime.x, moveRTime.y);
                nowMoveTime = Time.time;
                ThisAction = Action.Move;
                break;
            case dName.JumpUp:
                rb.velocity = new Vector2(0, autoJumpHigh);
                ThisAction = Action.JumpUp;
                break;
            case dName.JumpFall:
                ThisAction = Action.JumpFall;
                break;
            case dName.Landed:
                ThisAction = Action.Landed;
                break;
            case dName.Hurt0:
                // Hurt and falling states call setOrder with -1, and skill starts call it with 1.
                setOrder(targetT, -1);
                ThisAction = Action.Hurt0;
                break;
            case dName.Stiff:
                ThisAction = Action.Stiff;
                break;
            case dName.HurtAir:
                setOrder(targetT, -1);
                ThisAction = Action.HurtAir;
                break;
            case dName.FallFly:
                setOrder(targetT, -1);
                ThisAction = Action.FallFly;
                break;
            case dName.FallFly2:
                setOrder(targetT, -1);
                ThisAction = Action.FallFly2;
                break;
            case dName.FallDown:
                nowLieTime = Time.time;
                ThisAction = Action.FallDown;
                break;
            case dName.Dead:
                nowLieTime = Time.time;
                ThisAction = Action.Dead;
                break;
            // Unlike FallDown, this keeps the old nowLieTime, so the lie timer continues from an
            // earlier start.
            case dName.FallDown_noParam:
                ThisAction = Action.FallDown;
                break;
            case dName.GetUp:
                ThisAction = Action.GetUp;
                break;
        }
    }
    /// <summary>
    /// The action argument is ignored; skill info is reset each time the hit box turns on.
    /// </summary>
    public override void hitBoxOnEnable(Action _thisAction)
    {
        reSetSkillInfo();
    }
    public override void loadSkill()
    {
        mySkList = new Skill_FlyMechani();
        //gameMode
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                mySkList.Bullet.atkDamage = -3;
                break;
            case gameMode.Normal:
                mySkList.Bullet.atkDamage = -5;
                mySkList.Bullet.atkDamage = -5;
                break;
            case gameMode.Expert:
                mySkList.Bullet.atkDamage = -6;
                break;
        }
        //解析器
        FieldInfo[] fields = typeof(Skill_FlyMechani).GetFields();
        analyzeSkill<Skill_FlyMechani>(mySkList, fields);
    }

    protected override void onDead()
    {
        // The guard lets repeated per-frame calls from Update run the death logic and onDeadEnemy
        // only once.
        if (isDead) return;
        isDead = true;
        base.onDead();
        onDeadEnemy(true);
    }
    protected override void deadTask()
    {
        base.deadTask();
    }
    #region events
    /// <summary>
    /// Returns a skill name or "". For each candidate skill, a box is placed in front of the
    /// collider. The skill qualifies if the target mask overlaps that box and its own skillChance
    /// roll passes, and one qualifying skill is then chosen uniformly.
    /// </summary>
    string goSkill(float t, int[] airSkillRange = null)
    {
        // This parses as (Random.value <= t) == false, so with t=0.3 the skill check goes ahead
        // about 30% of the time.
        if (Random.value <= t == false) return "";
        // No skill is chosen while the target is down, getting up or reviving.
        if (targetTSC.MyAction == Action.FallDown || targetTSC.MyAction == Action.GetUp || targetTSC.MyAction == Action.Revive)
            return "";
        List<string> skillList = new List<string>();
        if (airSkillRange != null)
        {
            for (int i = 0; i < airSkillRange.Length; i++)
            {
                int skillIndex = airSkillRange[i];
                // Example: skillDis 4, skillDisStart 0.5, facing 1 gives box center x = center+2.5
                // and width 4. The box spans center+0.5 to center+4.5, with its height scaled by
                // skillDisYScale.
                float centerX = col.bounds.center.x + skillDis[skillIndex] * .5f * facing;
                float centerY = col.bounds.center.y;
                float colHeight = col.bounds.size.y;
                Vector2 boxCenter = new Vector2(centerX + skillDisStart[skillIndex] * facing, centerY + skillDisYStart[skillIndex]);
                Vector2 boxSize = new Vector2(skillDis[skillIndex], colHeight * skillDisYScale[skillIndex]);
                if (Physics2D.OverlapBoxAll(boxCenter, boxSize, 0, targetMask).Length != 0)
                {
                    if (Random.value <= skillChance[skillIndex])
                    {
                        skillList.Add(skillName[skillIndex]);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < skillName.Length; i++)
            {
                float centerX = col.bounds.center.x + skillDis[i] * .5f * facing;
                float centerY = col.bounds.center.y;
                float colHeight = col.bounds.size.y;
                Vector2 boxCenter = new Vector2(centerX + skillDisStart[i] * facing, centerY + skillDisYStart[i]);
                Vector2 boxSize = new Vector2(skillDis[i], colHeight * skillDisYScale[i]);
                if (Physics2D.OverlapBoxAll(boxCenter, boxSize, 0, targetMask).Length != 0)
                {
                    if (Random.value <= skillChance[i])
                    {
                        skillList.Add(skillName[i]);
                    }
                }
            }
        }

        if (skillList.Count <= 0) return "";
        // The int overload of Random.Range excludes the maximum, so every index from 0 to Count-1
        // can be chosen.
        return skillList[Random.Range(0, skillList.Count)];
    }

    /// <summary>
    /// Spawns a pooled "Bullet2" at shootPos and mirrors it by facing. It flies along (facing,
    /// -0.7) normalized, about 35 degrees below horizontal, and the rotation tilts the sprite from
    /// level to that angle.
    /// </summary>
    private void Shoot()
    {
        Bullet b = PoolManager.Instance.ShowEffect("Bullet2").GetComponent<Bullet>();
        b.transform.position = shootPos.position;
        b.transform.localScale = new Vector2(facing, b.transform.localScale.y);
        Vector2 goDir = new Vector2(facing, -.7f);
        b.goDir = goDir.normalized;
        b.thisSK = mySkList.Bullet;
        b.transform.rotation = Quaternion.FromToRotation(new Vector2(facing, 0), goDir);
    }

    /// <summary>
    /// Places a pooled "Steam" effect at steamPos and gives it an upward moveMent of 3.
    /// </summary>
    void showSteam()
    {
        Transform steam = PoolManager.Instance.ShowEffect("Steam").transform;
        steam.position = steamPos.position;
        steam.GetComponent<EffectBase>().moveMent = new Vector3(0, 3);
    }
    #endregion
}
