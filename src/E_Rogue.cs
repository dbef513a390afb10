/*
 * An enemy character driven by a per-frame state machine keyed on ThisAction. Update makes the AI
 * choices: attack, wander, die or recover. FixedUpdate drives the Rigidbody for walking, jumping
 * and airborne reactions. switchState turns animation state names into ThisAction values and does
 * the setup for each state. goSkill picks an attack by probing boxes in front of the body against
 * the target layer. hitBoxOnEnable and HurlDagger then hand the matching SkillInfo from mySkList
 * to the hit box or to a spawned dagger. Awake fills mySkList for the chosen difficulty before
 * Start looks up the child objects.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Reflection;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class E_Rogue:CharacterBase
{

    /// <summary>
    /// Skill table built in loadSkill with damage set per game mode; hitBoxOnEnable and HurlDagger
    /// copy entries from it into mySK.
    /// </summary>
    Skill_Rogue mySkList;
    private void OnEnable()
    {
        // Keeps the shared enemy list in step with activity: each enable adds this instance and
        // each disable removes it.
        GameManager.EnemyBox.Add(this);
    }
    void OnDisable()
    {
        GameManager.EnemyBox.Remove(this);
    }
    
    
    protected override void Awake()
    {
        base.Awake();

        ThisCamp = Camp.Enemy;

        moveSpeed = defaultMoveSpeed;

        ThisAction = Action.Idle;
        hp = maxHp;
        hurtAnimList = new string[] {"Hurt0", "Hurt1"};
        hurtSoundList = new string[] {"e_hurt0", "e_hurt1"};
        dieSoundList = new string[] {"e_die0"};
        atkSoundList = new string[] {"e_atk0", "e_atk1"};
        // loadSkill reads GameManager.Instance.selectGameMode, so the GameManager singleton must
        // already exist when this Awake runs.
        loadSkill();
        loadProp();
    }
    
    protected override void Start()
    {
        base.Start();

        targetMask = playerMask;
        myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
        myHpBar.initBar(hp,maxHp);
        // This is a global Physics2D setting, so it changes every 2D query in the scene. It stops
        // casts that begin inside this enemy's own collider from reporting that collider.
        Physics2D.queriesStartInColliders = false;
        hurtBox = transform.Find("HurtBox");
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();

        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();

        // Assigning a new material instance makes sharedMaterial return that same instance, so
        // setting _Value affects only this enemy.
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;
        render.sharedMaterial.SetFloat("_Value",shader_Value);

        lookAtTarget(targetT);
        afterStart();
    }

    protected override void Update()
    {
        base.Update();
        if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.canvas != null )
        {
            // Keeps the hp bar canvas one step behind the sprite even after dynamicOrder changes
            // the sprite's sorting order.
            myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
        }
        switch (ThisAction)
        {
            case Action.Attack_0:
            case Action.Attack_1:
            case Action.Attack_2:
                // Attacks and the throw end only when clipTime has reached 1 and _Act is set;
                // either condition alone keeps the current state.
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle");
                }
                break;
            case Action.Hurl:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle");
                }
                break;
            
            case Action.Idle:
                // Returning here skips the rest of Update, so an enemy with noAI stays idle and
                // does nothing else in this method.
                if (noAI) return;
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead",true);
                    break;
                }
                checkInAir();
                dynamicOrder(targetT);
                // goSkill may start a jump itself and still return "", so an empty result does not
                // mean nothing happened.
                releaseSkill = goSkill(attackChance);
                if (releaseSkill != "")
                {
                    setOrder(targetT,1);
                    setAnim(releaseSkill);
                }
                else
                {
                    // Wandering picks an x inside roundX relative to the target and keeps the
                    // current y. The move is dropped when the new point is under 0.5 units away.
                    if (clipTime > 1 && Random.value <= moveChance)
                    {
                        float moveX = createMoveX(targetT, roundX.x, roundX.y, false);
                        targetPos = new Vector2(moveX, transform.position.y);
                        if(Mathf.Abs(transform.position.x - moveX) < 0.5f) return;
                        // These flags are true when the chosen point lies behind the current
                        // facing. Example: facing -1 at x=2 with moveX=4 gives behindL. Backing
                        // away is allowed even while the target touches within 0.9 units, but
                        // moving forward needs nothing in touch.
                        bool behindL = (facing == -1) && (transform.position.x < moveX);
                        bool behindR = (facing == 1) && (transform.position.x > moveX);

                        if (moveTouchTarget (targetMask,0.9f)&&(behindL))
                        {
                            
                            setAnim("Move");
                        }
                        else if (moveTouchTarget (targetMask,0.9f)&&(behindR))
                        {
                            setAnim("Move");
                        }
                        else if(!moveTouchTarget (targetMask,0.9f))
                        {
                            setAnim("Move");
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
                    setOrder(targetT,1);
                    setAnim(releaseSkill);
                    break;

                }

                // After moveTime seconds, the enemy either picks a new point or goes Idle. Being
                // more than 3 units from the target forces a new point. Example: 4 units away,
                // Random.value 0.9 and moveChance 0.3 still re-targets.
                if (Time.time - nowMoveTime >= moveTime)
                {
                    if (Random.value <= moveChance||Mathf.Abs(transform.position.x-targetT.transform.position.x)>3)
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
            case Action.Hurt0:
            case Action.Hurt1:
                if (_Act)
                {
                    lookAtTarget(targetT);
                    checkHurt();
                }
                break;
            case Action.Stiff:
                
                // The stiff state counts down by frame time, and the counter is clamped to 0 so a
                // later Stiff starts from a clean value.
                myStiffTime-=Time.deltaTime;
                if (myStiffTime <= 0)
                {
                    myStiffTime = 0;
                    setAnim("Idle");
                }
                break;
            case Action.FallFly:
                // Leaving FallFly needs the enemy on the ground with clipTime past 2. Death is
                // checked separately each frame in every airborne state.
                if (!inAir && (clipTime > 2)&&_Act)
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
                if (hp <= 0)
                {
                    onDead();
                    setAnim("Dead",true);
            
                }
                else if(Time.time-nowLieTime>=lieTime&&!isDead)
                {
                    setAnim("GetUp",true);
            
                }
                break;
            case Action.Dead:
                // The body stays for lieTime seconds after the Dead state began before deadTask
                // runs.
                if (Time.time - nowLieTime >= lieTime)
                {
                    deadTask();
                }
                break;
            case Action.GetUp:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle",true);
                }
                break;
                
                
                
                 case Action.Landed:
                if (clipTime >= 1 && _Act)
                {
                    setAnim("Idle",true);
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
                if (noAI) return;
              
              
                // On a slope where horizontal speed has dropped below 1, speed is multiplied by 5,
                // e.g. defaultMoveSpeed 2 becomes 10. Otherwise it falls back to the default.
                if (isSlope&&Mathf.Abs(rb.velocity.x)<1)
                {
                    moveSpeed = defaultMoveSpeed*5;
                }
                else
                {
                    moveSpeed = defaultMoveSpeed;
                }
                // Only the x velocity is steered toward targetPos; y is kept so gravity and jumps
                // still apply.
                if (transform.position.x > targetPos.x)
                {
                    rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
                }
                else
                {
                    rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
                }

                    
                    // Within 0.1 units of the target point the walk ends in Idle.
                    if( Mathf.Abs(transform.position.x-targetPos.x)<=0.1f)
                    {
                        setAnim("Idle");
                    }
                
           
                // The walk also stops when the target is touched within 0.9 units on the side the
                // enemy is heading.
                bool aheadL = (facing == -1) && (transform.position.x >targetPos.x);
                bool aheadR = (facing == 1 ) && (transform.position.x <targetPos.x);
                if (moveTouchTarget (targetMask,0.9f)&&(aheadL))
                {
                    setAnim("Idle");
                }else if (moveTouchTarget (targetMask,0.9f)&&(aheadR))
                {
                    setAnim("Idle");
                }
                break;
            case Action.JumpUp:
         
                // Once upward speed is gone the rise turns into a fall. Both jump states call
                // checkLand every physics step.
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

                // FallFly becomes FallFly2 as soon as the body starts descending.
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

        }
    }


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
            
            case "Attack_2":
                ThisAction = Action.Attack_2;
                break;
            
            
            
            case "Hurl":
                ThisAction = Action.Hurl;
                break;
            
            
            case "Idle":
                // Entering Idle resets state through reSetVaule and turns toward the target.
                // Attack states set no facing here, since Update faces the target before choosing
                // a skill.
                reSetVaule();
                lookAtTarget(targetT);
                ThisAction = Action.Idle;
                break;
            case "Move":
                lookAtTarget(targetT);
                crossTarget = 1;
                // A random walk duration between moveRTime.x and moveRTime.y, timed from
                // nowMoveTime. The Move case in Update compares against both.
                moveTime = Random.Range(moveRTime.x, moveRTime.y);
                nowMoveTime = Time.time;
                ThisAction = Action.Move;
         
                break;
            case "JumpUp":
                rb.velocity = new Vector2(0,autoJumpHigh); 
                
                ThisAction = Action.JumpUp;
                break;
            case "JumpFall":
                
                ThisAction = Action.JumpFall;
                break;
            case "Landed":
                ThisAction = Action.Landed;
                break;
            case "Hurt0":
                // Hurt and airborne reactions call setOrder with -1, while Update calls it with 1
                // when an attack starts.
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
                setOrder(targetT,-1);
                ThisAction = Action.FallFly;
                break;
            case "FallFly2":
                setOrder(targetT,-1);
                ThisAction = Action.FallFly2;
                break;
            case "FallDown":
                // Time stamp read by the FallDown and Dead cases in Update to measure lieTime.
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
                ThisAction = Action.GetUp;
                break;
            
            
        }
    }

    /// <summary>
    /// Clears the previous skill info, then loads the SkillInfo for the attack whose hit box is
    /// being enabled. Other actions, Hurl included, keep the cleared info; the throw's data goes to
    /// the dagger in HurlDagger.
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
    /// Spawns the dagger prefab one unit above this enemy. It sets this GameObject as the dagger's
    /// hostObj and gives the dagger a copy of the Hurl SkillInfo reference.
    /// </summary>
    void HurlDagger()
    {
    
        playSwordSound();
        if(Random.value<0.5f){ //50%概率
            int soundIndex = Random.Range(0,atkSoundList.Length);  
            FrameSound(atkSoundList[soundIndex]);
        }
        Vector3 pos;
        var daggerPrefab = EffectManager.Instance.Dangger;
        pos = transform.position + new Vector3(0,1,0);
       
        CharacterBase dagger = Instantiate(daggerPrefab, pos, Quaternion.identity).GetComponent<CharacterBase>();
       
        dagger.hostObj = gameObject;
        dagger.mySK = mySkList.Hurl;
       
        
    }
    
    
    protected override void onDead()
    {
        // Update calls onDead on every frame while hp is at or below 0. The isDead flag makes the
        // base death handling and onDeadEnemy run once.
        if (isDead) return;
        isDead = true;
        base.onDead();
        onDeadEnemy(true);
    }
    protected override void deadTask()
    {
        base.deadTask();

    }
    
    /// <summary>
    /// Rebuilds the skill table and sets negative damage by difficulty, with Normal and Hard
    /// sharing values. Any other mode keeps the Skill_Rogue defaults. Every public field of
    /// Skill_Rogue is then passed to analyzeSkill.
    /// </summary>
    public override void loadSkill()
    {
        mySkList = new Skill_Rogue();

        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
                mySkList.Attack_0.atkDamage = -10;
                mySkList.Attack_1.atkDamage = -12;
                mySkList.Attack_2.atkDamage = -15;
                mySkList.Hurl.atkDamage = -15;
                break;
            case gameMode.Normal:
            case gameMode.Hard:
                mySkList.Attack_0.atkDamage = -15;
                mySkList.Attack_1.atkDamage = -18;
                mySkList.Attack_2.atkDamage = -20;
                mySkList.Hurl.atkDamage = -20;
                break;
            
            case gameMode.Expert:
                mySkList.Attack_0.atkDamage = -20;
                mySkList.Attack_1.atkDamage = -22;
                mySkList.Attack_2.atkDamage = -25;
                mySkList.Hurl.atkDamage = -25;
                break;
        }
      

        FieldInfo[] skills =typeof(Skill_Rogue).GetFields();
        analyzeSkill(mySkList,skills);
    }

    /// <summary>
    /// Decision order: maybe jump over a Building in the way, maybe hit an OilDrum, then the t
    /// chance, airborne and target-state gates, then a range check per skill. Returns "" for no
    /// attack.
    /// </summary>
    string goSkill(float t)
    {
        Collider2D barrier = moveTouchTarget(LayerMask.GetMask("Building"),0.9f);
        if (barrier != null && Random.value < jumpPrecent)
        {
          
            // Stops any running coroutines before starting JumpMove, so a second jump routine does
            // not stack on the first.
            StopAllCoroutines();
            StartCoroutine("JumpMove");
            setAnim("JumpUp");
            return "";
        }
        
        // With an OilDrum in the way, Random.Range(0, 2) returns index 0 or 1. This bypasses the
        // t, inAir and target-state checks below.
        if(barrier != null&&barrier.tag== "OilDrum" && Random.value < beatPrecent)
        {
            return skillName[Random.Range(0, 2)];
        }

        // t is the attack chance; a Random.value above it means no attack this frame.
        if (Random.value > t) return "";
        if (inAir) return "";
        // Targets that are down, getting up or reviving are not attacked.
        if ( targetTSC.MyAction == Action.FallDown||targetTSC.MyAction==Action.GetUp || targetTSC.MyAction == Action.Revive) return "";
        List<string> aiSkill = new List<string>();
        for (int i = 0; i < skillName.Length; i++)
        {
            // The probe box is skillDis wide, centred half its width ahead of the collider plus
            // skillDisStart, in the facing direction. Example: centre x 0, skillDis 2,
            // skillDisStart 0.5, facing -1 spans -2.5 to -0.5.
            float x = col.bounds.center.x +skillDis[i]*0.5f*facing;
            float y = col.bounds.center.y;
            float colHeight = col.bounds.size.y;
           
            Vector2 center = new Vector2(x+skillDisStart[i]*facing, y + skillDisYStart[i]);
            Vector2 size = new Vector2(skillDis[i], colHeight * skillDisYScale[i]);
            Collider2D[] hits = Physics2D.OverlapBoxAll(center, size, 0, targetMask);
            if (hits.Length > 0&& Random.value <= skillChance[i])
            {
                string thisSkill = skillName[i];
                if (thisSkill == "Hurl")
                {
                    // The throw is offered only when checkBarrier counts no buildings. Its box
                    // centre is built from x without the skillDisStart offset.
                    int barrierCount = checkBarrier(new Vector2(x, y + skillDisYStart[i]), size, hits, buildingMask);
                    if (barrierCount <= 0)
                    {
                        aiSkill.Add(skillName[i]);
                    }
                }
                else
                {
                    aiSkill.Add(skillName[i]);
                }
            }
        }
        if (aiSkill.Count <= 0) return "";

        // Each skill that passed its range and chance checks is equally likely to be picked.
        return aiSkill[Random.Range(0, aiSkill.Count)];
    }
}
