/*
 * Player panel on the board: FetchData finds the dice, timer bar, photo, lives, message bubble,
 * emoji image and name label by child path, and the turn methods drive the dice and timer bar.
 * LifeData and MessageUI wrap the life icons and the message bubble.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo.SnakeLadder
{
    public class ProfileUI : MonoBehaviour
    {
        [SerializeField] private Sprite _lifeActiveSprite;
        [SerializeField] private Sprite _lifeDeactiveSprite;
        [SerializeField] private DiceBehaviour _diceScript;
        [SerializeField] private Image _barImage;
        [SerializeField] private Image _profileImage;
        [SerializeField] private LifeData _lifeData;
        [SerializeField] private MessageUI _messageUI;
        [SerializeField] private Text _userName;
        [SerializeField] private Image _emojiAnimator;

        public void FetchData()
        {
            // The child paths must exist exactly as named, and FetchData must run (or the fields
            // be set in the inspector) before the turn methods are used.
            _diceScript = transform.Find("dice").GetComponent<DiceBehaviour>();
            _barImage = transform.Find("Timer/Bar").GetComponent<Image>();
            _profileImage = transform.Find("PhotoBG/Mask/Photo").GetComponent<Image>();
            _lifeData = new LifeData(transform.Find("Life_Container"), _lifeActiveSprite);
            _messageUI = new MessageUI(transform.Find("Message").gameObject);
            _emojiAnimator = transform.Find("EmojiAnimator").GetComponent<Image>();
            _userName= transform.Find("UserName").GetComponent<Text>();
        }

        public void ResetTurn()
        {
            // Ending a turn empties the timer bar and leaves the dice visible but not rollable.
            _barImage.fillAmount = 0;
            _diceScript.ToggleDiceButton(true, false);
        }

        public void OnTurnStarted()
        {
            _diceScript.ToggleDiceButton(true, true);
        }
    }

    [System.Serializable]
    public class LifeData
    {
        public Image[] life;

        public LifeData()
        {

        }
        public LifeData(Transform lifeParent, Sprite activeSprite)
        {
            // One life image per child of the container, each starting with the active sprite.
            life = new Image[lifeParent.childCount];
            for (int i = 0; i < life.Length; i++)
            {
                life[i] = lifeParent.GetChild(i).GetComponent<Image>();
                life[i].sprite = activeSprite;
            }
        }

        public void UpdateLifeCount(int availableLife, Sprite activeSprite, Sprite deactiveSprite)
        {
            // Images with an index below availableLife get the active sprite: with 3 images and 2
            // lives, images 0 and 1 are active and image 2 is not.
            for (int i = life.Length - 1; i >= 0; i--)
            {
                life[i].sprite = i < availableLife ? activeSprite : deactiveSprite;
            }
        }

    }

    [System.Serializable]
    public class MessageUI
    {
        public GameObject popUP;
        public Text text;
        private Vector3 initialScale;
        public MessageUI(GameObject m_popUp)
        {
            popUP = m_popUp;
            text = m_popUp.transform.Find("Text").GetComponent<Text>();
            // Records the popup's starting scale.
            initialScale = popUP.transform.localScale;
        }

        public MessageUI()
        {
        }
    }
}
