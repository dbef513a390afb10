/*
 * An enemy that keeps itself in GameManager.EnemyBox while enabled and is driven by a state
 * machine on ThisAction. Awake sets its stats and loads skill damage scaled by difficulty; Start
 * finds its child parts and makes its own material. Each frame, Update picks attacks or moves and
 * handles recovery and death, while FixedUpdate moves the body for walking and airborne states.
 * switchState turns a state name into ThisAction plus that state's setup, and hitBoxOnEnable picks
 * which skill the hit box applies.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class E_GlassBlue : CharacterBase
{
	/// <summary>
	/// Built by loadSkill with damage set for the difficulty, then read by hitBoxOnEnable and
	/// Shoot.
	/// </summary>
	private Skill_GlassBlue mySkList;

	[Header("射击点")]
	public Transform shootPos;
	
	/// <summary>
	/// Tying EnemyBox membership to OnEnable and OnDisable removes a disabled enemy from the list.
	/// </summary>
	void OnEnable()
	{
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
		hurtAnimList = new string[] { "Hurt0" };
		hurtSoundList = new string[] { "e2_hurt0", "e2_hurt1" };
		dieSoundList = new string[] { "e2_die0" };
		atkSoundList = new string[] { "e2_atk0", "e2_atk1" };
		// loadSkill reads GameManager.Instance, so the manager must already exist when this Awake
		// runs.
		loadSkill();
		loadProp();
	}

	protected override void Start()
	{
		base.Start();
		// goSkill and moveTouchTarget search targetMask, so they only look for the player once
		// Start has run.
		targetMask = playerMask;
		myHpBar = transform.Find("HpBar").GetComponent<BarSet>();
		myHpBar.initBar(hp, maxHp);
		// This is a global Physics2D setting, so it changes the casts of every script, not just
		// this one.
		Physics2D.queriesStartInColliders = false;
		hurtBox = transform.Find("HurtBox");
		hitBox = transform.Find("HitBox").GetComponent<HitBox>();
		hitBox.init();
		bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
		// Each enemy gets its own material, so setting _Value tints only this enemy. Once
		// render.material is assigned, sharedMaterial returns this same instance.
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
		// This is set again every frame so the bar stays one sorting order below the sprite when
		// the sprite's order changes.
		if (myHpBar != null && myHpBar.gameObject.activeSelf &&  myHpBar.canvas != null)
		{
			myHpBar.canvas.sortingOrder = render.sortingOrder - 1;
		}
		switch (ThisAction)
		{
			case Action.Idle:
				// Returning skips the whole switch, including the death check below.
				if (noAI)
					return;
				if (hp <= 0)
				{
					onDead();
					setAnim("Dead", true);
					break;
				}
				checkInAir();
				dynamicOrder(targetT);
				// An empty result means either no attack or that goSkill just started a jump; in
				// both cases the code goes on to the move logic.
				releaseSkill = goSkill(attackChance);
				if (releaseSkill != "")
				{
					setOrder(targetT, 1);
					setAnim(releaseSkill);
					break;
				}
				// After clipTime passes 2, each frame starts a move with chance moveChance; with
				// moveChance 0.3 that is about 30% per frame.
				if (clipTime > 2 && Random.value <= moveChance)
				{
					var moveX = createMoveX(targetT, roundX.x, roundX.y);
					targetPos = new Vector2(moveX, transform.position.y);
					if (Mathf.Abs(transform.position.x - moveX) < 0.5f)
						break;
					// A behind flag means the chosen x lies opposite the facing. Touching the
					// target only blocks moves toward it; for example, facing -1 with moveX to the
					// right still moves.
					var behindL = facing == -1 && transform.position.x < moveX;
					var behindR = facing == 1 && transform.position.x > moveX;
					if(moveTouchTarget(targetMask, 0.9f) && behindL || moveTouchTarget(targetMask, 0.9f) && behindR)
						setAnim("Move");
					else
						if (!moveTouchTarget(targetMask, 0.9f))
							setAnim("Move");
				}
				break;
			case Action.Move:
				if (noAI)
					return;
				checkInAir();
				dynamicOrder(targetT);
				releaseSkill = goSkill(attackChance);
				if (releaseSkill != "")
				{
					setOrder(targetT, 1);
					setAnim(releaseSkill);
					break;
				}
				if (noAI)
					break;
				// When moveTime runs out, a new x is picked if the roll passes or the target is
				// more than 3 units away; otherwise the enemy goes idle.
				if (Time.time - nowMoveTime >= moveTime)
				{
					if (Random.value <= moveChance || Mathf.Abs(transform.position.x - targetT.transform.position.x) > 3)
					{
						var moveX = createMoveX(targetT, roundX.x, roundX.y);
						targetPos = new Vector2(moveX, transform.position.y);
						lookAtTarget(targetT);
						nowMoveTime = Time.time;
					}
					else
						setAnim("Idle", true);
				}
				break;
			// Attack_1 chains straight into Attack_k0; the other attacks return to Idle.
			case Action.Attack_1: if (clipTime >= 1 && _Act) { setAnim("Attack_k0", 0.12f); } break;
			case Action.Attack_k0: if (clipTime >= 1 && _Act) { setAnim("Idle"); } break;
			case Action.Attack_heavy: if (clipTime >= 1 && _Act) { setAnim("Idle"); } break;
			case Action.Hurl: if (clipTime >= 1 && _Act) { setAnim("Idle"); } break;
			case Action.Hurt0:
				if (!_Act)
					break;
				lookAtTarget(targetT);
				checkHurt();
				break;
			case Action.Hurt1:
				break;
			case Action.Stiff:
				// The stiff timer counts down by frame time and is clamped to zero before
				// returning to Idle.
				if ((myStiffTime -= Time.deltaTime) <= 0)
				{
					myStiffTime = 0;
					setAnim("Idle");
				}
				break;
			case Action.FallFly:
				if (!inAir && clipTime > 2 && _Act)
				{
					setAnim("Idle");
				}
				if (hp <= 0)
				{
					onDead();
					break;
				}
				break;
			case Action.FallFly2:
				if (hp <= 0)
				{
					onDead();
					break;
				}
				break;
			case Action.HurtAir:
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
					setAnim("Dead", true);
					break;
				}
				// nowLieTime is stamped when FallDown or Dead starts, so the enemy stays down for
				// lieTime seconds before getting up or running deadTask.
				if (Time.time - nowLieTime >= lieTime && !isDead)
				{
					setAnim("GetUp", true);
				}
				break;
			case Action.Dead:
				if (Time.time - nowLieTime >= lieTime)
				{
					deadTask();
				}
				break;
			case Action.GetUp:
				if (clipTime >= 1 && _Act)
					setAnim("Idle",true);
				break;
			case Action.GetUpRoll:
				break;
			case Action.Landed:
				if (clipTime >= 1 && _Act)
					setAnim("Idle",true);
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
					return;
				// On a slope, a horizontal speed below 1 means the body is stalled, so speed is
				// raised fivefold; a default of 2 becomes 10.
				if (isSlope && Mathf.Abs(rb.velocity.x) < 1)
					moveSpeed = defaultMoveSpeed * 5;
				else
					moveSpeed = defaultMoveSpeed;

				if (transform.position.x > targetPos.x)
				{
					rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
				}
				else
				{
					rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
				}
				// Movement stops within 0.1 units of targetPos, or when the target is touched
				// while moving in the facing direction.
				if (Mathf.Abs(transform.position.x - targetPos.x) <= 0.1f)
				{
					setAnim("Idle");
				}
				var aheadL = facing == -1 && transform.position.x > targetPos.x;
				var aheadR = facing == 1 && transform.position.x < targetPos.x;
				if (moveTouchTarget(targetMask, 0.9f) && aheadL || moveTouchTarget(targetMask, 0.9f) && aheadR)
					setAnim("Idle");
				break;
			case Action.JumpUp:
				// This runs every physics step while airborne, alongside the landing check.
				setAnim("Attack_k0", 0.15f);
				checkLand();
				break;
			case Action.JumpFall:
				checkLand();
				break;
			case Action.FallFly:
				// Only once the body starts falling does it switch to FallFly2, whose branch runs
				// checkLand.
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
			case Action.Dash:
				break;
			default:
				break;
		}
	}
	// 播放完动作自动切态
	protected override void switchState(string stateName)
	{
		base.switchState(stateName);

		switch (stateName)
		{
			case "Idle":
				reSetVaule();
				lookAtTarget(targetT);
				ThisAction = Action.Idle;
				break;
			case "Move":
				lookAtTarget(targetT);
				crossTarget = 1;
				// The length of this move is drawn from moveRTime, and Update times it against
				// nowMoveTime.
				moveTime = Random.Range(moveRTime.x, moveRTime.y);
				nowMoveTime = Time.time;
				ThisAction = Action.Move;
				break;
			case "Attack_1":
				ThisAction = Action.Attack_1;
				break;
			case "Attack_k0":
				ThisAction = Action.Attack_k0;
				break;
			case "Attack_heavy":
				ThisAction = Action.Attack_heavy;
				break;
			case "Hurl":
				ThisAction = Action.Hurl;
				break;
			case "JumpUp":
				// The jump takes vertical speed autoJumpHigh and drops any horizontal speed.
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
				// Hurt and fall states call setOrder with -1, while attacks use 1.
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
				nowLieTime = Time.time;
				ThisAction = Action.Dead;
				break;
			// This enters FallDown without resetting nowLieTime, so the lie timer keeps its
			// earlier start.
			case "FallDown_noParam":
				ThisAction = Action.FallDown;
				break;
			case "GetUp":
				ThisAction = Action.GetUp;
				break;
		}

	}
	public override void hitBoxOnEnable(Action _thisAction)
	{
		// The skill info is reset first; actions without a case, such as Hurl, leave mySK as the
		// reset leaves it.
		reSetSkillInfo();
		switch (_thisAction)
		{
			case Action.Attack_1: mySK = mySkList.Attack_1; break;
			case Action.Attack_k0: mySK = mySkList.Attack_k0; break;
			case Action.Attack_heavy: mySK = mySkList.Attack_heavy; break;
			default: break;
		}

	}
	public override void loadSkill()
	{
		mySkList = new Skill_GlassBlue();
		// Normal and Hard share the same values. Any other mode keeps the defaults from
		// Skill_GlassBlue. Damage is stored as a negative number.
		switch (GameManager.Instance.selectGameMode)
		{
			case gameMode.Easy:
				mySkList.Attack_1.atkDamage = -6;
				mySkList.Attack_k0.atkDamage = -6;
				mySkList.Attack_heavy.atkDamage = -12;
				mySkList.Hurl.atkDamage = -3;
				break;
			case gameMode.Normal:
			case gameMode.Hard:
				mySkList.Attack_1.atkDamage = -8;
				mySkList.Attack_k0.atkDamage = -8;
				mySkList.Attack_heavy.atkDamage = -15;
				mySkList.Hurl.atkDamage = -4;
				break;
			case gameMode.Expert:
				mySkList.Attack_1.atkDamage = -10;
				mySkList.Attack_k0.atkDamage = -10;
				mySkList.Attack_heavy.atkDamage = -17;
				mySkList.Hurl.atkDamage = -5;
				break;
		}

		// Every public field of the skill class is passed to analyzeSkill.
		FieldInfo[] field = typeof(Skill_GlassBlue).GetFields();
		analyzeSkill(mySkList, field);
	}
	protected override void onDead()
	{
		// The isDead guard makes base.onDead and onDeadEnemy run only once, even though Update
		// calls onDead on many frames.
		if (isDead)
			return;
		isDead = true;
		base.onDead();
		onDeadEnemy(true);
	}

	protected override void deadTask()
	{
		base.deadTask();
	}

	void Shoot()
	{
		var nail = Instantiate(EffectManager.Instance.nail).GetComponent<Bullet>();
		nail.transform.position = shootPos.position;
		// Setting scale x to facing flips the nail sprite. The direction (facing, 0) normalizes to
		// (±1, 0), and the nail carries Hurl's damage.
		nail.transform.localScale = new Vector2(facing, nail.transform.localScale.y);
		var dir = new Vector2(facing, 0);
		nail.goDir = dir.normalized;
		nail.thisSK = mySkList.Hurl;
	}
	string goSkill(float t)
	{
        // If a building blocks the way, a jump is tried with chance jumpPrecent. Failing that, an
        // OilDrum is hit using skillName[1] or [2], since the upper bound of Random.Range for ints
        // is exclusive.
        var buildingAhead = moveTouchTarget(LayerMask.GetMask("Building"), 0.9f);
		if(buildingAhead && Random.value < jumpPrecent)
        {
			StopAllCoroutines();
			StartCoroutine("JumpMove");
			setAnim("JumpUp");
			return "";
        }
		else if(buildingAhead && buildingAhead.tag== "OilDrum" && Random.value < beatPrecent)
        {
			return skillName[Random.Range(1, 3)];
        }

		// This gate lets an attack through with chance t.
		if (Random.value > t)
			return "";
		if (inAir)
			return "";
		// No attack is started on a target that is lying down, getting up or reviving.
		if (targetTSC.MyAction == Action.FallDown || targetTSC.MyAction == Action.GetUp || targetTSC.MyAction == Action.Revive)
			return "";
		List<string> candidates = new List<string>();

		for (int i = 0; i < skillName.Length; i++)
		{
			// Each skill tests a box in front of the collider. For example, with center x 0,
			// skillDis 2, skillDisStart 0.5 and facing 1, the box centers at 1.5 and spans from
			// 0.5 to 2.5.
			var newX = col.bounds.center.x + skillDis[i] * 0.5f * facing;
			var newY = col.bounds.center.y;
			var colYSize = col.bounds.size.y;
			Vector2 boxCenter = new Vector2(newX + (skillDisStart[i] * facing), newY + skillDisYStart[i]);
			Vector2 boxSize = new Vector2(skillDis[i], colYSize * skillDisYScale[i]);
			var r = Physics2D.OverlapBoxAll(boxCenter, boxSize, 0, (int)targetMask);
			if (r.Length != 0)
			{
				// Each in-range skill joins the list with its own skillChance, and then one is
				// picked uniformly from the list.
				if (Random.value <= skillChance[i])
					candidates.Add(skillName[i]);
			}
		}
		if (candidates.Count > 0)
			return candidates[Random.Range(0, candidates.Count)];
		return "";
	}
}
