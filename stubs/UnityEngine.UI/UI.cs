// Stand-in for Unity's UnityEngine.UI: the UI as data with working events. Images and texts keep what
// was set; Button, Toggle/ToggleGroup, Slider and InputField raise their events when changed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        Material m_Material;
        /// <summary>Never null, as in Unity: a graphic without its own material answers with the default UI material.</summary>
        public Material material { get => m_Material ?? (m_Material = new Material(Shader.Find("UI/Default"))); set => m_Material = value; }
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual void SetNativeSize() { }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public Sprite sprite;
        public float fillAmount = 1;
        public Type type;
        public bool preserveAspect;
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
            foreach (var h in GetComponents<ISelectHandler>()) h.OnSelect(new BaseEventData { selectedObject = gameObject });
        }
        public bool IsInteractable() => interactable;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        /// <summary>A click by the player: only an active, interactable button answers.</summary>
        public void Press() { if (isActiveAndEnabled && interactable) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group?.toggles.Remove(this); m_Group = value; if (value != null && !value.toggles.Contains(this)) value.toggles.Add(this); }
        }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.toggles.Count(t => t.m_IsOn) <= 1 && isActiveAndEnabled) return;
            m_IsOn = value;
            if (value && m_Group != null) foreach (var other in m_Group.toggles.ToList()) if (other != this && other.m_IsOn) { other.m_IsOn = false; if (notify) other.onValueChanged.Invoke(false); }
            if (notify) onValueChanged.Invoke(value);
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] internal readonly List<Toggle> toggles = new List<Toggle>();
        public void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        public void UnregisterToggle(Toggle t) => toggles.Remove(t);
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);
        public void SetAllTogglesOff() { foreach (var t in toggles.ToList()) t.SetIsOnWithoutNotify(false); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        public bool wholeNumbers;
        [SerializeField] float m_Value;
        public float value
        {
            get => m_Value;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
        public void SetValueWithoutNotify(float v) => m_Value = Mathf.Clamp(v, minValue, maxValue);
        public float normalizedValue { get => maxValue == minValue ? 0 : (m_Value - minValue) / (maxValue - minValue); set => this.value = minValue + value * (maxValue - minValue); }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public int characterLimit;
        public Text textComponent;
        public Graphic placeholder;
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set { var v = value ?? ""; if (v == m_Text) return; m_Text = v; onValueChanged.Invoke(v); } }
        public void ActivateInputField() { }
    }
}
