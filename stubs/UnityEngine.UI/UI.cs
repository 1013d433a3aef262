// Stand-in for the Unity engine (UnityEngine.UI): the UI components the scripts use. They keep
// their state and raise their events as Unity's do; drawing is not done.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour, Stand
    {
        [SerializeField]
        protected Color m_Color = Color.white;
        public bool raycastTarget = true;
        public Material material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform => transform as RectTransform;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            m_Color.a = alpha;
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4
        }

        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public FillMethod fillMethod;
        public bool preserveAspect;
        [SerializeField]
        private float m_FillAmount = 1f;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public void SetNativeSize()
        {
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public float lineSpacing = 1f;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public class Selectable : UIBehaviour, Stand
    {
        [SerializeField]
        private bool m_Interactable = true;
        public Graphic targetGraphic;

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool IsInteractable()
        {
            return m_Interactable && isActiveAndEnabled;
        }

        public virtual void Select()
        {
            EventSystem.current?.SetSelectedGameObject(gameObject);
        }
    }

    /// <summary>A click (from the host's part or a test) invokes onClick when the button can be pressed.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();

        public IEnumerable<Toggle> ActiveToggles()
        {
            return toggles.Where(t => t.isOn);
        }

        public void SetAllTogglesOff()
        {
            foreach (Toggle t in toggles.ToList())
            {
                t.isOn = false;
            }
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in toggles.ToList())
            {
                if (t != toggle)
                {
                    t.isOn = false;
                }
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        [SerializeField]
        private bool m_IsOn;
        [SerializeField]
        private ToggleGroup m_Group;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group?.toggles.Remove(this);
                m_Group = value;
                m_Group?.toggles.Add(this);
            }
        }

        private void Awake()
        {
            if (m_Group != null && !m_Group.toggles.Contains(this))
            {
                m_Group.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        private void Set(bool value, bool notify)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (value && m_Group != null)
            {
                m_Group.NotifyToggleOn(this);
            }
            if (graphic != null)
            {
                graphic.enabled = value;
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    /// <summary>Setting text raises onValueChanged; the host's part ends an edit with EndEdit, which raises onEndEdit (and onSubmit for Enter).</summary>
    public class InputField : Selectable, IDeselectHandler
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();
        public ContentType contentType;
        public int characterLimit;
        public Text textComponent;
        public Graphic placeholder;
        public bool readOnly;

        public bool isFocused { get; private set; }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string value)
        {
            SetText(value, false);
        }

        private void SetText(string value, bool notify)
        {
            value = value ?? "";
            if (characterLimit > 0 && value.Length > characterLimit)
            {
                value = value.Substring(0, characterLimit);
            }
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            if (textComponent != null)
            {
                textComponent.text = value;
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }

        private bool m_ShouldActivateNextUpdate;

        /// <summary>As in Unity, a field selected through an event system takes the focus at the frame's LateUpdate.</summary>
        public override void Select()
        {
            base.Select();
            if (EventSystem.current == null)
            {
                isFocused = true;
                return;
            }
            m_ShouldActivateNextUpdate = true;
        }

        private void LateUpdate()
        {
            if (m_ShouldActivateNextUpdate)
            {
                m_ShouldActivateNextUpdate = false;
                isFocused = true;
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            m_ShouldActivateNextUpdate = false;
            isFocused = false;
        }

        public void ActivateInputField()
        {
            Select();
        }

        public void DeactivateInputField()
        {
            isFocused = false;
        }

        /// <summary>The host's part: the user leaves the field (submitted with Enter or not).</summary>
        public void EndEdit(bool submitted = false)
        {
            isFocused = false;
            onEndEdit.Invoke(m_Text);
            if (submitted)
            {
                onSubmit.Invoke(m_Text);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;
        [SerializeField]
        private int m_Value;

        public int value
        {
            get { return m_Value; }
            set
            {
                int clamped = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (clamped == m_Value)
                {
                    return;
                }
                m_Value = clamped;
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }

        public void AddOptions(List<string> newOptions)
        {
            options.AddRange(newOptions.Select(o => new OptionData(o)));
        }

        public void AddOptions(List<OptionData> newOptions)
        {
            options.AddRange(newOptions);
        }

        public void RefreshShownValue()
        {
            if (captionText != null)
            {
                captionText.text = m_Value < options.Count ? options[m_Value].text : "";
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField]
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped != m_Value)
                {
                    m_Value = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class ScrollRect : UIBehaviour, Stand
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public float verticalNormalizedPosition = 1f;
        public float horizontalNormalizedPosition;
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;
    }

    public class CanvasScaler : UIBehaviour, Stand
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
