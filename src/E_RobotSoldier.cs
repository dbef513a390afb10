/*
 * An enemy soldier runs as a state machine keyed on ThisAction. Awake sets its camp, stats and
 * sound lists, and loads damage values for the chosen game mode. Start wires up the child objects
 * (HpBar, HurtBox, HitBox, Body) and a per-instance material. Update makes the AI choices from the
 * current state (pick a skill through goSkill, walk to a random x, turn round) and returns to Idle
 * once a clip has run long enough. FixedUpdate drives velocity for walking, jumping and knock-back
 * flights. switchState maps state names to ThisAction and stamps the timers that Update later
 * compares against.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class E_RobotSoldier : CharacterBase
{
    private Skill_RobotSoldier mySkList;

	[Header("射击点")]
	public Transform shootPos;

    /// <summary>
    /// OnEnable and OnDisable keep GameManager.EnemyBox in step with which soldiers are active.
    /// </summary>
    private void OnEnable()
    {
        GameManager.EnemyBox.Add(this);
    }

    private void OnDisable()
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
		hurtAnimList = new string[]{"Hurt0"};
		hurtSoundList = new string[]{"e3_hurt0", "e3_hurt1"};
		dieSoundList = new string[]{"e3_die0"};
		atkSoundList = new string[]{"e3_hurt0"};
		loadSkill();
		loadProp();
	}

	protected override void Start()
	{
		base.Start();
		targetMask = playerMask;
		myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
		myHpBar.initBar(hp, maxHp);
		// This is a global Physics2D setting, not a per-object one, so it changes every 2D query
		// in the scene: queries that start inside a collider no longer report that collider.
		Physics2D.queriesStartInColliders = false;
		hurtBox = transform.Find("HurtBox");
		hitBox = transform.Find("HitBox").GetComponent<HitBox>();
		hitBox.init();
		bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
		// Each soldier builds its own Material from the shader, so setting _Value here doesn't
		// spread to other renderers using the same shader.
		myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
		render.material = myMat;
		render.sharedMaterial.SetFloat("_Value", shader_Value);
		lookAtTarget(targetT);
		afterStart();
	}

	protected override void Update()
	{
		base.Update();
		if (myHpBar != null && myHpBar.gameObject.activeSelf && myHpBar.canvas != null)
		{
			// Keeps the HP bar canvas one sorting step below the sprite wherever the sprite's
			// order changes.
			myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
		}
		switch (ThisAction)
		{
		case Action.Idle:
			// With noAI set, Update returns at once and skips even the hp check, so Idle never
			// reaches onDead on its own.
			if (noAI)
			{
				return;
			}
			if (hp <= 0)
			{
				onDead();
				setAnim("Dead", true);
				break;
			}
			// The soldier turns when the target is on the side it isn't facing, e.g. facing 1 at
			// x=5 with the target at x=3; SetPose flips localScale once its clip ends.
			if ((facing > 0f && transform.position.x > targetT.transform.position.x) || (facing < 0f && transform.position.x < targetT.transform.position.x))
			{
				setAnim("SetPose", true);
			}
			checkInAir();
			dynamicOrder(targetT);
			releaseSkill = goSkill(attackChance);
			if (releaseSkill != "")
			{
				setOrder(targetT, 1);
				setAnim(releaseSkill);
			}
			else if (clipTime > 2f && Random.value <= moveChance)
			{
				// After two clip lengths in Idle, and with moveChance odds, it picks an x near the
				// target within roundX and walks only if that x is at least 0.5 away.
				float _x = createMoveX(targetT, roundX.x, roundX.y, false);
				targetPos = new Vector2(_x, transform.position.y);
				if (Mathf.Abs(transform.position.x - _x) >= 0.5f)
				{
					// When a target is touching within 0.9 in front, the soldier only walks if the
					// destination lies behind it, so it never pushes into the target.
					bool behind = (facing == -1f && transform.position.x < _x) || (facing == 1f && transform.position.x > _x);
					if ((bool)moveTouchTarget(targetMask, 0.9f) && behind)
					{
						setAnim("Move");
					}
					else if (!moveTouchTarget(targetMask, 0.9f))
					{
						setAnim("Move");
					}
				}
			}
			break;
		case Action.Move:
			if (noAI)
			{
				return;
			}
			checkInAir();
			dynamicOrder(targetT);
			releaseSkill = goSkill(attackChance);
			if (releaseSkill != "")
			{
				setOrder(targetT, 1);
				setAnim(releaseSkill);
				break;
			}
			if (!noAI)
			{
				// Every moveTime seconds it rolls again: it keeps walking to a fresh point if the
				// roll passes or the target is more than 3 units away, otherwise it goes Idle.
				if (Time.time - nowMoveTime >= moveTime)
				{
					if (Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3f)
					{
						float _x = createMoveX(targetT, roundX.x, roundX.y, false);
						targetPos = new Vector2(_x, transform.position.y);
						lookAtTarget(targetT);
						nowMoveTime = Time.time;
					}
					else
					{
						setAnim("Idle", true);
					}
				}
			}
			break;
		case Action.Hurt0:
		case Action.Hurt1:
			// Hurt states wait for _Act before turning to the target and handing over to
			// checkHurt.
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
		case Action.FallDown:
			if (hp <= 0)
			{
				onDead();
				setAnim("Dead", true);
			}
			else if (Time.time - nowLieTime >= lieTime && !isDead)
			{
				// The soldier lies down for lieTime seconds counted from nowLieTime, which
				// switchState sets on "FallDown", then gets up.
				setAnim("GetUp", true);
			}
			break;
		case Action.Dead:
			if (clipTime >= 1f && _Act)
			{
				// Destroying the object also runs OnDisable, which removes it from EnemyBox.
				Object.Destroy(base.gameObject);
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
				// Negating localScale.x mirrors the sprite, which finishes the turn that Idle
				// began.
				transform.localScale = new Vector2(0f - transform.localScale.x, transform.localScale.y);
				setAnim("Idle", true);
			}
			break;
		case Action.Landed:
			if (clipTime >= 1f && _Act)
			{
				setAnim("Idle", true);
			}
			break;
		case Action.Attack_0:
		case Action.StandForward:
		case Action.StandToUp:
			if (clipTime >= 1f && _Act)
			{
				setAnim("Idle");
			}
			break;
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		switch (ThisAction)
		{
		case Action.Move:
			if (noAI)
			{
				return;
			}
			// On a slope where horizontal speed has dropped under 1, speed goes to five times the
			// default to climb, e.g. a default of 2 gives 10.
			if (isSlope && Mathf.Abs(rb.velocity.x) < 1f)
			{
				moveSpeed = defaultMoveSpeed * 5f;
			}
			else
			{
				moveSpeed = defaultMoveSpeed;
			}
			if (transform.position.x > targetPos.x)
			{
				rb.velocity = new Vector2(0f - moveSpeed, rb.velocity.y);
			}
			else
			{
				rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
			}
			// Reaching within 0.1 of targetPos ends the walk.
			if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f)
			{
				setAnim("Idle");
			}
			// A target touched within 0.9 in the direction of travel also stops the walk.
			bool ahead = (facing == -1f && transform.position.x > targetPos.x) || (facing == 1f && transform.position.x < targetPos.x);
			if ((bool)moveTouchTarget(targetMask, 0.9f) && ahead)
			{
				setAnim("Idle");
			}
			break;
		case Action.JumpUp:
			// The apex is reached when vertical velocity stops being positive, and the jump turns
			// into a fall that checkLand watches.
			if (rb.velocity.y <= 0f)
			{
				setAnim("JumpFall");
			}
			checkLand();
			break;
		case Action.HurtAir:
		case Action.JumpFall:
			checkLand();
			break;
		case Action.FallFly:
			// Upward knock-back is capped at 5 per second; once falling, FallFly2 takes over and
			// waits to land.
			if (rb.velocity.y > 5f)
			{
				rb.velocity = new Vector2(rb.velocity.x, 5f);
			}
			if (rb.velocity.y < 0f)
			{
				setAnim("FallFly2");
			}
			break;
		case Action.FallFly2:
			checkLand();
			break;
		}
	}

	protected override void switchState(string stateName)
	{
		base.switchState(stateName);
		switch (stateName)
		{
		case "Landed":
			ThisAction = Action.Landed;
			break;
		case "Idle":
			reSetVaule();
			ThisAction = Action.Idle;
			break;
		case "SetPose":
			ThisAction = Action.SetPose;
			break;
		case "Move":
			// Sets the crossTarget flag to 1 and draws a random walk duration in
			// moveRTime.x..moveRTime.y, measured from now.
			crossTarget = 1;
			// Move begins by setting the crossTarget flag to 1 and drawing a random walk duration
			// in moveRTime.x..moveRTime.y, measured from now.
			moveTime = Random.Range(moveRTime.x, moveRTime.y);
			nowMoveTime = Time.time;
			ThisAction = Action.Move;
			break;
		case "Attack_0":
			ThisAction = Action.Attack_0;
			break;
		case "StandToUp":
			ThisAction = Action.StandToUp;
			break;
		case "JumpUp":
			// A jump keeps no horizontal speed; sideways motion is left to the JumpMove coroutine
			// that goSkill starts.
			rb.velocity = new Vector2(0f, autoJumpHigh);
			ThisAction = Action.JumpUp;
			break;
		case "JumpFall":
			ThisAction = Action.JumpFall;
			break;
		case "StandForward":
			ThisAction = Action.StandForward;
			break;
		case "Hurl":
			ThisAction = Action.Hurl;
			break;
		case "Stiff":
			ThisAction = Action.Stiff;
			break;
		case "Hurt0":
			setOrder(targetT, -1);
			ThisAction = Action.Hurt0;
			break;
		case "Hurt1":
			setOrder(targetT, -1);
			ThisAction = Action.Hurt1;
			break;
		case "HurtAir":
			setOrder(targetT, -1);
			ThisAction = Action.HurtAir;
			break;
		case "FallDown":
			nowLieTime = Time.time;
			ThisAction = Action.FallDown;
			break;
		case "Dead":
			nowLieTime = Time.time;
			ThisAction = Action.Dead;
			break;
		case "FallFly2":
			setOrder(targetT, -1);
			ThisAction = Action.FallFly2;
			break;
		case "FallFly":
			setOrder(targetT, -1);
			ThisAction = Action.FallFly;
			break;
		case "GetUp":
			ThisAction = Action.GetUp;
			break;
		// Unlike "FallDown", this leaves nowLieTime untouched, so the lie timer keeps running from
		// its earlier start.
		case "FallDown_noParam":
			ThisAction = Action.FallDown;
			break;
		}
	}

	/// <summary>
	/// 输入攻击动画名，设置技能信息
	/// </summary>
	public override void hitBoxOnEnable(Action _thisAction)
	{
		// Skill info is cleared first, and only Attack_0 maps to a skill; any other action leaves
		// it cleared.
		reSetSkillInfo();
		if (_thisAction == Action.Attack_0)
		{
			mySK = mySkList.Attack_0;
		}
	}

	/// <summary>
	/// 从技能脚本里获取角色属性
	/// </summary>
	public override void loadSkill()
	{
		mySkList = new Skill_RobotSoldier();
        // Damage values are negative and scale with difficulty; Normal and Hard share the same
        // numbers, and any other mode keeps the class defaults.
        switch (GameManager.Instance.selectGameMode)
        {
            case gameMode.Easy:
				mySkList.Attack_0.atkDamage = -12;
				mySkList.Bullet.atkDamage = -5;
                break;
            case gameMode.Normal:
            case gameMode.Hard:
				mySkList.Attack_0.atkDamage = -16;
				mySkList.Bullet.atkDamage = -7;
                break;
            case gameMode.Expert:
				mySkList.Attack_0.atkDamage = -18;
				mySkList.Bullet.atkDamage = -9;
                break;
        }
		// Reflection over the public fields of Skill_RobotSoldier passes every SkillInfo to
		// analyzeSkill.
		FieldInfo[] fields = typeof(Skill_RobotSoldier).GetFields();
		analyzeSkill(mySkList, fields);
	}

	protected override void onDead()
	{
		// isDead makes the death logic run once, although several Update states call onDead on
		// every frame while hp <= 0.
		if (!isDead)
		{
			this.isDead = true;
			base.onDead();
			onDeadEnemy(false);
		}
	}

	protected override void deadTask()
	{
	}

	/// <summary>
	/// 自主播受伤特效
	/// </summary>
	public override void onHurt(AttackInfo atkInfo)
	{
		// Hurt reaction here is only a RobotPart effect spawned 2 units above the soldier at 0.7
		// scale; hp isn't changed.
		Transform part = PoolManager.Instance.ShowEffect("RobotPart").GetComponent<Transform>();
		part.position = new Vector2(base.transform.position.x, base.transform.position.y + 2f);
		part.localScale = Vector2.one * 0.7f;
	}

	private string goSkill(float t)
	{
		// A Building collider within 0.9 may trigger a jump (jumpPrecent odds), or, if it is
		// tagged OilDrum, one of the first two skill names (Range(0,2) yields 0 or 1).
		Collider2D barrier = moveTouchTarget(LayerMask.GetMask(new string[1] { "Building" }), 0.9f);
		if ((bool)barrier && Random.value < jumpPrecent)
		{
			StopAllCoroutines();
			StartCoroutine("JumpMove");
			setAnim("JumpUp");
			return "";
		}
		if ((bool)barrier && barrier.tag == "OilDrum" && Random.value < beatPrecent)
		{
			return skillName[Random.Range(0, 2)];
		}
		// Other skills pass a t-odds gate and are barred in the air or while the target is down,
		// getting up or reviving.
		if (Random.value > t)
		{
			return "";
		}
		if (inAir)
		{
			return "";
		}
		if (targetTSC.MyAction == Action.FallDown || targetTSC.MyAction == Action.GetUp || targetTSC.MyAction == Action.Revive)
		{
			return "";
		}
		List<string> list = new List<string>();
		for (int i = 0; i < skillName.Length; i++)
		{
			// Each skill tests a box ahead of the collider, e.g. center x 0, facing -1, skillDis
			// 2, skillDisStart 0.5 gives a box centred at -1.5 that is 2 wide.
			float boxX = col.bounds.center.x + skillDis[i] * 0.5f * facing;
			float y = col.bounds.center.y;
			float colHeight = col.bounds.size.y;
			Vector2 origin = new Vector2(boxX + skillDisStart[i] * facing, y + skillDisYStart[i]);
			Vector2 size = new Vector2(skillDis[i], colHeight * skillDisYScale[i]);
			if (Physics2D.OverlapBoxAll(origin, size, 0f, (int)targetMask).Length != 0 && Random.value <= skillChance[i])
			{
				list.Add(skillName[i]);
			}
		}
		if (list.Count > 0)
		{
			// Of the skills whose box holds a target and whose own chance roll passed, one is
			// picked at random with equal odds.
			return list[Random.Range(0, list.Count)];
		}
		return "";
	}

	private void Shoot(string dirStr = "forward")
	{
		Bullet bullet = PoolManager.Instance.ShowEffect("Bullet2").GetComponent<Bullet>();
		bullet.transform.position = shootPos.position;
		bullet.transform.localScale = new Vector2(facing, bullet.transform.localScale.y);
		// "up" aims along (facing, 0.55); normalised with facing 1 this is about (0.876, 0.482),
		// and the bullet's rotation turns from horizontal to that direction.
		Vector2 goDir = ((dirStr == "up") ? new Vector2(facing, 0.55f) : new Vector2(facing, 0f));
		bullet.goDir = goDir.normalized;
		bullet.thisSK = mySkList.Bullet;
		bullet.transform.rotation = Quaternion.FromToRotation(new Vector2(facing, 0f), goDir);
	}
}
