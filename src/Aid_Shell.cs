/*
 * Runs a second summoned ally that slides to the host's x, throws swords on a 0.1 s timer during
 * its one attack, holds a pose, then flies off the top of the screen and is destroyed. Start and
 * the state flow mirror the sword ally, but Move eases the rigidbody position straight to targetX
 * instead of setting velocity. The throwing is an InvokeRepeating started when Attack_0 is entered
 * in switchState and cancelled when SetPose is entered.
 */
using System.Collections.Generic;
using UnityEngine;

public class Aid_Shell : CharacterBase
{
	[HideInInspector]
	public Transform hostTransform;//参考目标

	private Skill_Shell mySkList = new Skill_Shell();
	private float targetX;
	private string myshadowColor = "#ff0000";


	void OnEnable()
	{
		GameManager.AidBox.Add(this.gameObject);
	}

	void OnDisable()
	{
		GameManager.AidBox.Remove(this.gameObject);
	}


	protected override void Start()
	{
		base.Start();
		ThisCamp = Camp.Npc;

		moveSpeed = defaultMoveSpeed = 12f;

		ThisAction = Action.Idle;

		moveFieldX = 1; 
		targetMask = enemiesMask;
		hitBox = transform.Find("HitBox").GetComponent<HitBox>(); hitBox.init();
		bodyBox = transform.Find("Body").GetComponent<BodyChecker>();
		Physics2D.queriesStartInColliders = false;
		myMat = new Material(Shader.Find("BRAROTO/SetHSV"));
		render.material = myMat;
		// 忽略主角拿着武器的特殊情况
		if (hostTransform == null || noAI) hostTransform = transform;
		else { transform.localScale = new Vector3(hostTransform.localScale.x, transform.localScale.y, transform.localScale.z); }
		//检查出生在画面外
		facing = transform.localScale.x;
		Vector4 camLRUB = GameManager.Instance.getCamLRUB();
		if (facing < 0 && transform.position.x > camLRUB.y)
		{
			transform.position = new Vector3(camLRUB.y, transform.position.y);
		}
		if (facing > 0 && transform.position.x < camLRUB.x)
		{
			transform.position = new Vector3(camLRUB.x, transform.position.y);
		}

		targetX = hostTransform.position.x;
		inAir = true;

		setAnim("Move", true);
		startShadowMode(1f, 0.05f, myshadowColor);

		afterStart();
	}


	protected override void Update()
	{
		base.Update();

		switch (ThisAction)
		{
			case Action.Move:
				// With noAI it never leaves Move here, while FixedUpdate keeps easing it toward
				// its own spawn x.
				if (noAI) return;
				//先靠近怪物
				if (!inAir && Mathf.Abs(transform.position.x - targetX) <= 0.3f || moveTouchTarget(LayerMask.GetMask("Building")))
				{
					setAnim("Attack_0", true);
				}
				break;

			case Action.Attack_0:
				if (clipTime >= 1)
				{
					setAnim("SetPose", true);
				}
				break;

			case Action.JumpUp:
				if (transform.position.y >= GameManager.Instance.getCamLRUB().z)
				{
					GameManager.AidBox.Remove(this.gameObject);
					Destroy(this.gameObject);
				}
				break;

			case Action.SetPose:
				if (clipTime >= 1)
				{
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
				// Closes 15% of the remaining gap each physics step: 10 units away becomes 8.5,
				// then 7.225, never overshooting.
				float posX = Mathf.Lerp(transform.position.x, targetX, 0.15f);
				rb.position = new Vector2(posX, transform.position.y);
				break;

			case Action.JumpUp:
				// With gravity and collider off, it flies forward and up at 30 units on each axis
				// until past the camera top.
				rb.velocity = new Vector2(facing * 30, 30);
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
				FrameSound("Aid_Shell_0");
				ThisAction = Action.Move;
				break;

			case "Attack_0":
				FrameSound("Aid_Shell_1");
				startShadowMode(2.5f, 0.05f, myshadowColor);
				// ThrowSword fires at once and then every 0.1 s until SetPose cancels it, so the
				// number thrown depends on Attack_0's clip length.
				InvokeRepeating("ThrowSword", 0f, 0.1f);
				ThisAction = Action.Attack_0;
				break;

			case "JumpUp":
				FrameSoundAtPoint("act_riseDragon");
				startShadowMode(2, 0.01f, myshadowColor);
				col.enabled = false;
				rb.gravityScale = 0;
				ThisAction = Action.JumpUp;
				break;

			case "SetPose":
				// CancelInvoke with no name stops every pending Invoke on this component, not only
				// ThrowSword.
				CancelInvoke();
				ThisAction = Action.SetPose;
				break;
		}
	}

	//设置伤害值（在攻击起始帧进行，针对含有不同伤害的动作）
	public override void hitBoxOnEnable(Action _thisAction)
	{
		reSetSkillInfo();
		if (_thisAction == Action.Attack_0) mySK = mySkList.Attack_0;
	}

	private void ThrowSword()
	{
		FrameSound("s_throwKnife");
		// Each sword carries Attack_0's skill info and the host's PlayerControl.
		PoolManager.Instance.ShowHandsword("HandSword", this.gameObject, mySkList.Attack_0, hostTransform.GetComponent<PlayerControl>());
	}
}
