/*
 * Per-player dice that picks the face to roll and starts the roll animation inherited from
 * DiceBehaviour. Init must run first, because ToggleDice and OnClickOnDice read the stored
 * PlayerScript. Offline games take the number from the player script, online games take
 * InGameManager's server-given number, and a local player's online roll is also sent to the server
 * before the animation starts.
 */
using UnityEngine;
using System;
namespace Ludo
{
    public class DiceScript : DiceBehaviour
    {
        private PlayerScript playerScript;

        public void Init(PlayerScript playerParentScript, Action<DiceNumber> diceAnimationFinishMethodCallBack, string colorName)
        {
            playerScript = playerParentScript;
            Initialize(diceAnimationFinishMethodCallBack, colorName);
        }

        public void ToggleDice(bool isShowDice, bool canRollDice)
        {
            if (playerScript.IsMe())
            {
                InGameUiManager.instance.ToggleDiceGlowEffect(canRollDice);
            }
            ToggleDiceButton(isShowDice, canRollDice);
        }

        public override void OnClickOnDice(bool isRollThroughScript, bool isRollForOpponent = false, DiceNumber diceNumberToGenerate = DiceNumber.ONE)
        {
            // The server number is 1-based and DiceNumber 0-based, so a server value of 6 becomes
            // enum value 5; opponent rolls keep this value because they skip the selection block.
            DiceNumber generatedDiceNumber = (DiceNumber)(InGameManager.instance.SERVER_GIVEN_DICE_NUMBER - 1);


            if (!isRollForOpponent)
            {

                // A clicked roll counts only for the local player while a roll is available; a
                // scripted roll bypasses both checks, and anything else is ignored.
                if ((GetPlayerParentScript().IsMe() && IsDiceRollAvailble()) || isRollThroughScript)
                {
                    if (!isRollForOpponent)
                    {
                        if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
                        {
                            generatedDiceNumber = GetPlayerParentScript().GetDiceNumber();
                        }
                        else
                        {
                            generatedDiceNumber = (DiceNumber)(InGameManager.instance.SERVER_GIVEN_DICE_NUMBER - 1);
                        }

                    }


                }
                else
                {
                    return;
                }
            }

            if (CanRollDice())
            {
                if (GlobalGameManager.instance.GetMatchDetails().gameMode != GameMode.OFFLINE && GetPlayerParentScript().IsMe())
                {
                    SocketController.instance.SendDiceRequest(generatedDiceNumber);
                }
                StartDiceRollRoutine(generatedDiceNumber);
            }


            // After any accepted attempt the dice stays shown but cannot be rolled, which for the
            // local player also turns the glow off.
            ToggleDice(true, false);
        }


        PlayerScript GetPlayerParentScript()
        {
            return playerScript;
        }
    }
}
