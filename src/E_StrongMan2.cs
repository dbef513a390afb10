/*
 * Drives an enemy fighter as a state machine keyed on ThisAction, registering it in the shared
 * GameManager.EnemyBox while it is enabled. Update runs the per-frame decisions: picking skills,
 * walking, timing attack and hurt animations, and handling death. FixedUpdate applies the physics
 * for whichever state is active. switchState maps animation names onto ThisAction and per-state
 * flags. loadSkill builds the skill table from the selected difficulty, and hitBoxOnEnable picks
 * the entry from that table that an attack hit uses.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class E_StrongMan2 : CharacterBase
{
    private Skill_StrongMan2 mySkList;

    /// <summary>
    /// Length of the dash (Attack_3) in seconds, counted by dashTimer in Update; with the default 1
    /// the dash lasts at least one second before returning to Idle.
    /// </summary>
    [Header("野蛮冲撞时间")]
    public float dTime = 1;
    private float dashTimer;//野蛮冲撞计时器(对应Skill-Data的3)
    
    /// <summary>
    /// Adding on enable and removing on disable keeps EnemyBox matched to the enemies currently
    /// active in the scene.
    /// </summary>
    private void OnEnable() {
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
        hurtAnimList = new string[] { "Hurt0" };//可以用弱,强命中动画 
        hurtSoundList = new string[] { "strongMan_hurt0", "strongMan_hurt1" };
        dieSoundList = new string[] { "strongMan_die0" };
        atkSoundList = new string[] {"strongMan_atk0","strongMan_atk1","strongMan_atk2" };
        // loadSkill must run here, before Start, because it reads
        // GameManager.Instance.selectGameMode and fills mySkList, which hitBoxOnEnable and goSkill
        // rely on.
        loadSkill();
        loadProp();
    }

    protected override void Start() {
        base.Start();
        targetMask = playerMask;
        //各种数值
        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
        myHpBar.initBar(hp, maxHp);
        // This is a global Physics2D setting, so it changes ray and overlap queries for every
        // object, not only this one.
        Physics2D.queriesStartInColliders = false;//射线忽略自身碰撞体
        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        bodyBox=transform.Find("Body").GetComponent<BodyChecker>();
        //颜色设置
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;//new Material不影响其他对象
        render.sharedMaterial.SetFloat("_Value", shader_Value);
        lookAtTarget(targetT);
        afterStart();
    }

    protected override void Update() {
        base.Update();
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.canvas != null) {
            // Keeps the health bar canvas one step below the sprite's sorting order, re-read each
            // frame because dynamicOrder/setOrder can change it.
            myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
        }
        switch (ThisAction) {        
        case Action.Idle:
            if (noAI) return;
            // Death is checked only from Idle here; onDead is guarded by isDead, so reaching this
            // again does nothing extra.
            if (hp <= 0) { onDead(); setAnim("Dead", true); break; }//生命值检测       
            checkInAir();
            dynamicOrder(targetT);
            // goSkill may itself start a jump (setAnim("JumpUp")) and return "", in which case the
            // move branch below can still run in the same frame.
            releaseSkill = goSkill(attackChance);
            if (releaseSkill != "") {
                setOrder(targetT, 1);
                setAnim(releaseSkill, true);
            } else if (clipTime > 2 && UnityEngine.Random.value <= moveChance) {
                float move = createMoveX(targetT, roundX.x,roundX.y,false);
                targetPos = new Vector2(move, transform.position.y);
                // A destination within 0.5 units is not worth walking to, so the enemy stays idle
                // this frame.
                if (Mathf.Abs(transform.position.x - move) < 0.5f) {
                    break;
                }
                // When already touching a target within 0.9 units, Move starts only if the
                // destination lies on the side opposite the sign of facing; e.g. facing -1 at x=0
                // with move=2 gives rightOk true. With no target touching, any destination is
                // accepted.
                bool rightOk = (facing == -1) && transform.position.x < move;
                bool leftOk = (facing == 1) && transform.position.x > move;
                if (moveTouchTarget(targetMask, 0.9f) && rightOk || moveTouchTarget(targetMask, 0.9f) && leftOk) {
                    setAnim("Move");
                } else if (!moveTouchTarget(targetMask, 0.9f)) {
                    setAnim("Move");
                }
            }
            break;        
        case Action.Move:
            if (noAI) break;
            checkInAir();
            dynamicOrder(targetT);
            releaseSkill = goSkill(attackChance);
            if (releaseSkill != "") {
                setOrder(targetT, 1);
                setAnim(releaseSkill, true);
                break;
            }
            // Every moveTime seconds (drawn from moveRTime on entering Move) a new destination is
            // picked. Being more than 3 units from the target forces a new destination; otherwise
            // a failed moveChance roll stops the walk.
            if (Time.time - nowMoveTime >= moveTime) {
                if (UnityEngine.Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3f) {
                    float move = createMoveX(targetT, roundX.x, roundX.y, false);
                    targetPos = new Vector2(move, transform.position.y);
                    lookAtTarget(targetT);
                    nowMoveTime = Time.time;
                } else  {
                    setAnim("Idle",true);
                }                
            }           
            break;        
        case Action.Landed:
            if (clipTime >= 1 && _Act) {
                setAnim("Idle", true);
            }
            break;
        case Action.Attack_0:
            // Between 0.8 and 1 second into the clip, each frame rolls a 20% chance to chain into
            // Attack_1, so several rolls can happen before the 1-second return to Idle. noAI
            // blocks the chain but not the return.
            if (clipTime >= 0.8f && _Act && UnityEngine.Random.value <= 0.2f && !noAI) {//动画时间
                setAnim("Attack_1", 0.2f);
            }
            else if (clipTime >= 1f && _Act) {//动画时间
                setAnim("Idle", true);
            }
            break;
        case Action.Attack_1:
        case Action.Attack_2:
            if (clipTime >= 1f && _Act) {//动画时间
                setAnim("Idle", true);
            }
            break;
        case Action.Attack_3:
            // dashTimer accumulates only while in Attack_3 and is zeroed on leaving, so the next
            // dash starts from 0. If _Act stays false, the timer keeps growing past dTime until it
            // turns true.
            if ((dashTimer += Time.deltaTime) >= dTime && _Act) {
                dashTimer = 0f;
                setAnim("Idle", true);
            }
            break;
        case Action.Hurt0:
        case Action.Hurt1:
            if (_Act) {//动画时间
                lookAtTarget(targetT);
                checkHurt();
            }
            break;
        case Action.Stiff:
            // Counts the stiff duration down and clamps it to 0 so a later Stiff does not start
            // from a negative value.
            if ((myStiffTime -= Time.deltaTime) <= 0) {
                myStiffTime = 0;
                setAnim("Idle");
            }
            break;
        case Action.FallFly:           
            if (!inAir && clipTime > 2 && _Act) {//动画时间
                setAnim("Idle");
            }            
            // In these airborne and falling states, onDead is called every frame while hp <= 0,
            // which relies on the isDead guard; the Dead animation is set only after landing
            // (FallDown).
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
            if(hp <= 0) {
                onDead();
                setAnim("Dead", true);
            }else if (Time.time - nowLieTime >= lieTime && !isDead) {               
                setAnim("GetUp", true);               
            }
            break;
        case Action.Dead:
            // deadTask runs once lieTime has passed since entering Dead, and is re-called every
            // later frame while the state stays Dead.
            if (Time.time - nowLieTime >= lieTime) {
                deadTask();
            }
            break;
        case Action.GetUp:
            if (clipTime >= 1 && _Act) {
                setAnim("Idle", true);
            }
            break;
        case Action.GetUpRoll:
            break;            
        case Action.SetPose:
            // SetPose is the windup: after one second of its clip it moves into the Attack_3 dash.
            if (clipTime >= 1 && _Act) {
                setAnim("Attack_3", true);
            }
            break;            
        default:
            break;
        }
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        switch (ThisAction) {
        case Action.Move:
                // On a slope with horizontal speed below 1 the speed is multiplied by 5 to push
                // over it; e.g. defaultMoveSpeed 2 becomes 10 until the body moves faster.
                if(isSlope && Mathf.Abs(rb.velocity.x)<1) {
                    moveSpeed = defaultMoveSpeed * 5f;
                }else {
                    moveSpeed = defaultMoveSpeed;
                }
                if (transform.position.x > targetPos.x) {
                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                }
                else {
                    rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                }
                // Arrival within 0.1 units ends the walk. The checks below also stop it when a
                // target is touched while heading toward it, such as facing 1 with the destination
                // to the right.
                if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f) {
                    setAnim("Idle");
                }
                if (moveTouchTarget(targetMask, 0.9f) && transform.position.x < targetPos.x && facing == 1) {
                    setAnim("Idle");
                } else if (moveTouchTarget(targetMask, 0.9f) && transform.position.x > targetPos.x && facing == -1) {
                    setAnim("Idle");
                }
                break;
            case Action.JumpUp://跳跃上升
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
            case Action.Attack_3:
                
                // Uses whatever moveSpeed was last set, which can be the slope-boosted value from
                // Move; with moveSpeed 2 the dash runs at 3.6 units per second in the facing
                // direction.
                rb.velocity = new Vector2(facing * (moveSpeed * 1.8f), rb.velocity.y);//攻撃時慣性移動
                break;
            default:
                break;
        }
    }
    protected override void switchState(string stateName) {
        base.switchState(stateName);
        // Both flags are cleared on every state change, so only Move and Attack_3 cross targets,
        // and only SetPose and Attack_3 have a solid body.
        crossTarget = 0;//默认
        isSolidBody = false;//默认      
        switch (stateName) {
            case "Idle":
                reSetVaule();
                lookAtTarget(targetT);
                ThisAction = Action.Idle;
                break;
            case "Move":
                lookAtTarget(targetT);
                crossTarget = 1;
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
            case "Attack_0":
                ThisAction = Action.Attack_0;
                break;
            case "Attack_1":        
                ThisAction = Action.Attack_1;
                break;
            case "Attack_2":                
                ThisAction = Action.Attack_2;
                break;
            case "Hurt0":
                // Hurt and airborne states call setOrder with -1 where attacks call it with 1, so
                // this enemy sorts to the other side of the target.
                setOrder(targetT,-1);
                ThisAction = Action.Hurt0;
                break;
            case "Hurt1":          
                setOrder(targetT,-1);
                ThisAction = Action.Hurt1;
                break;
            case "Stiff":
                ThisAction = Action.Stiff;
                break;
            case "HurtAir":
                setOrder(targetT,-1);
                ThisAction = Action.HurtAir;
                break;
            case "FallFly":
                setOrder(targetT, -1) ;
                ThisAction = Action.FallFly;
                break;
            case "FallFly2":
                setOrder(targetT,-1);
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
            // Enters FallDown without restarting nowLieTime, reusing the earlier lie timer.
            case "FallDown_noParam":
                ThisAction = Action.FallDown;
                break;
            case "GetUp":
                ThisAction = Action.GetUp;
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
            default:
                break;
        }
    }

    public override void hitBoxOnEnable(Action _thisAction) {
        // Actions outside the four attacks leave mySK as reSetSkillInfo left it.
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
            default:
                break;
        }
    }

    protected override void onDead() {
        // Prevents base.onDead and onDeadEnemy from running more than once, since Update calls
        // onDead on repeated frames.
        if (isDead)
            return;
        isDead = true;       
        base.onDead();
        onDeadEnemy(true);
    }

    protected override void deadTask() {
        base.deadTask();
    }
    public override void loadSkill() {
        mySkList = new Skill_StrongMan2();
        // Difficulty overrides damage for each attack and the SetPose chance. Normal and Hard
        // share values, and any other mode keeps the defaults from the Skill_StrongMan2
        // initialisers.
        switch (GameManager.Instance.selectGameMode) {
            case gameMode.Easy:
                mySkList.Attack_0.atkDamage = -12;
                mySkList.Attack_1.atkDamage = -16;
                mySkList.Attack_2.atkDamage = -22;
                mySkList.Attack_3.atkDamage = -5;
                mySkList.SetPose.atkChance = 0.12f;
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                mySkList.Attack_0.atkDamage = -15;
                mySkList.Attack_1.atkDamage = -19;
                mySkList.Attack_2.atkDamage = -25;
                mySkList.Attack_3.atkDamage = -7;
                mySkList.SetPose.atkChance = 0.15f;
                break;
            case gameMode.Expert:
                mySkList.Attack_0.atkDamage = -19;
                mySkList.Attack_1.atkDamage = -21;
                mySkList.Attack_2.atkDamage = -30;
                mySkList.Attack_3.atkDamage = -10;
                mySkList.SetPose.atkChance = 0.22f;
                break;
            default:
                break;
        }
        // The public fields of Skill_StrongMan2 are read by reflection and passed with the
        // instance to analyzeSkill, so adding a SkillInfo field there changes what is analysed.
        FieldInfo[] fields = typeof(Skill_StrongMan2).GetFields();
        analyzeSkill(mySkList, fields);
    }
    /// <summary>
    /// Returns a skill name to start, or "" for none; t is the chance per call that a skill is
    /// tried at all.
    /// </summary>
    string goSkill(float t) {
        Collider2D building = moveTouchTarget(LayerMask.GetMask("Building"), 0.9f);
        // Touching a Building-layer collider may make the enemy jump over it, which stops all of
        // this object's coroutines first. Otherwise an OilDrum may be struck with one of the first
        // two skills, since Range(0, 2) yields 0 or 1.
        if (building && UnityEngine.Random.value < jumpPrecent) {
            StopAllCoroutines();
            StartCoroutine("JumpMove");
            setAnim("JumpUp");
            return "";
        } else if (building && building.tag == "OilDrum" && UnityEngine.Random.value < beatPrecent) {
            return skillName[UnityEngine.Random.Range(0, 2)];
        }
        // No skill while airborne, on a failed roll, or while the target is down, getting up or
        // reviving.
        if (UnityEngine.Random.value > t || inAir || targetTSC.MyAction == Action.FallDown || targetTSC.MyAction == Action.GetUp || targetTSC.MyAction == Action.Revive)//写死
            return "";
        List<string> candidates = new List<string>();
        for (int i = 0; i < skillName.Length; i++) {
            // Each skill's hit area is a box skillDis wide in front of the collider centre. For
            // example, centre x=0, facing 1, skillDis 3 and skillDisStart 0.5 place it at x=2 with
            // width 3; its height is the collider height times skillDisYScale.
            float xc = col.bounds.center.x + skillDis[i] * 0.5f * facing;
            float yc = col.bounds.center.y;
            float size_y = col.bounds.size.y;
            Vector2 area = new Vector2(xc + skillDisStart[i] * facing, yc + skillDisYStart[i]);
            Vector2 box = new Vector2(skillDis[i], size_y * skillDisYScale[i]);
            // A skill becomes a candidate when a target overlaps its box and its own skillChance
            // roll passes. Choosing uniformly among the candidates lets two ready skills share the
            // odds.
            if (Physics2D.OverlapBoxAll(area, box, 0, (int)targetMask).Length != 0 && UnityEngine.Random.value <= skillChance[i])
                candidates.Add(skillName[i]);
        }
        return candidates.Count > 0 ? candidates[UnityEngine.Random.Range(0, candidates.Count)] : "";
    }
    public override void onHurt(AttackInfo atkInfo) {
        // A hit whose first extra parameter is "superAtk" removes the solid body set by SetPose or
        // Attack_3.
        if (atkInfo.otherParam != null && (string)atkInfo.otherParam[0] == "superAtk")
            isSolidBody = false;
    }
}
/// <summary>
/// Holds a set of default SkillInfo values, one field per attack: names, damage, knockback, hit
/// reaction, range and chance.
/// </summary>
class Skill_StrongMan3 {
    public SkillInfo Attack_0 = new SkillInfo() { skillName = "右摆拳", atkDamage = -12, freezeTime = 0.1f, addRepulse = new Vector2(6, 0), isStrikeStuff = true, atkRangeX = 3f, atkChance = 1 };
    public SkillInfo Attack_1 = new SkillInfo() { skillName = "左摆拳", atkDamage = -15, shakeTime = 5 , isStrikeStuff = true, reactAnimName = "FallFly", addRepulse = new Vector2(6, 5), effectList = new string[] { "HitEff_1" }, freezeTime = 0.2f, atkRangeX = 3, atkChance = 1 };
    public SkillInfo Attack_2 = new SkillInfo() { skillName = "锤击", atkDamage = -20, shakeTime = 5, addRepulse = new Vector2(5, 0), effectList = new string[] { "HitEff_1" }, stiffTime = 0.8f, atkRangeX = 3.5f, atkChance = 0.6f };
    /// <summary>
    /// SetPose deals no damage and only has a range and chance, while Attack_3 has zero chance and
    /// range. In E_StrongMan2's own skill table, the Attack_3 dash is reached through SetPose in
    /// Update.
    /// </summary>
    public SkillInfo SetPose = new SkillInfo() { skillName = "野蛮冲撞蓄力", atkRangeX = 9, atkChance = 0.08f };
    public SkillInfo Attack_3 = new SkillInfo() { skillName = "野蛮冲撞", atkDamage = -5 , reactAnimName = "FallFly", addRepulse = new Vector2(6, 4), effectList = new string[] { "HitEff_1" }, shakeTime = 3, freezeTime = 0.1f, atkRangeX = 0, atkChance = 0 };
}
