// Stand-in for TextMesh Pro (TMPro): the text and input field components the scripts use; they
// keep their text and colour and raise their events as TextMesh Pro's do.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260,
        Left = 513, Center = 514, Right = 516,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = "";
        public float fontSize = 36f;
        public TMP_FontAsset font;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public float lineSpacing;
        public bool enableAutoSizing;
        public bool richText = true;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void ForceMeshUpdate()
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    /// <summary>Setting text raises onValueChanged; the host's part ends an edit with EndEdit, which raises onEndEdit (and onSubmit for Enter).</summary>
    public class TMP_InputField : Selectable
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

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();
        public SelectionEvent onSelect = new SelectionEvent();
        public SelectionEvent onDeselect = new SelectionEvent();
        public ContentType contentType;
        public int characterLimit;
        public TMP_Text textComponent;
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

        public override void Select()
        {
            base.Select();
            isFocused = true;
            onSelect.Invoke(m_Text);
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
            onDeselect.Invoke(m_Text);
        }
    }
}
