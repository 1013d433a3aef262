/*
 * Shows a dice image that plays a sprite animation and then settles on the face for a given
 * number, reporting that number through a callback. Initialize wires the tap and loads the sprite
 * sets by color, and StartDiceRollRoutine runs the animation. CanRollDice combines the
 * availability flag with the running-animation flag, so it is false both mid-animation and when
 * rolling is switched off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class DiceBehaviour : MonoBehaviour
    {
        public Sprite[] diceAnimationSprites;
        public Sprite[] diceNumberSprites;
        public Image diceImage;
        private Action<DiceNumber> _onDiceAnimationEndedCallBack;
        [SerializeField] private bool _isDiceAnimationRunning;
        [SerializeField] private bool _isDiceRollAvailable;

        void Start()
        {
            _isDiceAnimationRunning = false;
            _isDiceRollAvailable = false;
        }

        public void Initialize(Action<DiceNumber> m_diceAnimationFinishMethodCallBack , string colorName)
        {
            diceImage = GetComponent<Image>();
            GetComponent<Button>().onClick.AddListener(RollDice);
            _onDiceAnimationEndedCallBack = m_diceAnimationFinishMethodCallBack;
            // Sprites come from Resources under Dices, named by color plus Dice or DiceAnimation;
            // the first number sprite is shown when any were loaded.
            diceNumberSprites = Resources.LoadAll<Sprite>("Dices/" + colorName + "Dice");
            diceAnimationSprites = Resources.LoadAll<Sprite>("Dices/" + colorName + "DiceAnimation");
            if(diceNumberSprites.Length >0)
                diceImage.sprite = diceNumberSprites[0];
            _isDiceAnimationRunning = false;
        }

        /// <summary>
        /// A tap on the dice is the player's own roll, not a script roll, so the turn checks apply.
        /// </summary>
        public void RollDice()
        {
            OnClickOnDice(false);
        }

        /// <summary>
        /// The base body is empty, so a tap does nothing unless a derived class overrides this.
        /// </summary>
        public virtual void OnClickOnDice(bool isRollThroughScript, bool isRollForOpponent = false, DiceNumber diceNumberToGenerate = DiceNumber.ONE)
        {
        }

        public void ToggleDiceRollAvailability(bool availability)
        {
            _isDiceRollAvailable = availability;
        }

        public bool IsDiceRollAvailble()
        {
            return _isDiceRollAvailable;
        }

        public void StartDiceRollRoutine(DiceNumber diceNumber)
        {
            // A second request while the animation runs is ignored, not queued.
            if (!_isDiceAnimationRunning)
            {
                StartCoroutine(WaitAndShowDiceAnimation(diceNumber));
            }
        }

        IEnumerator WaitAndShowDiceAnimation(DiceNumber diceNumber)
        {
            _isDiceAnimationRunning = true;
            SoundManager.instance.PlaySound(Sounds.Dice);
            for (int i = 0; i < diceAnimationSprites.Length; i++)
            {
                // While the image is hidden, frames are skipped without waiting, so the animation
                // ends at once for a hidden dice.
                if (diceImage.isActiveAndEnabled)
                {
                    diceImage.sprite = diceAnimationSprites[i];
                    yield return new WaitForSeconds(GameConstant.DICE_ANIMATION_DELAY);
                }
            }
            // The enum's integer value indexes diceNumberSprites, so the loaded sprite order must
            // follow DiceNumber.
            diceImage.sprite = diceNumberSprites[(int)diceNumber];
            // The callback runs before the running flag clears, so CanRollDice is still false
            // inside it.
            _onDiceAnimationEndedCallBack?.Invoke(diceNumber);
            _isDiceAnimationRunning = false;
            yield return new WaitForEndOfFrame();
        }

        public void ToggleDiceButton(bool isShowDice, bool canRollDice)
        {
            diceImage.enabled = isShowDice;
            ToggleDiceRollAvailability(canRollDice);
        }



        public bool CanRollDice()
        {

            return !_isDiceAnimationRunning && _isDiceRollAvailable;
        }
    }
}
