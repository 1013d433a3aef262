/*
 * Fills the room info panel once on Start from the current TeenPatti room details, putting the
 * rupee sign before each amount, and closes by destroying itself after a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    public class GameInfoUiManager : MonoBehaviour
    {
        [Header("TeenPatti GameInfo...")]
        public Text bootAmountTxt;
        public Text maxBlindTxt;
        public Text chaalLimitTxt;
        public Text potLimitTxt;

        // Start is called before the first frame update
        void Start()
        {
            RoomDataTeenPatti roomData = GlobalGameManager.instance.GetTeenPattiRoomDetails();
            bootAmountTxt.text = "₹ " + roomData.minLimit.ToString();
            // The max blind label is fixed and not read from the room data.
            maxBlindTxt.text = "4";
            chaalLimitTxt.text = "₹ " + roomData.maxLimit.ToString();
            potLimitTxt.text = "₹ " + roomData.potLimit.ToString();
        }

        public void OnClickOnBack()
        {
        SoundManager.instance.PlayClickSound();
            Destroy(gameObject);
        }
    }
}
