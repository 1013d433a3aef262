// Stand-in for the Unity engine (UnityEngine.UI): the UI components the scripts use. They keep
// their state and raise their events as Unity's do; drawing is not done.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour, Stand
    {
        [SerializeField]
        protected Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = "";
        public TextAnchor alignment;
        public float lineSpacing = 1f;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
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

        public virtual void Select()
        {
            EventSystem.current?.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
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
        }
    }

    public class Toggle : Selectable
    {
        [SerializeField]
        private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            // Setting isOn raises no event here; Unity's Toggle calls its onValueChanged listeners
            // when the value changes.
            set { m_IsOn = value; }
        }
    }

    /// <summary>The field keeps its text and, selected, takes the focus as Unity's does.</summary>
    public class InputField : Selectable, IDeselectHandler
    {
        [SerializeField]
        private string m_Text = "";

        public bool isFocused { get; private set; }

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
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
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        [SerializeField]
        private int m_Value;

        /// <summary>
        /// Read only here; Unity's Dropdown also has a setter that changes the choice and raises
        /// onValueChanged.
        /// </summary>
        public int value
        {
            get { return m_Value; }
        }
    }

    public class ScrollRect : UIBehaviour, Stand
    {
        public float verticalNormalizedPosition = 1f;
    }

    public class CanvasScaler : UIBehaviour, Stand
    {
        public float matchWidthOrHeight;
    }
}
