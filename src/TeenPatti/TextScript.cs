using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    public class TextScript : MonoBehaviour
    {
        string str = "";
        void Start()
        {
            str = GetComponent<Text>().text;
            // Shows "TeenPatti Rules" in place of any label containing "Rummy"; every label is
            // then shown in upper case.
            if (GlobalGameManager.instance.isPlayingTeenPatti && str.Contains("Rummy"))
            {
                str = "TeenPatti Rules";
            }
            GetComponent<Text>().text = str.ToUpper();
        }
    }
}
