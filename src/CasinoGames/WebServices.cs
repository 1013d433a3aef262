using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace CasinoGames
{
    /// <summary>
    /// This class is used to defines set of methods that are integral elements for sending and recieving 
    /// request and response from sever and web
    /// </summary>
    public class WebServices : MonoBehaviour
    {
        public static WebServices instance;

        public const string DEFAULT_ERROR = "Server response not found";
        public const string No_Internet_Error = "Internet connection not available";

        private void Awake()
        {
            // Only the first instance survives scene loads; later copies destroy their own
            // GameObject.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(this);
        }

        /// <summary>
        /// This method is used to sends the web request with the appropriate parameters
        /// </summary>
        /// <param name="requestParameters"></param>
        /// <returns></returns>
        public APIDetails SendWebRequest(RequestParameters requestParameters)
        {
            APIRequests apiRequest = new APIRequests(requestParameters);

            // The coroutine is created before the request, but it does not run until
            // StartCoroutine, by which time webRequest has been assigned.
            IEnumerator responseRoutine = WaitForServerResponse(apiRequest);
            UnityWebRequest request = null;
            apiRequest.url = WebConstants.GetServerUrl(apiRequest.url);
            switch (apiRequest.requestMethod)
            {
                case WebRequestMethod.Post:
                    if (apiRequest.requestData == null)
                    {
                        //If request data is not set it wil show an error while posting so we sending '{}' for placehodler
                        apiRequest.requestData = "{}";
                    }
                    // The form body is replaced by the raw JSON handler below, so only the URL and
                    // verb come from this call.
                    request = UnityWebRequest.PostWwwForm(apiRequest.url, "POST");
                    // The body is UTF-8-encoded, so characters outside ASCII in the JSON reach the
                    // server as they are.
                    UploadHandlerRaw uploadHandlerRaw = new UploadHandlerRaw(Encoding.UTF8.GetBytes(((string)apiRequest.requestData).ToCharArray()));
                    uploadHandlerRaw.contentType = "application/json";
                    request.uploadHandler = uploadHandlerRaw;
                    break;
                case WebRequestMethod.Get:
                    request = UnityWebRequest.Get(apiRequest.url);
                    break;
                case WebRequestMethod.GetTexture:
                    request = UnityWebRequestTexture.GetTexture(apiRequest.url);
                    // This changes the caller's parameters but happens after APIRequests was
                    // built; the timeout below still reads it, giving 120 seconds.
                    requestParameters.SetTimeOutTimer(120);
                    break;

                default:
                    // Any other method expects requestData to be a WWWForm, otherwise the cast
                    // throws.
                    request = UnityWebRequest.Post(apiRequest.url, (WWWForm)apiRequest.requestData);
                    break;
            }
            request.timeout = requestParameters.timeOut;

            APIDetails apiDetail = new APIDetails(apiRequest.requestKey, request, responseRoutine);
            apiRequest.webRequest = request;

            StartCoroutine(responseRoutine);
            return apiDetail;
        }

        /// <summary>
        /// This coroutine is used to waits until the response is recieved from web or sever
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private IEnumerator WaitForServerResponse(APIRequests request)
        {
            // The check is made when the coroutine starts; the request has been created but is not
            // sent, so it is disposed here.
            if (!IsInternetAvailable())
            {
                request.callbackMethod?.Invoke(new ResponseData(request.requestKey, "", No_Internet_Error));
                request.webRequest.Dispose();
                yield break;
            }

            // Every request except Login carries the stored user token as a bearer header.
            if (request.requestKey != WebRequestKey.Login)
            {
                request.webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerDataManager.GetPlayerGameDetails().userToken);
            }

            yield return request.webRequest.SendWebRequest();
            if (request.callbackMethod != null)
            {
                string error = "";

                if (request.requestMethod == WebRequestMethod.GetTexture)
                {
                    ResponseData responseData = new ResponseData(request.requestKey, "", error);
                    // On failure the callback still runs, with a null texture and an empty error,
                    // so callers must test the texture.
                    if (!request.webRequest.isNetworkError && !request.webRequest.isHttpError)
                    {
                        responseData.downloadedTexture = ((DownloadHandlerTexture)request.webRequest.downloadHandler).texture;
                    }
                    else
                    {
                        responseData.downloadedTexture = null;
                    }

                    request.callbackMethod?.Invoke(responseData);
                }
                else
                {
                    // An empty body reports the transport error when there is one; a non-empty
                    // body that does not start with "{" or "[" is reported as the default error,
                    // but the body is still passed on.
                    if (string.IsNullOrEmpty(request.webRequest.downloadHandler.text))
                    {
                        if (!string.IsNullOrEmpty(request.webRequest.error))
                        {
                            error = request.webRequest.error;
                        }
                        else
                        {
                            error = DEFAULT_ERROR;
                        }
                    }
                    else
                    {
                        if (!request.webRequest.downloadHandler.text.IsValidJson())
                        {
                            error = DEFAULT_ERROR;
                        }
                    }

                    request.callbackMethod?.Invoke(new ResponseData(request.requestKey, request.webRequest.downloadHandler.text, error));
                }
            }

            // The request is disposed only after the callback returns, so callbacks must copy what
            // they need from it.
            request.webRequest.Dispose();
            request.webRequest = null;
        }

        /// <summary>
        /// This method is used to states whether the internet is available or not
        /// </summary>
        /// <returns></returns>
        public bool IsInternetAvailable()
        {
            //We are using this method because, when we initiaze a request 
            //and only when the data is returned we know whether the internet is available or not
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method is used to abort the current transition or request
        /// </summary>
        /// <param name="apiDetails"></param>
        public void Abort(APIDetails apiDetails)
        {
        }
    }

    /// <summary>
    /// This class is used to set the different fields that are needed for a web request
    /// </summary>
    [Serializable]
    public class RequestParameters
    {
        public WebRequestKey webRequestKey;
        public object requestData;
        public WebRequestMethod webRequestMethod = WebRequestMethod.Post;
        public Action<ResponseData> callBackMethod;
        /// <summary>
        /// The default timeout is 10 seconds; texture downloads use 120.
        /// </summary>
        public int timeOut = 10;

        public string param = "";
        public string URL = "";

        public RequestParameters()
        {
        }

        /// <summary>
        /// This method is used to perform the request download of image
        /// </summary>
        /// <param name="url"></param>
        /// <param name="m_callBackMethod"></param>
        /// <returns></returns>
        public static RequestParameters DownloadImage(string url, Action<ResponseData> m_callBackMethod = null)
        {
            return new RequestParameters()
                                .SetMethodType(WebRequestMethod.GetTexture)
                                .SetURL(url)
                                .SetCallBack(m_callBackMethod)
                                .SetTimeOutTimer(120);
        }

        /// <summary>
        /// This method is used to perform post request
        /// </summary>
        /// <param name="m_requestKey"></param>
        /// <param name="requestData"></param>
        /// <param name="m_callBackMethod"></param>
        /// <returns></returns>
        public static RequestParameters PostRequest(WebRequestKey m_requestKey, object requestData, Action<ResponseData> m_callBackMethod = null)
        {
            return new RequestParameters(m_requestKey, requestData, WebRequestMethod.Post, m_callBackMethod);
        }


        /// <summary>
        /// Constructor of requestParameters
        /// </summary>
        /// <param name="m_requestKey"></param>
        /// <param name="m_requestData"></param>
        /// <param name="m_requestMethod"></param>
        /// <param name="m_callBackMethod"></param>
        public RequestParameters(WebRequestKey m_requestKey, object m_requestData, WebRequestMethod m_requestMethod, Action<ResponseData> m_callBackMethod = null)
        {
            this.webRequestKey = m_requestKey;
            this.requestData = m_requestData;
            this.webRequestMethod = m_requestMethod;
            // The URL is derived from the key here, but APIRequests rebuilds it from the key plus
            // param, so SetURL only takes effect for texture downloads.
            this.URL = WebConstants.GetApiUrl(m_requestKey);
            if (m_requestMethod == WebRequestMethod.GetTexture)
            {
                timeOut = 120;
            }
            this.callBackMethod = m_callBackMethod;
        }

        /// <summary>
        /// Sets the URL of requestParameters object
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public RequestParameters SetURL(string url)
        {
            URL = url;
            return this;
        }

        /// <summary>
        /// Sets the param data of requestParameters object
        /// </summary>
        /// <param name="paramString"></param>
        /// <returns></returns>
        public RequestParameters SetParam(string paramString)
        {
            // This appends rather than replaces, so repeated calls concatenate.
            param += paramString;
            return this;
        }

        /// <summary>
        /// Add's the param to param string of requestParameters object
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public RequestParameters AddParam(string key, string value)
        {
            // The first parameter starts with "?" and later ones with "&", so
            // AddParam("a","1").AddParam("b","2") gives "?a=1&b=2". Values are not escaped.
            if (param.Contains("?"))
            {
                param += "&" + key + "=" + value;
            }
            else
            {
                param += "?" + key + "=" + value;
            }
            return this;
        }

        /// <summary>
        /// Sets the callback method in requestParameters object
        /// </summary>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public RequestParameters SetCallBack(Action<ResponseData> callBack)
        {
            callBackMethod = callBack;
            return this;
        }

        /// <summary>
        /// Sets the method type of requestParameters object
        /// </summary>
        /// <param name="method"></param>
        /// <returns></returns>
        public RequestParameters SetMethodType(WebRequestMethod method)
        {
            webRequestMethod = method;
            return this;
        }

        /// <summary>
        /// Sets the request key of requestParameters object
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public RequestParameters SetRequestKey(WebRequestKey key)
        {
            webRequestKey = key;
            return this;
        }

        /// <summary>
        /// Sets the request data of requestParameters object
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public RequestParameters SetRequestData(object request)
        {
            requestData = request;
            return this;
        }

        /// <summary>
        /// Sets the timer of requestParameters object
        /// </summary>
        /// <param name="timer"></param>
        /// <returns></returns>
        public RequestParameters SetTimeOutTimer(int timer)
        {
            timeOut = timer;
            return this;
        }
    }

    /// <summary>
    /// This class is used to put the request data into an array structure and 
    /// send the request data from sever to web and vice versa
    /// </summary>
    [Serializable]
    public class APIRequests
    {
        public object requestData; 
        public string url; 
        public WebRequestKey requestKey;
        public WebRequestMethod requestMethod;
        public Action<ResponseData> callbackMethod; 
        public UnityWebRequest webRequest; 

        public APIRequests(RequestParameters requestParameters)
        {
            requestData = requestParameters.requestData;
            requestMethod = requestParameters.webRequestMethod;
            if (requestParameters.webRequestMethod == WebRequestMethod.GetTexture)
            {
                url = requestParameters.URL;
            }
            else
            {
                // Non-texture requests ignore URL and rebuild it from the key, with param
                // appended.
                url = WebConstants.GetApiUrl(requestParameters.webRequestKey) + requestParameters.param;
            }
            requestKey = requestParameters.webRequestKey;
            callbackMethod = requestParameters.callBackMethod;
        }

        public APIRequests() { }
    }

    /// <summary>
    /// This class is used to receive the response data from sever
    /// </summary>
    [Serializable]
    public class ResponseData
    {
        public WebRequestKey requestKey; 
        public string errorMessage; 
        public string response; 
        public Texture2D downloadedTexture;
        public ResponseData(WebRequestKey requestKey, string response, string message)
        {
            this.requestKey = requestKey;
            errorMessage = message;
            this.response = response;
        }
        public ResponseData() { }

        /// <summary>
        /// This method is used to checks whether the response is retrieved from sever side or not
        /// </summary>
        /// <param name="m_errorMessage"></param>
        /// <returns></returns>
        public bool IsResponseFound(out string m_errorMessage)
        {
            m_errorMessage = errorMessage;
            // This succeeds only with no error and a non-empty body; on failure an empty error is
            // filled with the default, so callers always get a message.
            if (string.IsNullOrEmpty(m_errorMessage) && !string.IsNullOrEmpty(response))
            {
                return true;
            }
            if (string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = WebServices.DEFAULT_ERROR;
            }
            m_errorMessage = errorMessage;

            return false;
        }
    }

    /// <summary>
    /// This calss is used to hold the details whose data will be sent or abort waiting thread for timeconsuming operations
    /// </summary>
    [Serializable]
    public class APIDetails
    {
        public WebRequestKey requestKey; 
        public UnityWebRequest webRequest; 
        public IEnumerator routine; 
        public APIDetails(WebRequestKey requestKey, UnityWebRequest webRequest, IEnumerator routine)
        {
            this.requestKey = requestKey;
            this.webRequest = webRequest;
            this.routine = routine;
        }
        public APIDetails() { }
    }
}
