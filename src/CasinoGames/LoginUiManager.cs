/*
 * Drives the login panel: it prefills saved credentials, checks input, posts a login request and
 * handles the reply, and also opens a WhatsApp chat with a support number from the server
 * settings. Start fills the fields from PlayerDataManager when remember-me is on. OnClickOnLogin
 * sends the request, and OnServerResponseFound either stores the returned player record and hands
 * control to GameManager and MainMenuController, or shows the server's message. The remember-me
 * icon's active state is the value this panel keeps for that setting, and it is written into the
 * player record after a successful login.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class LoginUiManager : MonoBehaviour
    {
        [SerializeField]
        private InputField _userName;

        [SerializeField]
        private InputField _password;

        [SerializeField]
        private Text errorText;

        [SerializeField]
        private GameObject _rememberMeIcon;

        /// <summary>
        /// Holds the comma-separated number list from the most recent settings response. Each
        /// WhatsApp click overwrites it.
        /// </summary>
        public string mobileNumbers;

        private void Start()
        {
            _userName.text = "";
            _password.text = "";

            errorText.text = "";
            // The icon's visibility mirrors the saved flag. OnServerResponseFound later reads the
            // icon back as the remember-me choice.
            _rememberMeIcon.SetActive(PlayerDataManager.GetPlayerGameDetails().isRememberMe);
            if (PlayerDataManager.GetPlayerGameDetails().isRememberMe)
            {
                _userName.text = PlayerDataManager.GetPlayerGameDetails().userName;
                _password.text = PlayerDataManager.GetPlayerGameDetails().password;
            }

            if (Application.platform != RuntimePlatform.Android)
            {
                // On non-Android platforms, the username field gets focus after a short delay
                // rather than inside Start.
                StartCoroutine(WaitAndSelectInputField());
            }
        }

        private IEnumerator WaitAndSelectInputField()
        {
            yield return new WaitForSeconds(0.1f);
            _userName.Select();
        }

        public void OnClickOnRemember()
        {
            // Uses the toggled value returned by the player details, so the icon and the stored
            // flag change together.
            _rememberMeIcon.SetActive(PlayerDataManager.GetPlayerGameDetails().ToggleRememberMe());
        }

        public void OnClickOnLogin()
        {
            errorText.text = "";
            if (string.IsNullOrEmpty(_userName.text) || string.IsNullOrEmpty(_password.text))
            {
                errorText.text = "All fields are require";
                return;
            }

            (string, string, RuntimePlatform, string) loginData = (_userName.text, _password.text, Application.platform, SystemInfo.deviceUniqueIdentifier);
            // The payload is a four-part tuple: username, password, runtime platform and the
            // device's unique identifier, in that order. The reply arrives asynchronously in
            // OnServerResponseFound.
            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.Login, JsonUtility.ParseIntoString(loginData), OnServerResponseFound));
        }

        private void OnServerResponseFound(ResponseData responseData)
        {
            // A transport or request failure stops here with its message, before any JSON parsing.
            if (!responseData.IsResponseFound(out string errorMessage))
            {
                errorText.text = errorMessage;
                return;
            }

            JsonData parsedData = JsonMapper.ToObject(responseData.response);

            if (JsonUtility.IsSuccess(parsedData))
            {
                if (JsonUtility.IsSuccess(parsedData))
                {
                    // The player record is built from the reply's data section, then three fields
                    // are overwritten with values the reply section does not supply.
                    var userData = JsonUtility.ParseIntoObject<PlayerGameDetails>(JsonUtility.ExtractData(parsedData).ToJson());
                    // activeInHierarchy is false whenever a parent of the icon is inactive, so the
                    // flag depends on the icon's whole hierarchy being visible.
                    userData.isRememberMe = _rememberMeIcon.activeInHierarchy;
                    userData.password = _password.text;
                    // The token comes from the top level of the reply, not from its data section.
                    userData.userToken = parsedData["token"].ToString();
                    PlayerDataManager.SetPlayerData(userData);
                }

                PlayerDataManager.Save();
                PlayerDataManager.OnLoginSuccess();
                GameManager.instance.OnLoginSuccess();

                // This check also refreshes room visibility. For a blocked account it returns
                // before the lobby opens, but the player data has already been saved and login
                // handlers notified.
                if (MainMenuController.instance.CheckIfUserAccountBlock())
                {
                    return;
                }

                MainMenuController.instance.OnLoginSuccess();
            }
            else
            {
                // A server-side rejection shows the server's message and clears both fields,
                // including any remembered credentials that were prefilled.
                errorText.text = parsedData["message"].ToString();
                _userName.text = "";
                _password.text = "";
            }
        }

        public void OnClickOnWhatsapp()
        {
            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetSettings, "{}", (ResponseData responseData) =>
            {
                if (responseData.IsResponseFound(out string errorMessage))
                {
                    JsonData parsedData = JsonMapper.ToObject(responseData.response);
                    if (parsedData["success"].ToString() == "1")
                    {
                        mobileNumbers = parsedData["data"]["whatsAppNumbers"].ToString();
                        // For example, "a,b,c" splits into three entries. Random.Range with int
                        // bounds excludes the upper bound, so the index is 0, 1 or 2, and one
                        // number is picked at random.
                        string[] numbers = mobileNumbers.Split(',');
                        if (numbers.Length >= 1)
                        {
                            int randomIndex = UnityEngine.Random.Range(0, numbers.Length);
                            string randomNumber = numbers[randomIndex];
                            RedirectOnWhatsapp(randomNumber);
                        }
                    }

                }
            }));
        }

        public void RedirectOnWhatsapp(string number)
        {
            string text = "";
            string encodedMessage = System.Uri.EscapeDataString(text);

            string countryPhoneCode = "91";
            // The country code is joined to the number before escaping. The result becomes the
            // wa.me path, followed by an empty, escaped text parameter.
            string encodedPhoneCode = System.Uri.EscapeDataString(countryPhoneCode + number);

            Application.OpenURL("https://wa.me/" + encodedPhoneCode + "?text=" + encodedMessage);
        }
    }
}
