// Stand-in for TextMeshPro (TMPro): text components and colour gradients hold their values; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_ColorGradient : ScriptableObject
    {
        public Color topLeft = Color.white, topRight = Color.white, bottomLeft = Color.white, bottomRight = Color.white;
        public TMP_ColorGradient() { }
        public TMP_ColorGradient(Color color) { topLeft = topRight = bottomLeft = bottomRight = color; }
        public TMP_ColorGradient(Color color0, Color color1, Color color2, Color color3) { topLeft = color0; topRight = color1; bottomLeft = color2; bottomRight = color3; }
    }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize = 36f;
        public TMP_ColorGradient colorGradientPreset;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
