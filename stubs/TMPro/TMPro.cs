// Stand-in for TextMeshPro (TMPro): texts keep what was set, the input field raises its events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Center = 514 }

    public class TMP_FontAsset : UnityEngine.Object { }
    public class TMP_ColorGradient : ScriptableObject { }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public TMP_FontAsset font;
        public float fontSize = 36;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public TMP_ColorGradient colorGradientPreset;
        /// <summary>An estimate of the text's extent: half the font size per character, one line high per line.</summary>
        public Bounds textBounds
        {
            get
            {
                var lines = m_text.Split('\n');
                int longest = 0;
                foreach (var l in lines) longest = Math.Max(longest, l.Length);
                return new Bounds(Vector3.zero, new Vector3(longest * fontSize * 0.5f, lines.Length * fontSize, 0));
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set { var v = value ?? ""; if (v == m_Text) return; m_Text = v; onValueChanged.Invoke(v); } }
    }
}
