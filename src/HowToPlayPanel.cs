/*
 * Demonstrates player actions on an animated model and shows each action's localized name with the
 * current key bindings. Enabling the panel hooks the language switch event, which restyles the
 * help texts and rebuilds one button per action. The panel's "flyin" message then starts an
 * automatic tour through the actions. Update watches the current clip's progress and, while the
 * tour is on, moves to the next action once the clip has played its set number of loops. Clicking
 * a button stops the tour and plays only that action.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
public class HowToPlayPanel : PanelBase
{
	public GameObject playerModel;
	public TextMeshProUGUI tips;	
	Animator modelAnim;

	public Transform actGroup;
	public Button actBtn;

	SpriteRenderer modeRender;

	/// <summary>
	/// Animator state names, played by index. Entry i pairs with entry i of actionTipsArray and
	/// with case i in playAnim, so all three must keep the same order.
	/// </summary>
	string[] actionArray = {
		"Idle",
		"MoveL",
		"MoveR",
		"Crouch",
		"Jump",
		"JumpRoll",
		"Defence",
		"DefenceInAir",
		"Attack_0",
		"Attack_heavy",
		"CrouchAtk_0",
		"CrouchAtk_heavy",
		"AirAttack_0",
		"AirAttack_heavy",
		"Roll",
		"RollInAir",
		"RollGetUp",
		"Dash",
		"Berserk",
		"G2F",
		"S2F",
		"Combat",
		"ReviveBreak",
	};

	/// <summary>
	/// Default labels, replaced by the language pack's array in langChange; that array needs at
	/// least as many entries as actionArray.
	/// </summary>
	string[] actionTipsArray = {
		"待机" ,  "左移" ,  "右移" ,  "下蹲" ,  "跳跃"  , "二段跳"  , "防御" ,  "空中防御" , "轻攻击" ,  "重攻击" ,  "下蹲轻攻击" ,  "下蹲重攻击" , "空中轻攻击" , "空中重攻击" , "闪避" ,  "空中闪避" ,  "起身闪避" ,  "冲刺" , "爆气",  "枪拳互切" ,  "刀拳互切"   , "连击"  ,"保护技"
	};



	/// <summary>
	/// Set by playAnim and read by Update to choose how many loops the current action gets.
	/// </summary>
	string _animName;
	string _animTip;

	LangPack lang;

	int actionIndex;

	/// <summary>
	/// True only during the tour started by "flyin"; button clicks and "flyout" clear it.
	/// </summary>
	bool isAutoAnimator;



	protected override void OnEnable()
	{
		base.OnEnable();
		isAutoAnimator = false;
		tips.text = "";
		if (playerModel != null)
		{
			modelAnim = playerModel.GetComponent<Animator>();
			modeRender = playerModel.GetComponent<SpriteRenderer>();
			modeRender.flipX = false;
		}

		// Removed again in OnDisable, so a hidden panel ignores language switches; the direct call
		// applies the current language at once.
		GameManager.LANGSWITCH += langChange;
		langChange();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		GameManager.LANGSWITCH -= langChange;
	}


	protected override void Update()
	{
		base.Update();
		// The integer part of normalizedTime counts completed loops, so 2 means a looping clip has
		// played twice.
		float animPercent = modelAnim.GetCurrentAnimatorStateInfo(0).normalizedTime;
		switch (_animName)
		{
			// Walking left is shown by mirroring the sprite; every other case clears the flip so
			// it does not carry over.
			case "MoveL":
				modeRender.flipX = true;
				if (animPercent >= 2)
				{
					addPlayAnim();
					return;
				}
				break;
			case "MoveR":
				modeRender.flipX = false;
				if (animPercent >= 2)
				{
					addPlayAnim();
					return;
				}
				break;
			case "Dash":
				modeRender.flipX = false;
				// Dash gets five passes before the tour moves on: 4.9 keeps it, 5.0 advances.
				if (animPercent >= 5)
				{
					addPlayAnim();
					return;
				}
				break;
			default:	
				modeRender.flipX = false;
				if (animPercent >= 1)
				{
					// addPlayAnim returns at once unless the tour is on, so outside the tour this
					// check leaves the clicked action on screen.
					addPlayAnim();
				}
				break;
		}
	}

	//改变语言
	void langChange()
	{

		lang = GameManager.Instance.myLangPack;
		// 字体更换
		this.tips.font = lang.lang_Font;

		// Each help text is matched by its object name to a fixed slot of the howtoplay array,
		// from Title at 0 to BLADE at 6; children with other names are left unchanged.
		foreach (TextMeshProUGUI tcItem in transform.Find("winPanel/HelpImg").GetComponentsInChildren<TextMeshProUGUI>())
		{
			switch (tcItem.name)
			{
				case "Title":
					tcItem.text = lang.howtoplay[0];
					tcItem.font = lang.lang_Font;
					break;

				case "HP":
					tcItem.text = lang.howtoplay[1];
					tcItem.font = lang.lang_Font;
					break;

				case "SP":
					tcItem.text = lang.howtoplay[2];
					tcItem.font = lang.lang_Font;
					break;

				case "BT":
					tcItem.text = lang.howtoplay[3];
					tcItem.font = lang.lang_Font;
					break;

				case "ES":
					tcItem.text = lang.howtoplay[4];
					tcItem.font = lang.lang_Font;
					break;

				case "GUN":
					tcItem.text = lang.howtoplay[5];
					tcItem.font = lang.lang_Font;
					break;

				case "BLADE":
					tcItem.text = lang.howtoplay[6];
					tcItem.font = lang.lang_Font;
					break;

			}
		}

		// 背景图
		Image btn_BackImg = backBtn.GetComponent<Image>();
		// SetNativeSize resizes the back button to the new sprite, whose size can differ between
		// languages.
		btn_BackImg.sprite = lang.backS;
		btn_BackImg.SetNativeSize();


		//类型
		actionTipsArray = lang.actionTipsArray;
		// The buttons are rebuilt after the labels are swapped, so their captions use the new
		// language.
		listActBtn();





	}

	void listActBtn()
	{

		// The old buttons are collected before any new ones are made, so only the previous set is
		// destroyed.
		foreach (Button a in transform.Find("winPanel/ActGroup").GetComponentsInChildren<Button>())
		{
			Destroy(a.gameObject);
		}
		// Starts at 1, so Idle gets no button: 23 actions give 22 buttons, act_1 to act_22.
		for (int i = 1; i < actionArray.Length; i++)
		{
			Button _btn = Instantiate<Button>(actBtn);
			_btn.transform.SetParent(actGroup, false);
			_btn.name = "act_" + i;
			TextMeshProUGUI name = _btn.transform.GetComponentInChildren<TextMeshProUGUI>();

			string btnAnimName = actionArray[i];
			name.text = actionTipsArray[i];
			name.font = lang.lang_Font;
			// A per-iteration copy, so each listener keeps its own index instead of sharing the
			// loop variable.
			int _id = i;
			_btn.onClick.AddListener(() => { doActClick(btnAnimName, _id); });
		}
	}


	protected override void PanelOk(string msg)
	{
		base.PanelOk(msg);
		switch (msg)
		{
			case "flyin":
				if (modelAnim == null) break;
				isAutoAnimator = true;
				actionIndex = 0;
				playAnim(actionIndex);
				break;
			case "flyout":
				playerModel.transform.localPosition = new Vector3(-151, -143, -1);
				isAutoAnimator = false;
				break;

		}
	}



	void doActClick(string _animName, int id)
	{
		isAutoAnimator = false;
		playAnim(id);
	}

	void playAnim(int index)
	{

		LangPack lang = GameManager.Instance.myLangPack;

		_animName = actionArray[index];

		KType key = GameManager.Instance.myKeymap;

		string name = actionTipsArray[index];
		// Each case builds TextMeshPro rich text: the label, then the bound key in white, with
		// language-pack phrases for conditions such as being in the air or crouching. Idle at
		// index 0 gets an empty tip.
		switch (index)
		{
			case 0:
				_animTip = "";
				break;

			case 1:
				// parseKeyArrow is applied only to the four movement keys; the other cases print
				// the key's ToString directly.
				_animTip = name + ": <b><color=white>" + GameManager.Instance.parseKeyArrow(key.Left.ToString()) + "</color></b>";
				break;

			case 2:
				_animTip = name + ": <b><color=white>" + GameManager.Instance.parseKeyArrow(key.Right.ToString()) + "</color></b>";
				break;

			case 3:
				_animTip = name + ": <b><color=white>" + GameManager.Instance.parseKeyArrow(key.Crouch.ToString()) + "</color></b>";
				break;

			case 4:
				_animTip = name + ": <b><color=white>" + GameManager.Instance.parseKeyArrow(key.Jump.ToString()) + "</color></b>";
				break;

			case 5:
				_animTip = name + ": \n<color=white>" + lang.airJumpTip + " <b>" + key.Jump + "</b></color>";
				break;

			case 6:
				_animTip = name + ": <color=white>" + lang.holdTip +" <b>" + key.Defence + "</b> </color>";
				break;

			case 7:
				_animTip = name + ": \n<color=white>" + lang.inairTip + " <b>" + key.Defence + "</b></color>";
				break;

			case 8:
				_animTip = name + ": <b><color=white>" + key.LightAtk + "</color></b>";
				break;

			case 9:
				_animTip = name + ": <b><color=white>" + key.HeavyAtk + "</color></b>";
				break;

			case 10:
				_animTip = name + ": \n<color=white>" + lang.crouchTip + " <b>" + key.LightAtk + "</b></color>";
				break;

			case 11:
				_animTip = name + ": \n<color=white>" + lang.crouchTip + " <b>" + key.HeavyAtk + "</b></color>";
				break;

			case 12:
				_animTip = name + ": \n<color=white>" + lang.inairTip + " <b>" + key.LightAtk + "</b></color>";
				break;

			case 13:
				_animTip = name + ": \n<color=white>" + lang.inairTip + " <b>" + key.HeavyAtk + "</b></color>";
				break;

			case 14:
				_animTip = name + ": <b><color=white>" + key.Defence + " + " + key.Dash + "</color></b>";
				break;

			case 15:
				_animTip = name + ": <b><color=white>" + lang.inairTip + " " + key.Defence + " + " + key.Dash + "</color></b>";
				break;

			case 16:
				_animTip = name + ": \n<color=white>" + lang.falldownTip + " <b>" + key.Left + " / " + key.Right + "</b></color>";
				break;

			case 17:
				_animTip = name + ": <b><color=white>" + key.Dash + "</color></b>";
				break;

			case 18:
				_animTip = name + ": " + lang.useskillTip + "\n<color=white> <b>" + key.Berserk + "</b>"+ lang.useEnergyTip+"</color>";
				break;

			case 19:
				_animTip = name + ": <b><color=white>" + key.GunSwitch + "</color></b>";
				break;

			case 20:
				_animTip = name + ": <color=white><b>" + key.SwordSwitch + "</b>"+lang.activeBladeTip+"</color>";
				break;

			case 21:
				_animTip = name + ": <color=white><b>" + key.LightAtk + "." + key.LightAtk + "." + key.HeavyAtk + "." + key.LightAtk + "." + key.HeavyAtk + "." + key.LightAtk + "." + key.HeavyAtk + "</b></color>";
				break;

			case 22:
				_animTip = name + ": <color=white><b>" + key.Defence + "+" + key.LightAtk + "</b>\n"+lang.specialTip+"</color>";
				break;

		}
		tips.text = _animTip;
		// Normalized time 0 restarts the state from its first frame, which also resets the
		// progress that Update reads.
		modelAnim.Play(actionArray[index], 0, 0);
	}

	void addPlayAnim()
	{
		if (!isAutoAnimator) return;
		actionIndex++;
		// Wraps the tour: after ReviveBreak at 22 the index becomes 23, equal to the length, and
		// returns to Idle at 0.
		if (actionIndex >= actionArray.Length) actionIndex = 0;
		playAnim(actionIndex);
	}
}
