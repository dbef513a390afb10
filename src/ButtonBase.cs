/*
 * Gives UI images button behaviour by reacting to EventSystem pointer and selection events with
 * HSV shader changes on a per-button material. Hover, press, select and release call setStyle or
 * reSetShader, which write shader floats and shift an optional Contant child; a click plays a
 * sound and fires onClick. Hovered buttons are kept in GameManager.Instance.isTouchBtn so the
 * cursor only returns to an arrow when none is hovered, and OnDisable clears that list if this
 * button was in it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 定义自身按钮图片的脚本，名称不能修改
/// </summary>
[RequireComponent(typeof(Image))]
public class ButtonBase : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, ISelectHandler, IDeselectHandler
{
	protected Image img;
	public Image keepBtn;
	/// <summary>
	/// A new material is made per button in Awake, so shader changes here don't reach other
	/// buttons.
	/// </summary>
	protected Material ma;
	protected Transform contant;
	protected Vector2 contantPos;
	protected TextMeshProUGUI contantTxt;
	protected Color imgCol;
	/// <summary>
	/// Resting shader values that reSetShader writes back; hue and offsets stay 0, saturation and
	/// value 1.
	/// </summary>
	protected float shader_Hue;
	protected float shader_PosX;
	protected float shader_PosY;
	protected float shader_PosZ;

	/// <summary>
	/// True while the Berserk key is held, set and cleared in OnGUI.
	/// </summary>
	public bool keyPress;//长按检测
	protected float shader_Saturation = 1;
	protected float shader_Value = 1;

	[Header("点击后是否播放默认音效")]
	public bool isPlaySE = true;
	private AudioClip defaultSE;


	protected virtual void Awake()
	{
		img = GetComponent<Image>();
		imgCol = img.color;
		//
		ma = new Material(Shader.Find("BRAROTO/SetHSV"));
		img.material = ma;
		// Optional child nudged on press; its start position is stored so the nudge can be undone.
		contant = transform.Find("Contant");
		if (contant != null)
		{
			contantPos = contant.transform.localPosition;
			Transform tmpObj = contant.Find("Text");
			if (tmpObj != null)
			{
				contantTxt = tmpObj.GetComponent<TextMeshProUGUI>();
			}
		}
		//
		Transform keepObj = transform.Find("KeepBtn");
		if (keepObj != null)
		{
			keepBtn = keepObj.GetComponent<Image>();
		}
	}

	void Start()
	{
		//仅针对皮肤选择界面的“跳过选择”文字切换
		if (name == "Skip")
		{
			Transform tmpObj = transform.Find("Contant/Text (TMP)");
			if (tmpObj != null)
			{
				TextMeshProUGUI tmp = tmpObj.GetComponent<TextMeshProUGUI>();
				tmp.text = GameManager.Instance.myLangPack.lang_skip;
				tmp.font = GameManager.Instance.myLangPack.lang_Font;
			}
		}

		// defaultSE is private and unserialized, so here it is replaced by the shared click clip.
		defaultSE = defaultSE == null ? AudioManager.Instance.s_MouseClick_01 : defaultSE;
	}

	protected virtual void OnGUI()
	{
		if (Input.GetKeyDown(GameManager.Instance.myKeymap.Berserk))
		{
			keyPress = true;
		}
		if (Input.GetKeyUp(GameManager.Instance.myKeymap.Berserk))
		{
			keyPress = false;
		}
	}

	[System.Serializable]
	public class BtnEvent : UnityEvent { }
	/// <summary>
	/// Keeps inspector listeners saved under the old onClick field name.
	/// </summary>
	[FormerlySerializedAs("onClick")]
	[SerializeField]
	private BtnEvent m_OnClick = new BtnEvent();
	public BtnEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		setStyle();
		Cursor.SetCursor(GameManager.Instance.HandCursor, Vector2.zero, CursorMode.ForceSoftware);
		//鼠标进入，记录存储
		GameManager.Instance.isTouchBtn.Add(this.gameObject);
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		reSetShader();
		//鼠标离开，移除存储
		GameManager.Instance.isTouchBtn.Remove(this.gameObject);
		// The arrow cursor only returns when no other button is still listed as hovered.
		if (isNonTouched())
		{
			Cursor.SetCursor(GameManager.Instance.ArrorsCursor, Vector2.zero, CursorMode.ForceSoftware);
		}
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		Cursor.SetCursor(GameManager.Instance.HandCursor2, Vector2.zero, CursorMode.ForceSoftware);
		// Press style only for pointer id -1, the left mouse button; other buttons just change the
		// cursor.
		if (eventData.pointerId != -1) return;
		setStyle("clickDown");
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		reSetShader();
		setStyle("");
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		// The sound plays for any mouse button, but onClick only fires for the left one.
		if (isPlaySE) AudioManager.Instance.PlaySE2(defaultSE);
		if (eventData.pointerId != -1) return;
		//打击感
		reSetShader();
		//继续触发事件
		m_OnClick.Invoke();
	}

	void OnDisable()
	{
		checkBtnState();
	}

	public virtual void OnSelect(BaseEventData eventData)
	{
		setStyle("selected");
	}

	public virtual void OnDeselect(BaseEventData eventData)
	{
		reSetShader();
	}

	/// <summary>
	/// 恢复Shader默认处理方式
	/// </summary>
	protected virtual void reSetShader()
	{
		// Restores the stored resting values and colour, undoing any style set by setStyle.
		if (!img) return;
		img.material.SetFloat("_Hue", shader_Hue);
		img.material.SetFloat("_Value", shader_Value);
		img.material.SetFloat("_Saturation", shader_Saturation);
		img.material.SetFloat("_PosX", shader_PosX);
		img.material.SetFloat("_PosY", shader_PosY);
		img.material.SetFloat("_PosZ", shader_PosZ);
		//
		img.color = imgCol;
		if (contant != null)
			contant.transform.localPosition = new Vector2(contantPos.x, contantPos.y);
	}

	/// <summary>
	/// 定义几种样式模式：""、"clickDown"、"selected"、"enable"、"disable"
	/// </summary>
	public virtual void setStyle(string type = "")
	{
		if (!img) return;
		switch (type)
		{
			case "clickDown":
				img.material.SetFloat("_Saturation", 2f);
				img.material.SetFloat("_PosX", 0.005f);
				img.material.SetFloat("_PosY", -0.005f);
				if (contant != null)
					contant.transform.localPosition = new Vector2(contantPos.x + 2f, contantPos.y - 2f);
				break;

			case "selected":
				img.material.SetFloat("_Hue", 0f);
				img.material.SetFloat("_Saturation", 3f);
				img.material.SetFloat("_Value", 1.5f);
				break;

			case "":
				img.material.SetFloat("_Hue", 0f);
				img.material.SetFloat("_Saturation", 1.5f);
				img.material.SetFloat("_Value", 1.3f);
				if (contant != null)
					contant.transform.localPosition = new Vector2(contantPos.x, contantPos.y);
				break;

			case "enable":
				reSetShader();
				enabled = true;
				if (contantTxt != null)
					contantTxt.colorGradientPreset = Resources.Load<TMP_ColorGradient>("TextColor_01");
				break;

			case "disable":
				img.material.SetFloat("_Saturation", 0f);
				enabled = false;
				if (contantTxt != null)
					contantTxt.colorGradientPreset = Resources.Load<TMP_ColorGradient>("TextColor_02");
				break;
		}
	}

	/// <summary>
	/// 离开UI按钮不会回复图片，从而造成bug！所以需要手动检测一下，自动回复
	/// </summary>
	private void checkBtnState()
	{
		for (int i = 0; i < GameManager.Instance.isTouchBtn.Count; i++)
		{
			if (GameManager.Instance.isTouchBtn[i] == this.gameObject)
			{
				Cursor.SetCursor(GameManager.Instance.ArrorsCursor, Vector2.zero, CursorMode.ForceSoftware);
				// Replaces the whole list, dropping every other hovered button too; the loop then
				// ends since the new list is empty.
				GameManager.Instance.isTouchBtn = new List<GameObject>();
			}
		}
	}

	private bool isNonTouched()
	{
		// True when no button is listed as hovered.
		if (GameManager.Instance.isTouchBtn.Count <= 0) return true;
		return false;
	}
}
