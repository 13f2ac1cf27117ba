// Stand-in for Unity UI (UnityEngine.UI, with UnityEngine.CanvasGroup/Canvas): widgets hold their values and raise their events; nothing is drawn.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] private float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        public virtual bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Graphic targetGraphic;
    }

    // OnPointerClick invokes onClick when the button is active and interactable.
    public class Button : Selectable, IPointerClickHandler
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        void Press() { if (isActiveAndEnabled && interactable) m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
    }

    // value is clamped to minValue..maxValue.
    public class Slider : Selectable
    {
        public RectTransform handleRect;
        [SerializeField] private float m_MinValue, m_MaxValue = 1f, m_Value;
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public virtual float value { get => m_Value; set => Set(value); }
        /// <summary>
        /// Setting a value raises no event in this stub; Unity's Slider invokes onValueChanged when
        /// the value changes.
        /// </summary>
        void Set(float input) { m_Value = Mathf.Clamp(input, m_MinValue, m_MaxValue); }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
        /// <summary>
        /// Never set here, so it stays false; Unity sets it while the field has focus.
        /// </summary>
        public bool isFocused { get; private set; }
    }
}
