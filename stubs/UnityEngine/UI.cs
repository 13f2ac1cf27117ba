// Stand-in for Unity UI (UnityEngine.UI, with UnityEngine.CanvasGroup/Canvas): widgets hold their values and raise their events; nothing is drawn.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public Camera worldCamera;
    }

    public class Font : Object { }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool supportRichText = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public FillMethod fillMethod = FillMethod.Radial360;
        public int fillOrigin;
        public bool fillClockwise = true;
        public bool preserveAspect;
        [SerializeField] private float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        public virtual bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public bool IsInteractable() => m_Interactable;
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    // OnPointerClick (through ExecuteEvents or a direct call) invokes onClick when the button is active and interactable.
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        void Press() { if (isActiveAndEnabled && interactable) m_OnClick.Invoke(); }
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;
        public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
        public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;
        public virtual void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
    }

    // value is clamped to minValue..maxValue (rounded when wholeNumbers); a change invokes onValueChanged.
    public class Slider : Selectable
    {
        [System.Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public RectTransform handleRect;
        public RectTransform fillRect;
        [SerializeField] private float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] private bool m_WholeNumbers;
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }
        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }
        public void SetValueWithoutNotify(float input) => Set(input, false);
        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    // Setting text invokes onValueChanged; DeactivateInputField invokes onEndEdit; SubmitText also invokes onSubmit.
    public class InputField : Selectable
    {
        [System.Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [System.Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();
        public int characterLimit;
        public Graphic placeholder;
        public Text textComponent;
        [SerializeField] private string m_Text = "";
        public string text
        {
            get => m_Text;
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v; onValueChanged.Invoke(v);
            }
        }
        public void SetTextWithoutNotify(string value) => m_Text = value ?? "";
        public bool isFocused { get; private set; }
        public void ActivateInputField() => isFocused = true;
        public void DeactivateInputField() { if (!isFocused) return; isFocused = false; onEndEdit.Invoke(m_Text); }
        public void SubmitText() { onSubmit.Invoke(m_Text); DeactivateInputField(); }
    }
}
