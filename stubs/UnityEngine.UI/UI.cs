// Stand-in for Unity's UnityEngine.UI: the UI as data with working events. Images and texts keep what
// was set; Button, Toggle/ToggleGroup and Slider raise their events when changed.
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
        Material m_Material, m_DefaultMaterial;
        public Material defaultMaterial => m_DefaultMaterial ?? (m_DefaultMaterial = new Material(Shader.Find("UI/Default")));
        /// <summary>Never null, as in Unity: a graphic without its own material answers with the default UI material.</summary>
        public Material material { get => m_Material ?? defaultMaterial; set => m_Material = value; }
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// Does nothing in this stub, so an Image keeps its size too; in Unity, Image overrides
        /// this to size its rect to the sprite's native size.
        /// </summary>
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>
        /// A plain field in this stub, so values outside 0 to 1 stay as set; Unity's Image clamps
        /// fillAmount to that range.
        /// </summary>
        public float fillAmount = 1;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public virtual void Select()
        {
            // Calls the select handlers on this object directly; Unity's Select goes through the
            // current EventSystem instead.
            foreach (var h in GetComponents<ISelectHandler>()) h.OnSelect(new BaseEventData { selectedObject = gameObject });
        }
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
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        [SerializeField] float m_Value;
        public float value
        {
            get => m_Value;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
