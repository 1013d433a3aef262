using System.Collections.Generic;
using UnityEngine;

namespace Rummy
{
    /// <summary>
    /// The strip drawn behind one group of cards in the hand.
    /// </summary>
    public class CardStripScript : MonoBehaviour
    {
        [SerializeField] private Canvas canvas;

        /// <summary>
        /// Fits the strip to the cards of its group.
        /// </summary>
        public void UpdateCards(List<Card> m_cards)
        {
            GetComponent<RectTransform>().MatchSizeToCard(m_cards, canvas);
        }
    }
}
