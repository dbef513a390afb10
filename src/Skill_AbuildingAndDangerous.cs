/*
 * Defines scene props and projectiles: a thrown bomb, a breakable building piece, a bullet, a
 * flying dagger and a gas tank, plus the SkillInfo tables the building piece and the tank deal on
 * contact. The CharacterBase subclasses set up fields and references in Start, run per-frame work
 * from ThisAction in Update and FixedUpdate, and change action in switchState under the same state
 * names they pass to setAnim. Buildings and GasTank stay in GameManager.ItemBox while enabled and
 * swap between the Building and OutPlace layers from a ground box check. They choose between
 * rolling, breaking and exploding from the last hit's AttackInfo, and hitBoxOnEnable chooses the
 * SkillInfo each hit box carries.
 */
using UnityEngine;

public class BombBar : CharacterBase
{
    PhysicsMaterial2D mat;     //弹跳物理材质
    /// <summary>
    /// Left at zero unless it is set before Start; only the untargeted throw uses it, with x
    /// already multiplied by facing.
    /// </summary>
    Vector2 hurlPow;    // 爆炸 投掷力度
    /// <summary>
    /// Also passed as the flash length when Landed begins, so the yellow flashing lasts the whole
    /// fuse.
    /// </summary>
    float explodeTime = 3f;       // 爆炸时间
    /// <summary>
    /// Euler angles added each frame in Idle, scaled by frame time times the target frame rate.
    /// </summary>
    Vector3 rotateState;    //翻滚状态
    /// <summary>
    /// Flight time in seconds for a targeted throw, taken from distance times shotSpeed.
    /// </summary>
    float time;
    Vector3 pointA;
    Vector3 pointB;
    /// <summary>
    /// Launch velocity solved in Start so that the manual arc reaches pointB after time seconds.
    /// </summary>
    Vector3 speed;
    /// <summary>
    /// Seconds of flight per unit of distance: a target 10 units away takes 1.5 s.
    /// </summary>
    float shotSpeed = 0.15f;//计算向量速度用
    float g = -18f;//重力加速度
    /// <summary>
    /// Only y is used; it grows as g times the seconds spent in Idle.
    /// </summary>
    Vector3 myGravity;//重力加速度向量
    Vector3 currentAngle;//过程中的角度
    /// <summary>
    /// Seconds accumulated in Idle; drives myGravity.
    /// </summary>
    float dTime;
    protected override void Start()
    {
        base.Start();
        // 弹跳物理
        mat = new PhysicsMaterial2D("bombBarMat");
        mat.bounciness = 0.3f;
        col.sharedMaterial = mat;


        ThisCamp = Camp.Stuff;
        moveFieldX = 1F;
        // Takes hostObj's x scale as the direction; a host scaled -1 throws to the left.
        facing = hostObj.transform.localScale.x;
        ThisAction = Action.Idle;
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        // This is a global Physics2D setting, so it changes every later query in the scene, not
        // just this bomb's.
        Physics2D.queriesStartInColliders = false;

        // A new material per object, so values set on it affect this renderer only.
        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;

        // 设置爆炸力度
        if (hurlPow == Vector2.zero)
        {
            // A zero hurlPow means none was supplied, so a random one is drawn; for example 9
            // horizontal with facing -1 and 12.5 vertical gives (-9, 12.5).
            hurlPow = new Vector2(Random.Range(8f, 10f) * facing, Random.Range(12f, 13f));
        }

        // 设置翻滚速度，默认顺时针翻转
        if (rotateState == Vector3.zero)
        {
            // The int overloads give a speed of 5 to 9 and a sign source of -2 to 1; Mathf.Sign
            // returns 1 for 0, so -2 and -1 give -1 while 0 and 1 give +1, an even split between
            // the two directions.
            rotateState = new Vector3(0, 0, Random.Range(5, 10) * Mathf.Sign(Random.Range(-2, 2)));
        }

        // 未设置拋掷坐标（曲线方向）
        if (!targetObj)
        {
            // Untargeted throws are left to the Rigidbody and its gravity.
            rb.velocity = hurlPow;
        }
        else
        {
            // The Rigidbody's gravity is saved and switched off so only the manual arc in Update
            // moves the bomb; switchState restores it on Landed.
            defaultGravity = rb.gravityScale;
            rb.gravityScale = 0;
            pointA = transform.position;
            pointB = targetObj.transform.position;
            float distance = Vector3.Distance(pointA, pointB);
            time = distance * shotSpeed;
            float speedx = (pointB.x - pointA.x) / time;
            // The vertical speed adds back the drop caused by g over the flight, so the arc ends
            // at pointB's height: from (0,0) to (3,4), distance 5 gives time 0.75, speedx 4 and
            // speedy 4/0.75 + 9*0.75 ≈ 12.08, and 12.08*0.75 - 9*0.5625 = 4.
            float speedy = (pointB.y - pointA.y) / time - (0.5f * g * time);
            float speedz = (pointB.z - pointA.z) / time;
            speed = new Vector3(speedx, speedy, speedz);
            myGravity = Vector3.zero;
        }
    }

    protected override void Update()
    {
        base.Update();

        switch (ThisAction)
        {
            case Action.Idle:
                // With a target frame rate of 60 and the game running at 60 fps, deltaTime*60 is
                // 1, so the bomb turns by rotateState once per frame; slower frames turn it
                // proportionally more.
                transform.Rotate(rotateState * (Time.deltaTime * Application.targetFrameRate));
                dTime += Time.deltaTime;
                myGravity.y = g * dTime;
                // Euler step of the velocity speed plus (0, g*dTime): after 0.5 s the vertical
                // part is speedy - 9.
                transform.position += (speed + myGravity) * Time.deltaTime;
                break;

            case Action.Landed:    //落地后等待爆炸中
                // The fuse only counts down once the bomb is Landed; Idle never reduces it.
                explodeTime -= Time.deltaTime;
                if (explodeTime <= 0)
                {
                    setAnim("Dead", true);
                }
                break;

            case Action.Dead:
                // The object is removed once the Dead clip time reaches 1, after switchState has
                // played the explosion effect.
                if (stName("Dead") && clipTime >= 1f)
                {
                    Destroy(gameObject);
                }
                break;

            default:
                break;
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // Landing comes from inAir rather than from a collision callback: the first physics step
        // that finds the bomb grounded while Idle starts Landed.
        if (ThisAction == Action.Idle && !inAir)
        {
            setAnim("Landed");
        }
    }

    protected override void switchState(string stateName)  //切换action状态
    {
        base.switchState(stateName);

        switch (stateName)
        {
            case "Idle":
                ThisAction = Action.Idle;
                break;

            case "Landed":
                // Restores the gravity scale saved in Start, so a targeted bomb falls and bounces
                // on its physics material after landing.
                rb.gravityScale = defaultGravity;
                startFlashBody(explodeTime, Color.yellow, 0.2f);
                ThisAction = Action.Landed;
                break;

            case "Dead":
                shakes(5f);
                AudioManager.Instance.PlaySE2(AudioManager.Instance.s_bomb2, thisAudio, true);
                EffectManager.Instance.AddEff("Bomb_0", transform.position);
                ThisAction = Action.Dead;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// The bomb keeps whatever SkillInfo it already has; only a missing one is replaced by a
    /// default.
    /// </summary>
    public override void hitBoxOnEnable(Action _thisAction)
    {
        if (mySK == null)
        {
            mySK = new SkillInfo();
        }
    }
}

public class Buildings : CharacterBase
{
    /// <summary>
    /// Holds Attack_0, which hitBoxOnEnable gives the hit box during a roll.
    /// </summary>
    Skill_OilDrum mySkList = new Skill_OilDrum();
    /// <summary>
    /// Size of the ground-check box: 90% of the collider width by 0.2 high, set in Start.
    /// </summary>
    Vector2 _groundCheck;//落地判定

    GameObject hitMeObj;        // 受击者
    /// <summary>
    /// +1 or -1, set in checkHurt so that it points away from the attacker.
    /// </summary>
    float rollFacing;           // 滚动方向
    float rollSpeed = 10f;       // 滚动速度
    /// <summary>
    /// Only level 0 lets a strike start a roll; once broken, the piece can only show damage or die.
    /// </summary>
    int brokenLevel = 0;        // 物件损坏状态：0损坏无大损伤，1大损伤，2较严重损伤，3被摧毁

    /// <summary>
    /// Applied in Start; GetUpRoll swaps in defaultConstraints so the piece can move and turn.
    /// </summary>
    RigidbodyConstraints2D freezeContraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;    // 冻结X轴位移与旋转

    void OnEnable()
    {
        // While enabled the piece is listed in GameManager.ItemBox; OnDisable removes it again.
        GameManager.ItemBox.Add(gameObject);
        // The hp check needs the animator, so it is skipped while anim is null; once anim is set,
        // the broken look or death is worked out again from hp on each enable.
        if (anim != null)
        {
            checkHP();
        }
    }

    void OnDisable()
    {
        GameManager.ItemBox.Remove(gameObject);
    }

    protected override void Start()
    {
        base.Start();

        // For example, a collider 1.2 wide gives a ground box of 1.08 by 0.2, slightly narrower
        // than the body.
        _groundCheck = new Vector2(col.bounds.size.x * 0.9f, 0.2f);
        rb.constraints = freezeContraints;
        ThisCamp = Camp.Stuff;
        moveFieldX = 1F;
        moveSpeed = defaultMoveSpeed = 2.5f;
        ThisAction = Action.Idle;
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        hurtBox = transform.Find("HurtBox");
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        Physics2D.queriesStartInColliders = false;

        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;
        // Sets _Value on the material just assigned, starting it at shader_Value.
        render.sharedMaterial.SetFloat("_Value", shader_Value);

        // Every Start resets the piece to full health.
        hp = maxHp;
        hurtAnimList = new string[] { "Hurt0" };
        hurtSoundList = new string[] { "NON" };
        dieSoundList = new string[] { "ironBreak2" };
    }

    protected override void Update()
    {
        base.Update();
        // Draw order rises to the left and upward: at (2, 1) it is -200 + 100 = -100 and at (1, 1)
        // it is 0, so the piece further left draws in front.
        int i = (int)(-transform.position.x * 100 + transform.position.y * 100);
        render.sortingOrder = i;

        switch (ThisAction)
        {
            default:
                break;

            case Action.Dead:
                // 销毁
                if (stName("Dead") && clipTime >= 1)
                {
                    Destroy(gameObject);
                }
                break;

            case Action.GetUpRoll:
                // The hit box turns on only after half of the GetUpRoll clip, so the roll deals no
                // damage at first.
                if (clipTime > .5f && stName("GetUpRoll"))
                {
                    hitBox.gameObject.SetActive(true);
                }
                break;
        }
    }

    protected override void FixedUpdate()
    {
        // 落地判定
        inAir = !Physics2D.OverlapBox(new Vector2(transform.position.x, transform.position.y - 0.1f), _groundCheck, 0f, groundMask);
        // Airborne pieces go to OutPlace and show the body checker; grounded ones return to
        // Building, the layer that checkHurt's stack test and the Building rays look for.
        if (inAir == true)
        {
            bodyBox.gameObject.SetActive(true);
            // 空中
            gameObject.layer = LayerMask.NameToLayer("OutPlace");
            // floorDis sums the vertical velocity of each physics step while airborne and is reset
            // to 0 on landing.
            floorDis += rb.velocity.y;
        }
        else
        {
            bodyBox.gameObject.SetActive(false);
            gameObject.layer = LayerMask.NameToLayer("Building");
            floorDis = 0;
        }

        switch (ThisAction)
        {
            default:
                break;
            // 滚动状态
            case Action.GetUpRoll:
                Vector2 rayLoc = new Vector2(transform.position.x, transform.position.y + 0.5f);
                // The ray starts 0.5 above the pivot and reaches 1 unit ahead in rollFacing;
                // touching Ground or Building ends the roll by starting Dead.
                RaycastHit2D hitInfo = Physics2D.Raycast(rayLoc, new Vector2(rollFacing, 0), 1f, LayerMask.GetMask("Ground") | LayerMask.GetMask("Building"));
                Debug.DrawRay(rayLoc, new Vector2(rollFacing, 0) * 1f, Color.green);

                if (hitInfo.collider != null)
                {
                    rb.velocity = Vector2.zero;
                    setAnim("Dead");
                }
                else
                {
                    // Only x is set, so gravity still acts on y during the roll.
                    rb.velocity = new Vector2(rollSpeed * rollFacing, rb.velocity.y);
                }
                break;
        }
    }

    protected override void switchState(string stateName)  //切换action状态
    {
        base.switchState(stateName);

        switch (stateName)
        {
            default:
                // Every state name other than Dead and GetUpRoll, such as a hurt animation, runs
                // the hurt check and a short white flash.
                checkHurt();
                startFlashBody(0.1f, Color.white, 0.2f);
                break;

            // 物件死亡
            case "Dead":
                {
                    // A kill by an object on the Enemies layer or by a Dangger weapon zeroes all
                    // rewards and is not counted; any other kill adds to lvData._destroyItems when
                    // lvData exists.
                    if ((hitMeAtkInfo.atkObj && LayerMask.LayerToName(hitMeAtkInfo.atkObj.layer) == "Enemies") ||
                    (hitMeAtkInfo.atkObj && hitMeAtkInfo.weaponType == "Dangger"))
                    {
                        deathExp = deathHp = deathMp = deathScore = 0;
                    }
                    else
                    {
                        // 摧毁物体计数
                        if (lvData)
                        {
                            lvData._destroyItems++;
                        }
                    }
                    playDieSound();
                    // Putting the hurt box and the body on OutPlace and turning off the hit box
                    // keeps the dying piece out of later Building-layer checks and stops it
                    // dealing damage.
                    hurtBox.gameObject.layer = LayerMask.NameToLayer("OutPlace");
                    gameObject.layer = LayerMask.NameToLayer("OutPlace");
                    hitBox.gameObject.SetActive(false);
                    // The rewards passed here are the ones that may have been zeroed above.
                    makeDeathCapture(deathScore, deathExp, deathHp, deathMp);
                    ThisAction = Action.Dead;
                }
                break;

            case "GetUpRoll":
                {
                    rb.constraints = defaultConstraints;
                    // The int overload gives a whole-number speed from 10 to 14.
                    rollSpeed = Random.Range(10, 15);

                    // The hurt box stays deactivated for the whole roll.
                    hurtBox.gameObject.SetActive(false);

                    ThisAction = Action.GetUpRoll;
                }
                break;
        }
    }

    public override void hitBoxOnEnable(Action _thisAction)
    {
        // Resets to the base skill first, so every action except GetUpRoll uses whatever
        // reSetSkillInfo sets.
        reSetSkillInfo();
        if (_thisAction == Action.GetUpRoll)
        {
            mySK = mySkList.Attack_0;
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }

    protected override void checkHurt()
    {
        FrameSound("ironBreak");
        hitMeObj = hitMeAtkInfo.atkObj;
        // rollFacing points away from the attacker: a piece at x 5 hit from x 3 gives +1 and rolls
        // right, and an equal x also gives +1.
        rollFacing = Mathf.Sign(transform.position.x - hitMeObj.transform.position.x);

        Vector2 boxSize = new Vector2(2f, 0);
        Vector2 boxOrigin = new Vector2(transform.position.x, transform.position.y + col.bounds.extents.y);
        LayerMask layerMask = LayerMask.GetMask("Building");
        // The box is 2 wide and zero high, sits on the collider's top edge and only counts
        // Building colliders; a count of 1 or less means nothing is found up there apart from, at
        // most, the piece itself.
        Collider2D[] hitInfo = Physics2D.OverlapBoxAll(boxOrigin, boxSize, 0f, layerMask);
        // 弹弹珠
        // 检测物件上方+1高度，存在物件无法弹起
        if (hitMeAtkInfo.isStrikeStuff && brokenLevel == 0 && hitInfo.Length <= 1)
        {
            // A roll needs a strike attack, an undamaged piece and a clear top.
            setAnim("GetUpRoll");
        }
        else
        {
            // 破损时做相关判断==损坏+过场
            if (hp <= 0)
            {
                // With maxHp 100: hp of 0 or less dies, hp 30 shows Broken1 at level 2, hp 70
                // shows Broken0 at level 1, and hp 85 leaves the look unchanged.
                brokenLevel = 3;
                setAnim("Dead");
            }
            else if (hp < maxHp * 0.4f)
            {
                brokenLevel = 2;
                anim.Play("Broken1");
            }
            else if (hp < maxHp * 0.8f)
            {
                brokenLevel = 1;
                anim.Play("Broken0");
            }
        }
    }

    // 操作遗留物后进行血量检测---操作物件，玩家下落中不可操作，若需要后期添加进onHurt
    void checkHP()
    {
        // Same thresholds as the damage branch of checkHurt, called from OnEnable.
        if (hp <= 0)
        {
            brokenLevel = 3;
            setAnim("Dead");
        }
        else if (hp < maxHp * 0.4f)
        {
            brokenLevel = 2;
            anim.Play("Broken1");
        }
        else if (hp < maxHp * 0.8f)
        {
            brokenLevel = 1;
            anim.Play("Broken0");
        }
    }

    public override void isHitTarget(Collider2D[] hitTargets, AttackInfo atkInfo)
    {
        if (hitTargets.Length > 0)
        {
            // 击中目标后停止并销毁
            rb.velocity = Vector2.zero;
            // Any non-empty hit list stops the piece and starts Dead.
            setAnim("Dead");
        }
    }
}

public class Skill_OilDrum
{
    /// <summary>
    /// Hit data for a rolling Buildings piece, chosen in hitBoxOnEnable during GetUpRoll.
    /// </summary>
    public SkillInfo Attack_0 = new SkillInfo
    {
        skillName = "油桶撞击",
        atkDamage = -10,           // 受到伤害为负数
        shakeTime = 4,
        reactAnimName = "FallFly",
        addRepulse = new Vector2(5f, 8f)
    };
}

/// <summary>
/// A straight-flying projectile, removed when it goes off screen, when it touches a hit box, Ground
/// or a Floor-tagged building, or when it gets a non-empty hit list.
/// </summary>
public class Bullet : CacheBase
{
    [Header("飞行速度")] public float moveSpeed = 5f;
    /// <summary>
    /// When true, every removal path returns the bullet to PoolManager under cacheID instead of
    /// destroying it.
    /// </summary>
    [Header("是否用于缓存")] public bool isCache = true;
    /// <summary>
    /// When false, overlapping the HitBox layer no longer removes the bullet, though Ground and
    /// Floor buildings still do.
    /// </summary>
    [Header("是否可击毁")] public bool canHit = true;
    /// <summary>
    /// Not normalised here, so a goDir of (1, 1) moves about 1.41 times moveSpeed per second.
    /// </summary>
    [Header("飞行方向")] public Vector2 goDir;
    SpriteRenderer render;
    Material mat;

    void OnEnable()
    {
        // Fetched on every enable, including each reuse from the pool.
        render = GetComponent<SpriteRenderer>();
        mat = new Material(Shader.Find("BRAROTO/Additive"));
    }

    void Update()
    {
        transform.position += new Vector3(goDir.x, goDir.y, 0) * Time.deltaTime * moveSpeed;

        // The four components are read as the left, right, up and bottom edges; a bullet only
        // counts as gone when it is past an edge and still moving outward, so one spawned outside
        // and heading in is kept.
        Vector4 camRange = GameManager.Instance.getCamLRUB();
        if ((transform.position.x > camRange.y && goDir.x > 0)
        || (transform.position.x < camRange.x && goDir.x < 0)
        || (transform.position.y > camRange.z && goDir.y > 0)
        || (transform.position.y < camRange.w && goDir.y < 0))
        {
            if (isCache)
            {
                PoolManager.Instance.ReturnPool(gameObject, cacheID);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }

    void FixedUpdate()
    {
        // 击穿墙体
        bool hitTextHider = false;

        // All three checks use the sprite's bounds size at the bullet's position.
        Collider2D buildings = Physics2D.OverlapBox(transform.position, render.bounds.size, 0, LayerMask.GetMask("Building"));
        Collider2D ground = Physics2D.OverlapBox(transform.position, render.bounds.size, 0, LayerMask.GetMask("Ground"));
        // A HitBox overlap wins over terrain and picks the defence sound; a Building collider only
        // stops the bullet when it is tagged Floor, while Ground always does.
        if (Physics2D.OverlapBox(transform.position, render.bounds.size, 0, LayerMask.GetMask("HitBox")) && canHit)
        {
            AudioManager.Instance.PlaySE("hit_defence", thisAudio);
            PoolManager.Instance.ShowEffect("MoveDust").transform.position = transform.position;
            hitTextHider = true;
        }
        else if ((buildings && buildings.tag == "Floor") || ground)
        {
            AudioManager.Instance.PlaySE("s_bulletHurt2", thisAudio);
            PoolManager.Instance.ShowEffect("MoveDust").transform.position = transform.position;
            hitTextHider = true;
        }

        // The sound and dust effect play before the bullet leaves the scene or goes back to the
        // pool.
        if (hitTextHider)
        {
            if (isCache)
            {
                PoolManager.Instance.ReturnPool(gameObject, cacheID);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws the sprite's extents, which are half of its bounds size.
        Gizmos.DrawWireCube(transform.position, render.bounds.extents);
    }

    public override void isHitTarget(Collider2D[] hitTargets, AttackInfo atkInfo)
    {
        // An empty hit list changes nothing.
        if (hitTargets.Length > 0)
        {
            // 指示物是否用于缓存池
            if (isCache)
            {
                PoolManager.Instance.ReturnPool(gameObject, cacheID);
            }
            else
            {
                // 击中目标后销毁
                Destroy(gameObject);
            }
        }
    }
}

public class Dangger : CharacterBase
{
    /// <summary>
    /// Multiplied by Time.deltaTime in FixedUpdate, where Unity returns the fixed step; at 400 and
    /// a 0.02 s step that gives 8 units per second.
    /// </summary>
    public float flySpeed = 400f; // 飞行速度

    protected override void Awake()
    {
        base.Awake();
        hurtAnimList = new string[] { "Hurt0" };
        hurtSoundList = new string[] { "e_hurt0" };
    }

    protected override void Start()
    {
        base.Start();
        ThisCamp = Camp.FlyItem;
        // The dagger takes hostObj's x scale as its facing and copies it onto its own x scale, so
        // it points the same way as the thrower.
        facing = hostObj.transform.localScale.x;
        transform.localScale = new Vector2(facing, transform.localScale.y);
        ThisAction = Action.Idle;
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        hurtBox = transform.Find("HurtBox");
        Physics2D.queriesStartInColliders = false;

        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;

        hp = maxHp;
    }

    protected override void Update()
    {
        base.Update();

        // 飞出屏幕销毁
        Vector4 rangeLRUP = GameManager.Instance.getCamLRUB();
        // Leaving the camera range by more than 2 units on any side destroys the dagger at once,
        // without going through Dead.
        if (transform.position.x >= rangeLRUP.y + 2 || transform.position.x <= rangeLRUP.x - 2
        || transform.position.y >= rangeLRUP.z + 2 || transform.position.y <= rangeLRUP.w - 2)
        {
            Destroy(gameObject);
        }

        switch (ThisAction)
        {
            case Action.Idle:
            case Action.Hurt0:
            case Action.HurtAir:
                // A dagger brought to 0 hp while idle or hurt switches to Dead.
                if (hp <= 0)
                {
                    setAnim("Dead", true);
                }
                break;

            // 死亡倒地飞行轨迹
            case Action.Dead:
                // Spins 5 degrees each frame while falling, tied to frame count rather than time.
                transform.Rotate(new Vector3(0, 0, 5));
                if (_Act && clipTime >= 1f)
                {
                    Destroy(gameObject);
                }
                break;

            default:
                break;
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        switch (ThisAction)
        {
            default:
                break;
            // 起飞状态 以速度相关方向飞行
            case Action.Idle:
                // Vertical velocity is set to 0 every step, so the dagger flies level while Idle.
                rb.velocity = new Vector2(facing * (flySpeed * Time.deltaTime), 0);
                break;
        }
    }

    protected override void switchState(string stateName)  //切换action状态
    {
        base.switchState(stateName);

        switch (stateName)
        {
            default:
                break;
            case "Idle":
                ThisAction = Action.Idle;
                break;
            case "Hurt0":
                ThisAction = Action.Hurt0;
                break;
            case "HurtAir":
                ThisAction = Action.HurtAir;
                break;

            case "Dead":
                AudioManager.Instance.PlaySE("hit_defence", thisAudio);
                // Turning off the collider and raising gravity to 2 lets the dagger drop away,
                // spinning.
                col.enabled = false;
                rb.velocity = Vector2.zero;
                rb.gravityScale = 2;
                hurtBox.gameObject.SetActive(false);
                ThisAction = Action.Dead;
                break;
        }
    }

    public override void hitBoxOnEnable(Action _thisAction)
    {
        if (mySK == null)
        {
            mySK = new SkillInfo();
        }
    }

    protected override void onDead()
    {
        // 不显示击杀特效
    }

    protected override void deadTask()
    {
        // 不显示被击杀的信息
    }

    /// <summary>
    /// Destroys the dagger on every call, whatever hitTargets holds.
    /// </summary>
    public override void isHitTarget(Collider2D[] hitTargets, AttackInfo atkInfo)
    {
        Destroy(gameObject);
    }

    private void OnCollisionStay2D(Collision2D collisionInfo)
    {
        // This runs every physics step while the dagger is touching something, so any contact with
        // Ground or Building starts Dead.
        string layerString = LayerMask.LayerToName(collisionInfo.collider.gameObject.layer);
        if (layerString == "Ground" || layerString == "Building")
        {
            setAnim("Dead", true);
        }
    }
}

public class GasTank : CharacterBase
{
    /// <summary>
    /// Attack_0 is the explosion, given to the hit box when Dead.
    /// </summary>
    Skill_GasTank mySkList = new Skill_GasTank();
    Vector2 _groundCheck;//落地判定

    GameObject hitMeObj;        // 受击者
    float rollFacing;           // 滚动方向
    float rollSpeed = 10f;       // 滚动速度
    /// <summary>
    /// Dash velocity, fixed when Dash starts and applied again every physics step.
    /// </summary>
    Vector2 moveV2;
    /// <summary>
    /// Fuse in seconds: 2 when rolling and 3 when leaking in SetPose.
    /// </summary>
    float explodeTime = 0;
    /// <summary>
    /// The hit box collider; it is off at the start of a roll or dash and turned on after 0.2 of
    /// the clip and at Dead, so the tank only deals damage then.
    /// </summary>
    Collider2D hitCol;

    RigidbodyConstraints2D freezeContraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;    // 冻结X轴位移与旋转

    void OnEnable()
    {
        GameManager.ItemBox.Add(gameObject);
    }

    void OnDisable()
    {
        GameManager.ItemBox.Remove(gameObject);
    }

    protected override void Start()
    {
        base.Start();

        _groundCheck = new Vector2(col.bounds.size.x * 0.9f, 0.2f);
        rb.constraints = freezeContraints;
        ThisCamp = Camp.Stuff;
        moveFieldX = 1F;
        moveV2 = Vector2.zero;
        ThisAction = Action.Idle;
        hitBox = transform.Find("HitBox").GetComponent<HitBox>();
        hitBox.init();
        // Kept so the hit box can be switched on and off by enabling its collider rather than its
        // object.
        hitCol = hitBox.gameObject.GetComponent<Collider2D>();
        hurtBox = transform.Find("HurtBox");
        bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
        Physics2D.queriesStartInColliders = false;

        myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
        render.material = myMat;

        hp = maxHp;
        hurtAnimList = new string[] { "NON" };
        hurtSoundList = new string[] { "NON" };
        dieSoundList = new string[] { "ironBreak2" };
    }

    protected override void Update()
    {
        base.Update();
        // Same left-and-up draw order as Buildings.
        int i = (int)(-transform.position.x * 100 + transform.position.y * 100);
        render.sortingOrder = i;
        Vector4 range = GameManager.Instance.getCamLRUB();

        switch (ThisAction)
        {
            default:
                break;

            case Action.Dead:
                // 销毁
                if (stName("Dead") && clipTime >= 1)
                {
                    Destroy(gameObject);
                }
                break;

            case Action.SetPose:

                // After SetPose starts the gas leak, the tank explodes once its 3 seconds have run
                // out.
                explodeTime -= Time.deltaTime;
                if (explodeTime <= 0)
                {
                    setAnim("Dead");
                }
                break;

            case Action.GetUpRoll:
                // Once the clip is past 0.2 the attack collider is turned on and the fuse starts.
                // The fuse only ticks after the first 0.2 of the clip.
                if (clipTime > .2f && stName("GetUpRoll"))
                {
                    // 动画播放200毫秒后才允许爆炸
                    hitCol.enabled = true;
                }
                else
                {
                    // Before 0.2 of the clip, or outside the GetUpRoll clip, the case ends here
                    // and the fuse waits.
                    break;
                }

                // With the 2 s fuse the tank explodes about 2 seconds after the clip passes 0.2,
                // unless a wall or a target starts Dead first.
                explodeTime -= Time.deltaTime;
                if (explodeTime <= 0)
                {
                    setAnim("Dead");
                }
                break;

            case Action.Dash:
                // Dash follows the same rule as the roll: the hit collider and fuse start after
                // 0.2 of the Dash clip, and until then the case ends at the break.
                if (clipTime > .2f && stName("Dash"))
                {
                    hitCol.enabled = true;
                }
                else
                {
                    break;
                }

                // Dash does not set explodeTime, so the countdown continues from the value the
                // earlier state left; coming from SetPose, that is whatever remains of the 3 s
                // leak.
                explodeTime -= Time.deltaTime;
                if (explodeTime <= 0)
                {
                    setAnim("Dead");
                }
                break;
        }
    }

    protected override void FixedUpdate()
    {
        // 落地判定
        inAir = !Physics2D.OverlapBox(new Vector2(transform.position.x, transform.position.y - 0.1f), _groundCheck, 0f, groundMask);
        // Same ground check and layer swap as Buildings.
        if (inAir == true)
        {
            bodyBox.gameObject.SetActive(true);
            // 空中
            gameObject.layer = LayerMask.NameToLayer("OutPlace");
            floorDis += rb.velocity.y;
        }
        else
        {
            bodyBox.gameObject.SetActive(false);
            gameObject.layer = LayerMask.NameToLayer("Building");
            floorDis = 0;
        }

        switch (ThisAction)
        {
            default:
                break;
            // 滚动状态
            case Action.GetUpRoll:
                // A wall or building ahead ends the roll in an explosion.
                if (checkHitInfo().collider != null)
                {
                    rb.velocity = Vector2.zero;
                    setAnim("Dead");
                }
                else
                {
                    rb.velocity = new Vector2(rollSpeed * rollFacing, rb.velocity.y);
                }
                // Forced to OutPlace on every step of the roll, after the ground check may have
                // put it back on Building.
                gameObject.layer = LayerMask.NameToLayer("OutPlace");
                break;

            case Action.Dash:
                if (checkHitInfo().collider != null)
                {
                    rb.velocity = Vector2.zero;
                    setAnim("Dead");
                }
                if (moveV2 != Vector2.zero)
                {
                    // moveV2 keeps the y velocity from the moment the dash began, so the dash
                    // holds that vertical speed each step instead of picking up gravity.
                    rb.velocity = moveV2;
                }
                gameObject.layer = LayerMask.NameToLayer("OutPlace");
                break;
        }
    }

    /// <summary>
    /// Shared by the roll and the dash: a 1-unit ray from 0.5 above the pivot in rollFacing,
    /// against Ground and Building.
    /// </summary>
    RaycastHit2D checkHitInfo()
    {
        Vector2 rayLoc = new Vector2(transform.position.x, transform.position.y + 0.5f);
        RaycastHit2D hitInfo = Physics2D.Raycast(rayLoc, new Vector2(rollFacing, 0), 1f, LayerMask.GetMask("Ground") | LayerMask.GetMask("Building"));
        Debug.DrawRay(rayLoc, new Vector2(rollFacing, 0) * 1f, Color.green);
        return hitInfo;
    }

    protected override void switchState(string stateName)  //切换action状态
    {
        base.switchState(stateName);

        switch (stateName)
        {
            // 物件死亡--爆炸
            case "Dead":
                {
                    // Same reward rule as Buildings.
                    if ((hitMeAtkInfo.atkObj && LayerMask.LayerToName(hitMeAtkInfo.atkObj.layer) == "Enemies") ||
                    (hitMeAtkInfo.atkObj && hitMeAtkInfo.weaponType == "Dangger"))
                    {
                        deathExp = deathHp = deathMp = deathScore = 0;
                    }
                    else
                    {
                        // 摧毁物体计数
                        if (lvData)
                        {
                            lvData._destroyItems++;
                        }
                    }
                    playDieSound();
                    shakes(5);
                    // The hit collider goes on with the explosion, and hitBoxOnEnable gives it
                    // Attack_0 for Dead.
                    hitCol.enabled = true;
                    // A short white screen flash goes with the explosion.
                    GameManager.Instance.startFlash("#ffffff", .1f, 0, 0.05f);
                    AudioManager.Instance.PlaySE2(AudioManager.Instance.s_bomb2, thisAudio, true);
                    EffectManager.Instance.AddEff("Bomb_0", transform.position);
                    hurtBox.gameObject.layer = LayerMask.NameToLayer("OutPlace");
                    makeDeathCapture(deathScore, deathExp, deathHp, deathMp);
                    ThisAction = Action.Dead;
                }
                break;

            // 对物件擦踩--滚动
            case "GetUpRoll":
                {
                    // A 2 s fuse that only starts ticking after 0.2 of the roll clip.
                    explodeTime = 2;
                    hitCol.enabled = false;
                    rb.constraints = defaultConstraints;
                    hurtBox.gameObject.SetActive(false);
                    ThisAction = Action.GetUpRoll;
                }
                break;

            // 对物件冲撞--冲撞滑行
            case "Dash":
                {
                    hitCol.enabled = false;
                    hurtBox.gameObject.SetActive(false);
                    rb.constraints = defaultConstraints;
                    // 处理滚动方向
                    if (hitMeObj)
                    {
                        // When hitMeObj is not set, the rollFacing from the last Idle hit is kept.
                        rollFacing = Mathf.Sign(transform.position.x - hitMeObj.transform.position.x);
                    }

                    // A dash moves 4 units per second horizontally, away from the attacker.
                    moveV2 = new Vector2(rollFacing * 4, rb.velocity.y);
                    ThisAction = Action.Dash;
                }
                break;

            case "SetPose":
                {
                    AudioManager.Instance.PlaySE("gasLeak", thisAudio);
                    // The leak gives 3 seconds before the explosion, during which a strike turns
                    // it into a Dash.
                    explodeTime = 3;
                    ThisAction = Action.SetPose;
                }
                break;
        }
    }

    public override void hitBoxOnEnable(Action _thisAction)
    {
        reSetSkillInfo();
        // Only the Dead action gets Attack_0; every other action keeps the reset skill.
        if (_thisAction == Action.Dead)
        {
            mySK = mySkList.Attack_0;
        }
    }

    public override void onHurt(AttackInfo atkInfo)
    {
        // Every hit plays this sound and the white flash; only Idle and SetPose react further.
        AudioManager.Instance.PlaySE("ironBreak3", thisAudio);
        startFlashBody(0.1f, Color.white, 0.2f);
        switch (ThisAction)
        {
            case Action.Idle:
                // In Idle the last attacker sets the roll direction away from it, and a missing
                // attacker leaves rollFacing as it was.
                hitMeObj = hitMeAtkInfo.atkObj;
                if (hitMeObj)
                {
                    rollFacing = Mathf.Sign(transform.position.x - hitMeObj.transform.position.x);
                }

                {
                    Vector2 boxSize = new Vector2(2f, 0);
                    Vector2 boxOrigin = new Vector2(transform.position.x, transform.position.y + col.bounds.extents.y);
                    LayerMask layerMask = LayerMask.GetMask("Building");
                    Collider2D[] hitInfo = Physics2D.OverlapBoxAll(boxOrigin, boxSize, 0f, layerMask);
                    // A strike with nothing stacked on top starts a roll; otherwise a hit that
                    // left hp at 0 or less starts the gas leak, and any other hit only flashes.
                    if (hitMeAtkInfo.isStrikeStuff && hitInfo.Length <= 1)
                    {
                        setAnim("GetUpRoll");
                    }
                    else if (hp <= 0)
                    {
                        setAnim("SetPose");
                    }
                }
                break;

            case Action.SetPose:// 特殊设计

                // In SetPose only a strike matters, sending the leaking tank into a Dash; hp is
                // not checked here.
                if (hitMeAtkInfo.isStrikeStuff)
                {
                    // 对物件踩踏--触发连锁反应
                    setAnim("Dash");
                }
                break;
        }
    }

    public override void isHitTarget(Collider2D[] hitTargets, AttackInfo atkInfo)
    {
        if (hitTargets.Length == 0)
        {
            return;
        }

        // While idle or leaking, touching a target does nothing; only a rolling or dashing tank
        // explodes on contact.
        switch (ThisAction)
        {
            case Action.Dash:
            case Action.GetUpRoll:
                // 击中目标后停止并爆炸
                rb.velocity = Vector2.zero;
                setAnim("Dead");
                break;
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
    }
}

public class Skill_GasTank
{
    /// <summary>
    /// Explosion hit data, given to the hit box in the Dead action.
    /// </summary>
    public SkillInfo Attack_0 = new SkillInfo
    {
        skillName = "气罐爆炸",
        atkDamage = -30,           // 受到伤害为负数
        reactAnimName = "FallFly",
        addRepulse = new Vector2(6f, 8f)
    };
}
