/*
 * Shows an animated card strip for Andar Bahar. ShowEndResult parses the card number and starts a
 * coroutine. The coroutine shows _scrollSteps random cards, one every _stepTime seconds, and then
 * the result card. IsAnimationRunning is true from the coroutine's start until the result card is
 * set. Card numbers are 1-based, through CardSpriteData.GetSprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    /// <summary>
    /// The Andar Bahar card strip: scrolls through cards, then stops on the round's result card.
    /// </summary>
    public class CardScroller : MonoBehaviour
    {
        public static CardScroller instance;

        [SerializeField] private CardSpriteData _cardSpriteData;
        [SerializeField] private Image _cardImage;
        [SerializeField] private int _scrollSteps = 10;
        [SerializeField] private float _stepTime = 0.05f;

        private bool _isAnimationRunning;

        private void Awake()
        {
            instance = this;
        }

        public CardSpriteData GetCardSpriteData()
        {
            return _cardSpriteData;
        }

        public bool IsAnimationRunning()
        {
            return _isAnimationRunning;
        }

        public void ShowEndResult(string m_cardNumber)
        {
            StartCoroutine(ScrollAndShow(int.Parse(m_cardNumber)));
        }

        private IEnumerator ScrollAndShow(int m_cardNumber)
        {
            _isAnimationRunning = true;
            for (int i = 0; i < _scrollSteps; i++)
            {
                // Random.Range with int arguments excludes the upper bound, so this picks
                // 1..Count; with 52 sprites it picks 1..52, that is, indices 0..51.
                _cardImage.sprite = _cardSpriteData.GetSprite(Random.Range(1, _cardSpriteData.cardSprites.Count + 1));
                yield return new WaitForSeconds(_stepTime);
            }
            _cardImage.sprite = _cardSpriteData.GetSprite(m_cardNumber);
            _isAnimationRunning = false;
        }

        /// <summary>
        /// Card sprites in card order; card 1 is the first sprite.
        /// </summary>
        [System.Serializable]
        public class CardSpriteData
        {
            public List<Sprite> cardSprites = new List<Sprite>();

            public Sprite GetSprite(int m_cardNumber)
            {
                // Card 1 maps to index 0; a number of 0, or one above the sprite count, throws
                // ArgumentOutOfRangeException.
                return cardSprites[m_cardNumber - 1];
            }
        }
    }
}
