using UnityEngine;

namespace Rummy
{
    /// <summary>
    /// A card in the player's hand: its face, the group it belongs to and its place on screen.
    /// </summary>
    public class Card : MonoBehaviour
    {
        [SerializeField] private CardData cardData;
        [SerializeField] private int groupId;

        public CardData GetCardData()
        {
            return cardData;
        }

        public void SetGroupId(int m_groupId)
        {
            groupId = m_groupId;
        }

        public int GetGroupId()
        {
            return groupId;
        }

        public RectTransform GetRectTransform()
        {
            return GetComponent<RectTransform>();
        }

        /// <summary>
        /// Cards are placed where they belong, so the position they settle at is where they stand.
        /// </summary>
        public Vector3 GetTargetPos()
        {
            return transform.position;
        }
    }
}
