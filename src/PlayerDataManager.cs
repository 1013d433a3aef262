/*
 * Keeps one cached copy of the player's profile in memory and in PlayerPrefs, refreshes it from
 * the server, and holds the Ludo progress data. GetPlayerGameDetails loads the cache lazily.
 * DownloadUserDetails replaces the cached profile with the server copy, raises
 * OnProfileDataUpdate_Event, and then hands the result to the Fetch methods, which pass it on to
 * their callers. OnLoginSuccess pulls saved Ludo progress into a second cache, which
 * SetPlayerProgressData can push back to the server. Save writes only the profile to PlayerPrefs,
 * and Logout wipes all prefs.
 */
using System;
using System.Linq;
using UnityEngine;
using CasinoGames;
using LitJson;
using Ludo;

public static class PlayerDataManager
{
    /// <summary>
    /// Cached profile, shared by every method here; it stays null until the first
    /// GetPlayerGameDetails call.
    /// </summary>
    private static PlayerGameDetails _playerData;
    public delegate void OnDataUpdated();
    /// <summary>
    /// Raised after a successful server refresh so that UI such as balance labels can redraw from
    /// GetPlayerGameDetails.
    /// </summary>
    public static event OnDataUpdated OnProfileDataUpdate_Event;

    

    /// <summary>
    /// Never returns null: it tries the saved JSON first and falls back to an empty
    /// PlayerGameDetails if there is no key or the parse yields null.
    /// </summary>
    public static PlayerGameDetails GetPlayerGameDetails()
    {
        if (_playerData == null)
        {
            string prefsKey = GameConstants.PrefsKey.PlayerPersonalDetails.ToString();
            if (PlayerPrefs.HasKey(prefsKey))
            {
                _playerData = CasinoGames.JsonUtility.ParseIntoObject<PlayerGameDetails>(PlayerPrefs.GetString(prefsKey));
            }

            // Covers both a missing prefs key and JSON that did not parse into an object.
            if (_playerData==null)
            {
                _playerData = new PlayerGameDetails();
            }

        }

        return _playerData;
    }

    #region USER_DETAILS

    /// <summary>
    /// Calls m_callBack with null on a missing response or a non-success status, and with the
    /// refreshed cached profile on success.
    /// </summary>
    private static void DownloadUserDetails(Action<PlayerGameDetails> m_callBack)
    {
        RequestParameters requestParameters = RequestParameters.PostRequest(WebRequestKey.GetUserDetails, "{}", OnUserDetailsRecieved);
        WebServices.instance.SendWebRequest(requestParameters);

        void OnUserDetailsRecieved(ResponseData responseData)
        {
            string errorMessage;
            if (!responseData.IsResponseFound(out errorMessage))
            {
                m_callBack?.Invoke(null);
                return;
            }
            JsonData jsonData = JsonMapper.ToObject(responseData.response);
            if (CasinoGames.JsonUtility.IsSuccess(jsonData))
            {
                PlayerGameDetails parsedData = CasinoGames.JsonUtility.ParseIntoObject<PlayerGameDetails>(CasinoGames.JsonUtility.ExtractData(jsonData).ToJson());
                // The server payload replaces the whole object, so the local login token and
                // remember-me flag are copied over to keep the session.
                parsedData.userToken = GetPlayerGameDetails().userToken;
                parsedData.isRememberMe = GetPlayerGameDetails().isRememberMe;
                // This only updates the in-memory cache; the refreshed profile reaches PlayerPrefs
                // only if Save is called later.
                SetPlayerData(parsedData);
                // The event fires before m_callBack, so listeners already see the new data when
                // the caller continues.
                OnProfileDataUpdate_Event?.Invoke();
                m_callBack?.Invoke(GetPlayerGameDetails());
            }
            else
            {
                m_callBack?.Invoke(null);
            }
        }
    }

    /// <summary>
    /// Reports (totalWallet, true) on success and (0, false) on failure, so a zero balance is only
    /// meaningful when the flag is true.
    /// </summary>
    public static void FetchUserBalance(Action<double, bool> callBack = null)
    {
        DownloadUserDetails((data) =>
        {
            if (data != null)
            {
                if (CasinoGames.MainMenuController.instance != null)
                {
                    CasinoGames.MainMenuController.instance.UpdateRooms();
                }
                callBack?.Invoke(GetPlayerGameDetails().totalWallet, true);
            }
            else
            {
                callBack?.Invoke(0, false);
            }
        });
    }

    /// <summary>
    /// If the user is not logged in this logs an error and returns without calling callBack at all.
    /// </summary>
    public static void FetchRummyUserDetails(Action<bool, PlayerGameDetails, string> callBack = null)
    {
        if (!GetPlayerGameDetails().IsLogedIn())
        {
            Debug.LogError("Unable to fetch user data as user not logged in");
            return;
        }

        DownloadUserDetails((data) =>
        {
            if (data != null)
            {
                if (CasinoGames.MainMenuController.instance != null)
                {
                    CasinoGames.MainMenuController.instance.UpdateRooms();
                }
                callBack?.Invoke(true, GetPlayerGameDetails(), "");
            }
            else
            {
                callBack?.Invoke(false, null, "");
            }
        });
    }

    /// <summary>
    /// Same as FetchRummyUserDetails, but with no login check before the request.
    /// </summary>
    public static void FetchLudoUserDetails(Action<bool, PlayerGameDetails, string> callBack = null)
    {
        DownloadUserDetails((data) =>
        {
            if (data != null)
            {
                if (CasinoGames.MainMenuController.instance != null)
                {
                    CasinoGames.MainMenuController.instance.UpdateRooms();
                }
                callBack?.Invoke(true, GetPlayerGameDetails(), "");
            }
            else
            {
                callBack?.Invoke(false, null, "");
            }
        });
    }

    /// <summary>
    /// Unlike FetchRummyUserDetails, this calls callBack with a message when the user is not logged
    /// in.
    /// </summary>
    public static void FetchRummyUserProgressData(Action<bool, Rummy.UserGameDetails, string> callBack = null)
    {
        if (!GetPlayerGameDetails().IsLogedIn())
        {
            Debug.LogError("Unable to fetch user data as user not logged in");
            callBack?.Invoke(false, null, "User not loged in");
            return;
        }

        Rummy.WebServicesUtility.Send_Post_Request("{}", Rummy.WebRequestKey.GetPlayerProgressData,
            (Rummy.ResponseData m_responseData) =>
            {
                string message;
                if (!m_responseData.IsResponseFound(out message))
                {
                    callBack?.Invoke(false, null, message);
                    return;
                }

                JsonData parsedData = JsonMapper.ToObject(m_responseData.data);
                // The data field must serialize to more than 10 characters, so an empty object
                // like {} counts as failure and the server message is passed on.
                if (CasinoGames.JsonUtility.IsSuccess(parsedData) && parsedData["data"] != null && parsedData["data"].ToString().Length > 10)
                {
                    Rummy.PlayerProgressData progressData = new Rummy.PlayerProgressData();
                    progressData.data = CasinoGames.JsonUtility.ParseIntoObject<Rummy.UserGameDetails>(CasinoGames.JsonUtility.ConvertToValidJson(CasinoGames.JsonUtility.ExtractData(parsedData).ToJson()));
                    if (progressData != null && progressData.data != null)
                    {
                        callBack?.Invoke(true, progressData.data, "");
                    }
                    else
                    {
                        callBack?.Invoke(false, null, "");
                    }
                }
                else
                {
                    callBack?.Invoke(false, null, CasinoGames.JsonUtility.GetMessage(parsedData));
                }
            });
    }
    #endregion

    #region SET_GET_USER_DATA

    #region LUDO_PLAYER_DATA
    /// <summary>
    /// Ludo progress cache, filled from the server by OnLoginSuccess or by callers through
    /// SetPlayerProgressData.
    /// </summary>
    private static Ludo.PlayerProgressData _ludoPlayerProgressData = new Ludo.PlayerProgressData();

    /// <summary>
    /// Fills in a null cache or a null data container first, so callers can read .data without null
    /// checks.
    /// </summary>
    public static PlayerProgressData GetPlayerProgressData()
    {
        if (_ludoPlayerProgressData == null)
        {
            _ludoPlayerProgressData = new PlayerProgressData();
        }
        if (_ludoPlayerProgressData.data == null)
        {
            _ludoPlayerProgressData.data = new Ludo.PlayerProgressData.DataContainer();
        }
        return _ludoPlayerProgressData;
    }

    /// <summary>
    /// With m_IsReflectOnServer false, only the local cache changes; OnLoginSuccess uses that path
    /// so data just downloaded is not sent straight back.
    /// </summary>
    public static void SetPlayerProgressData(PlayerProgressData m_ProgressData, bool m_IsReflectOnServer)
    {
        _ludoPlayerProgressData = m_ProgressData;
        if (m_IsReflectOnServer)
        {
            // The request has no response callback, so whether the upload worked is not checked
            // here.
            WebServices.instance.SendWebRequest(new RequestParameters(WebRequestKey.SetLudoPlayerProgressData,
                CasinoGames.JsonUtility.ParseIntoString(m_ProgressData), WebRequestMethod.Post, null));

            //To Store current game data
            if (GlobalGameManager.instance != null)
            {
                GlobalGameManager.instance.StoreMatchDetails();
            }
        }
    }
    #endregion

    public static bool IS_LOGED_IN = false;
    /// <summary>
    /// Sets IS_LOGED_IN at once, before the progress request returns; the Ludo cache keeps its old
    /// or default value until then.
    /// </summary>
    public static void OnLoginSuccess()
    {
        IS_LOGED_IN = true;
        
        //Get User's Persistent Progress Data
        RequestParameters requestParameters = CasinoGames.RequestParameters.PostRequest(WebRequestKey.GetLudoPlayerProgressData,
            "{}", (ResponseData m_respData) =>
            {
                string message;
                if (m_respData.IsResponseFound(out message))
                {
                    JsonData responseJson = CasinoGames.JsonUtility.ParseIntoJsonObject(m_respData.response);
                    // The progress cache is replaced only when the status is success and a
                    // non-null data field exists; otherwise it is left unchanged.
                    if (CasinoGames.JsonUtility.IsSuccess(responseJson) && responseJson.Keys.Contains("data") && CasinoGames.JsonUtility.ExtractData(responseJson) != null)
                    {
                        SetPlayerProgressData(new Ludo.PlayerProgressData(CasinoGames.JsonUtility.ParseIntoObject<Ludo.PlayerProgressData.DataContainer>(CasinoGames.JsonUtility.ConvertToValidJson(responseJson["data"].ToJson()))), false);
                    }
                }
            });
        CasinoGames.WebServices.instance.SendWebRequest(requestParameters);
    }

    public static void SetPlayerData(PlayerGameDetails playerData)
    {
        _playerData = playerData;
    }

    #endregion

    /// <summary>
    /// Stores whatever _playerData holds, which may still be null if GetPlayerGameDetails has not
    /// run yet.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.SetString(GameConstants.PrefsKey.PlayerPersonalDetails.ToString(), CasinoGames.JsonUtility.ParseIntoString(_playerData));
        PlayerPrefs.Save();
    }

    public static void Logout()
    {
        // DeleteAll clears every PlayerPrefs key, not just the profile; an empty profile is then
        // saved under the profile key.
        PlayerPrefs.DeleteAll();
        _playerData = new PlayerGameDetails();
        Save();

        CasinoGames.SocketController.instance.DisconnectSocket();
    }
}
