using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Rummy
{
    /// <summary>
    /// Rummy's requests to the common routes of GameConstants.URLS: a JSON POST with the player's
    /// bearer token, answered through a ResponseData.
    /// </summary>
    public static class WebServicesUtility
    {
        public static void Send_Post_Request(string json, WebRequestKey key, Action<ResponseData> callBack)
        {
            CasinoGames.WebServices.instance.StartCoroutine(SendPostRequest(json, key, callBack));
        }

        private static IEnumerator SendPostRequest(string json, WebRequestKey key, Action<ResponseData> callBack)
        {
            UnityWebRequest request = UnityWebRequest.PostWwwForm(CasinoGames.WebConstants.GetServerUrl(GameConstants.URLS[key]), "POST");
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json)) { contentType = "application/json" };
            request.SetRequestHeader("Authorization", "Bearer " + PlayerDataManager.GetPlayerGameDetails().userToken);
            request.timeout = GameConstants.MAX_API_WAITING_TIME;
            yield return request.SendWebRequest();
            string text = request.downloadHandler.text;
            string error = string.IsNullOrEmpty(text) ? (string.IsNullOrEmpty(request.error) ? CasinoGames.WebServices.DEFAULT_ERROR : request.error) : "";
            request.Dispose();
            callBack?.Invoke(new ResponseData(text, error));
        }
    }

    /// <summary>
    /// A reply of WebServicesUtility: the body in data, or the error.
    /// </summary>
    public class ResponseData
    {
        public string data;
        public string errorMessage;

        public ResponseData(string data, string errorMessage)
        {
            this.data = data;
            this.errorMessage = errorMessage;
        }

        public bool IsResponseFound(out string message)
        {
            message = errorMessage;
            return string.IsNullOrEmpty(errorMessage) && !string.IsNullOrEmpty(data);
        }
    }

    /// <summary>
    /// The player's saved Rummy progress.
    /// </summary>
    public class PlayerProgressData
    {
        public UserGameDetails data;
    }

    /// <summary>
    /// The Rummy progress values; whatever the server sends is kept as it came.
    /// </summary>
    public class UserGameDetails
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> values = new Dictionary<string, JToken>();
    }
}
