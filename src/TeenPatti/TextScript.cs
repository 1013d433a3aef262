/*
 * Uppercases a Text label on Start, first replacing any label that mentions Rummy with "TeenPatti
 * Rules" while TeenPatti is being played.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    public class TextScript : MonoBehaviour
    {
        string labelText = "";
        void Start()
        {
            labelText = GetComponent<Text>().text;
            if (GlobalGameManager.instance.isPlayingTeenPatti && labelText.Contains("Rummy"))
            {
                labelText = "TeenPatti Rules";
            }
            GetComponent<Text>().text = labelText.ToUpper();
        }
    }
}
