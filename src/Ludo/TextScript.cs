using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    /// <summary>
    /// This script is used to update running text.
    /// </summary>
    public class TextScript : MonoBehaviour
    {

        #region PUBLIC_VARS

        /// <summary>
        /// Reference to Text Component whose text we want to update.
        /// </summary>
        [SerializeField]
        private Text text;

        #endregion PUBLIC_VARS

        #region PRIVATE_AND_PROTECTED_VARS

        /// <summary>
        /// Store Initial text.
        /// </summary>
        private string initialText;

        [SerializeField]
        private TextPosProperties _textProperties;
        #endregion PRIVATE_AND_PROTECTED_VARS

        #region UNITY_CALLBACKS

        private void Reset()
        {
            // Reset runs in the editor when the component is added or reset, so the Text reference
            // is filled automatically from the same GameObject.
            text = GetComponent<Text>();
        }

        private void OnEnable()
        {
        }
    
        #endregion UNITY_CALLBACKS

        #region PUBLIC_FUNCTIONS

        public void SetText(string str)
        {
            // The Text reference must be assigned first, either by Reset or in the inspector.
            text.text = str;
        }

        /// <summary>
        /// Set the input text.
        /// </summary>
        public void SetText(string m_Text, Font m_Font,bool isConverted)
        {
                // The font and the conversion flag are accepted but not applied; only the string
                // is assigned.
                text.text = m_Text;
  
        }

        public void OnLanguageChanged()
        {
        }

    
        public void UpdateTextPos()
        {
        }

        /// <summary>
        /// Returns reference to text component.
        /// </summary>
        public Text GetText()
        {
            return text;
        }
        #endregion PUBLIC_FUNCTIONS

        #region PRIVATE_METHODS
        #endregion PRIVATE_METHODS
    }
    /// <summary>
    /// This serialized class keeps its fields with the owning TextScript, and the hidden fields
    /// still persist even though they are not shown in the inspector.
    /// </summary>
    [System.Serializable]
    public class TextPosProperties
    {
        /// <summary>
        /// Position offset per anchor position.
        /// </summary>
        private const float ANCHOR_OFFSET = 20f;

        public bool IsUpdateThroughScriptOnly;
        public float textLineSpacingOffset;

        [HideInInspector]
        public Vector3 initialLocalPos;

        [HideInInspector]
        public Vector3 initialLocalScale;

        [HideInInspector]
        public Vector3 defaultOffset;

        [HideInInspector]
        public float initialTextLineSpacing;

        public float ADDITIONAL_SCALE_FACTOR;

        /// <summary>
        /// Same as RectTransfrom Anchor but if anchor of a parent is not (0.5,0.5) or (0,0) then
        /// Text anchors will not be centerl aligned or left aligned, due to reandering issue.
        /// So this offset is additionally applied to achieve perfect UI.
        /// </summary>
        public Vector3 posOffset;

        [HideInInspector]
        public bool isInitlized;

        public void Init(Text m_text)
        {
            // Only the first call records the state, so later calls never overwrite the captured
            // position, scale and spacing with values that were already modified.
            if (!isInitlized)
            {
                isInitlized = true;

                initialLocalScale = m_text.transform.localScale;
                initialLocalPos = m_text.transform.localPosition;
                initialTextLineSpacing = m_text.lineSpacing;
                // Left-aligned text is shifted by +ANCHOR_OFFSET and right-aligned text by
                // -ANCHOR_OFFSET, so MiddleLeft gives x = 20 and UpperRight gives x = -20. Center
                // alignments leave x at its existing value, which is 0 by default.
                if (m_text.alignment == TextAnchor.MiddleLeft || m_text.alignment == TextAnchor.UpperLeft || m_text.alignment == TextAnchor.LowerLeft)
                {
                    defaultOffset.x = ANCHOR_OFFSET;
                }
                else if (m_text.alignment == TextAnchor.MiddleRight || m_text.alignment == TextAnchor.UpperRight || m_text.alignment == TextAnchor.LowerRight)
                {
                    defaultOffset.x = -ANCHOR_OFFSET;
                }
            }
        }
    }
}
