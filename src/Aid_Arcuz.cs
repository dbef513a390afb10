/*
 * Runs a summoned ally on the NPC side that dashes toward where its host stood, fights through a
 * fixed attack list, then leaps off the top of the screen and destroys itself. Start matches the
 * host's facing, pulls the ally back to the screen edge if it spawned outside, and begins the Move
 * animation. Update picks the next state from clipTime and position, FixedUpdate drives the
 * rigidbody, and switchState turns animation names into actions with sounds and afterimages.
 * hitBoxOnEnable loads damage from Skill_Arcuz, and hits are forwarded to the host player;
 * GameManager.AidBox lists the ally while it is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Aid_Arcuz : CharacterBase
{
	[HideInInspector]
	public Transform hostTransform;

	private Skill_Arcuz mySkList = new Skill_Arcuz();
	/// <summary>
	/// Attack script read after each finished clip: 1 plays Attack_0, 2 Attack_1, 3 Attack_heavy
	/// and any other value JumpUp; index 0 is the Attack_0 entered from Move, so the run is six
	/// light cuts, one heavy, then a jump.
	/// </summary>
	private List<int> actList = new List<int>() { 1, 2, 1, 2, 1, 2, 3, 0 };
	private int actIndex;
	private float targetX;
	/// <summary>
	/// Stays false for the first JumpUp, which only waits to land; Landed sets it so the second
	/// JumpUp drops collision and flies off.
	/// </summary>
	private bool canLeave;
	private string myShadowColor = "#ffe400";

	//每次激活时——
	void OnEnable()
	{
		//添加
		GameManager.AidBox.Add(this.gameObject);
	}
	void OnDisable()
	{
		//去除
		GameManager.AidBox.Remove(this.gameObject);
	}


	protected override void Start()
	{
		base.Start();
		ThisCamp = Camp.Npc;

		moveSpeed = defaultMoveSpeed = 5f;

		ThisAction = Action.Idle;

		moveFieldX = 1; //定位角色
		targetMask = enemiesMask;//检测layer
		hitBox = transform.Find("HitBox").GetComponent<HitBox>(); hitBox.init();
		bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
		// This is a global Physics2D setting, so it changes every 2D query in the scene, not only
		// this character's.
		Physics2D.queriesStartInColliders = false;
		myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
		render.material = myMat;

		// Takes the host's x scale so the ally faces the same way as the host.
		transform.localScale = new Vector3(hostTransform.localScale.x, transform.localScale.y, transform.localScale.z);

		//检查出生在画面外
		facing = transform.localScale.x;
		// Spawn clamp: facing left and right of camLRUB.y, it is moved to camLRUB.y; facing right
		// and left of camLRUB.x, to camLRUB.x, so it starts at the edge behind it.
		Vector4 camLRUB = GameManager.Instance.getCamLRUB();
		if (facing < 0 && transform.position.x > camLRUB.y)
		{
			transform.position = new Vector3(camLRUB.y, transform.position.y);
		}
		if (facing > 0 && transform.position.x < camLRUB.x)
		{
			transform.position = new Vector3(camLRUB.x, transform.position.y);
		}

		// The run target is fixed at the host's x at spawn; later host movement is not followed.
		targetX = hostTransform.position.x;
		inAir = true;

		setAnim("Move", true);
		airSlow();
		startShadowMode(0.8f, 0.05f, myShadowColor);

		afterStart();
	}


	protected override void Update()
	{
		base.Update();

		switch (ThisAction)
		{
			case Action.Move:
				// Grounded run speed is 2.5 times the default, 5 becoming 12.5.
				if (!inAir) moveSpeed = defaultMoveSpeed * 2.5f;

				//先靠近怪物
				if (moveTouchTarget(targetMask) && !inAir || facing > 0 && transform.position.x > targetX && !inAir || facing < 0 && transform.position.x < targetX && !inAir || moveTouchTarget(LayerMask.GetMask("Building")) || clipTime >= 1.5f)
				{
					setAnim("Attack_0", true);
				}
				break;

			case Action.Attack_0:
			case Action.Attack_1:
			case Action.Attack_heavy:
				// Each time the current attack clip finishes, step to the next actList entry;
				// running past the end falls back to Idle.
				if (clipTime >= 1)
				{
					actIndex++;
					if (actIndex >= actList.Count)
					{
						setAnim("Idle", true);
						break;
					}
					if (actList[actIndex] == 1)
					{
						setAnim("Attack_0", true);
					}
					else if (actList[actIndex] == 2)
					{
						setAnim("Attack_1", true);
					}
					else if (actList[actIndex] == 3)
					{
						setAnim("Attack_heavy", true);
					}
					else
					{
						setAnim("JumpUp");
					}
				}
				break;

			case Action.JumpUp:
				// Reaching the height compared against camLRUB.z unregisters and destroys the
				// ally.
				if (transform.position.y >= GameManager.Instance.getCamLRUB().z)
				{
					GameManager.AidBox.Remove(this.gameObject);
					Destroy(this.gameObject);
				}
				break;

			case Action.Landed:
				if (stName("Landed") && clipTime >= 1)
				{
					canLeave = true;
					setAnim("JumpUp", true);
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
				// In the air, gravity keeps its vertical speed; on the ground y is zeroed so the
				// run stays flat.
				if (inAir) rb.velocity = new Vector2(moveSpeed * facing, rb.velocity.y);
				else rb.velocity = new Vector2(moveSpeed * facing, 0);
				break;

			case Action.JumpUp:
				// The first JumpUp hands over to checkLand; the leaving one sets a fixed velocity
				// of 5 sideways and 30 up.
				if (!canLeave)
				{
					checkLand();
				}
				else
				{
					rb.velocity = new Vector2(facing * 5, 30);
				}
				break;
		}
	}


	protected override void switchState(string stateName)
	{
		base.switchState(stateName);
		switch (stateName)
		{
			case "Idle":
				ThisAction = Action.Idle;
				break;

			case "Move":
				FrameSound("Aid_Alean_0");
				ThisAction = Action.Move;
				break;

			case "Attack_0":
				Shout();
				startShadowMode(0.5f, 0.1f, myShadowColor);
				ThisAction = Action.Attack_0;
				break;

			case "Attack_1":
				Shout();
				startShadowMode(0.5f, 0.1f, myShadowColor);
				ThisAction = Action.Attack_1;
				break;

			case "Attack_heavy":
				FrameSound("Aid_Alean_2");
				startShadowMode(1f, 0.05f, myShadowColor);
				startFlashBody(1, Color.white, 0.2f);
				ThisAction = Action.Attack_heavy;
				break;

			case "JumpUp":
				// Collider and gravity are only dropped on the leaving jump, so the first JumpUp
				// still has a collider to land with.
				if (canLeave)
				{
					FrameSoundAtPoint("act_riseDragon");
					startShadowMode(2, 0.01f, myShadowColor);
					col.enabled = false;
					rb.gravityScale = 0;
				}
				ThisAction = Action.JumpUp;
				break;

			case "Landed":
				ThisAction = Action.Landed;
				break;
		}
	}

	//设置伤害值（在攻击起始帧进行，针对含有不同伤害的动作）
	public override void hitBoxOnEnable(Action _thisAction)
	{
		// Clears the previous skill info before picking the preset for the attack whose hitbox
		// opened; other actions keep the cleared info.
		reSetSkillInfo();
		switch (_thisAction)
		{
			case Action.Attack_0:
				mySK = mySkList.Attack_0;
				break;
			case Action.Attack_1:
				mySK = mySkList.Attack_1;
				break;
			case Action.Attack_heavy:
				mySK = mySkList.Attack_heavy;
				break;
		}
	}

	private void addSwordLight(string effName)
	{
		// Offsets are in local position with x scaled by facing so the slash sits in front; the
		// effect is mirrored with facing and parented here so it moves with the ally.
		Vector2 effPos = Vector2.zero;
		string eff = "";
		switch (effName)
		{
			case "SL01_2":
				effPos = new Vector2(transform.localPosition.x + 0.1f * facing, transform.localPosition.y + 1.05f);
				eff = "SwordLight_01";
				break;
			case "SL03":
				effPos = new Vector2(transform.localPosition.x + 0.5f * facing, transform.localPosition.y + 1.1f);
				eff = "SwordLight_03";
				break;
			case "SL04":
				effPos = new Vector2(transform.localPosition.x + 0.1f * facing, transform.localPosition.y + 0.9f);
				eff = "SwordLight_04";
				break;
		}
		GameObject curEff = EffectManager.Instance.AddEff(eff, effPos);
		curEff.transform.localScale = new Vector3(facing, 1, 1);
		curEff.transform.SetParent(transform);
	}

	private void Shout()
	{
		// The integer overload yields 0, 1 or 2: 0 and 1 play a voice line and 2 stays silent, so
		// about one attack in three has no shout.
		float index = Random.Range(0, 3);
		if (index.Equals(0))
		{
			FrameSound("Aid_Alean_0");
		}
		else if (index.Equals(1))
		{
			FrameSound("Aid_Alean_1");
		}
	}

	public override void isHitTarget(Collider2D[] hitTargets, AttackInfo atkInfo)
	{
		// Hits are passed on only when there is at least one target and the host still exists and
		// is tagged Player; otherwise they stop here.
		if (hitTargets.Length <= 0 || hostTransform == null || hostTransform.tag != "Player") return;
		hostTransform.GetComponent<PlayerControl>().isHitTarget(hitTargets, atkInfo);
	}
}
