using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// The app download screen: opens the download link of the new version.
    /// </summary>
    public class AppUpdateManager : MonoBehaviour
    {
        /// <summary>
        /// parameters: the download link of the new version.
        /// </summary>
        public void DownloadApp(object parameters)
        {
            if (parameters == null)
            {
                return;
            }
            Application.OpenURL(parameters.ToString());
        }
    }
}
