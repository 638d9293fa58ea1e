// Stand-in for TextMesh Pro (TMPro): text components keep their text, font, material, style, colours and alignment; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1 }

    [Flags]
    public enum _HorizontalAlignmentOptions { Center = 0x2 }

    [Flags]
    public enum _VerticalAlignmentOptions { Middle = 0x200 }

    /// <summary>A horizontal option combined with a vertical one.</summary>
    public enum TextAlignmentOptions { TopLeft = 0x101 }

    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = string.Empty;

        public string text { get => m_text; set => m_text = value ?? string.Empty; }
        public void SetText(string sourceText) => text = sourceText;

        public TMP_FontAsset font;
        public Material fontMaterial;
        public FontStyles fontStyle;
        public Color32 faceColor = new Color32(255, 255, 255, 255);
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable { }
}
