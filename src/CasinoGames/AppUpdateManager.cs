using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    /// <summary>
    /// The app download screen: shows where the new version is and opens its link.
    /// </summary>
    public class AppUpdateManager : MonoBehaviour
    {
        [SerializeField]
        private Text _linkText;

        /// <summary>
        /// parameters: the download link of the new version.
        /// </summary>
        public void DownloadApp(object parameters)
        {
            if (parameters == null)
            {
                return;
            }
            _linkText.text = parameters.ToString();
            Application.OpenURL(parameters.ToString());
        }
    }
}
