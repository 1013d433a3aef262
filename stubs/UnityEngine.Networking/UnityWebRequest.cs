// Stand-in for the Unity engine (UnityEngine.Networking): UnityWebRequest and its handlers, doing
// real HTTP through HttpClient; SendWebRequest is an AsyncOperation that is done when the answer
// (or the error) has arrived. Also the legacy WWW download over it, AssetBundle and Caching
// (UnityEngine).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        internal byte[] received;

        public string text => received == null ? "" : Encoding.UTF8.GetString(received);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Keeps the downloaded image's bytes; its texture is a texture of the image's size when it is a PNG, else a blank one.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D textureValue;

        public Texture2D texture
        {
            get
            {
                if (textureValue == null && received != null)
                {
                    int w = 2, h = 2;
                    if (received.Length > 24 && received[1] == 'P' && received[2] == 'N' && received[3] == 'G')
                    {
                        w = received[16] << 24 | received[17] << 16 | received[18] << 8 | received[19];
                        h = received[20] << 24 | received[21] << 16 | received[22] << 8 | received[23];
                    }
                    // The texture's pixels are all white, unlike Unity, which decodes the
                    // downloaded image into it.
                    textureValue = new Texture2D(w, h);
                }
                return textureValue;
            }
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        private static readonly HttpClient client = new HttpClient();
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private Task sending;

        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3
        }

        public UnityWebRequest(string url, string method) : this(url, method, new DownloadHandlerBuffer(), null)
        {
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>
        /// A value of zero or less gives a 100-second limit in Send, while in Unity a timeout of
        /// zero means no timeout is applied.
        /// </summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public Result result { get; private set; }
        public bool isDone => sending != null && sending.IsCompleted;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            string body = string.Join("&", formData.fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
            return PostWwwForm(uri, body);
        }

        public static UnityWebRequest PostWwwForm(string uri, string form)
        {
            UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbPOST);
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(form ?? "")) { contentType = "application/x-www-form-urlencoded" };
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        /// <summary>
        /// Calling this again starts a second send; Unity's UnityWebRequest throws if it is sent
        /// twice.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            sending = Send();
            operation.doneCheck = () => isDone;
            return operation;
        }

        private async Task Send()
        {
            result = Result.InProgress;
            try
            {
                using HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    if (!string.IsNullOrEmpty(uploadHandler.contentType))
                    {
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                }
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    {
                        message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using CancellationTokenSource cancel = new CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(100));
                using HttpResponseMessage response = await client.SendAsync(message, cancel.Token).ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                byte[] bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                if (downloadHandler != null)
                {
                    downloadHandler.received = bytes;
                }
                if (responseCode >= 400)
                {
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    result = Result.ProtocolError;
                }
                else
                {
                    result = Result.Success;
                }
            }
            catch (OperationCanceledException)
            {
                error = "Request timeout";
                result = Result.ConnectionError;
            }
            catch (Exception e)
            {
                error = "Cannot connect to destination host";
                Debug.Log("UnityWebRequest " + url + ": " + e.Message);
                result = Result.ConnectionError;
            }
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose frees the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace UnityEngine
{
    public static class Caching
    {
        public static bool ready => true;
    }

    /// <summary>A bundle file here is text with one asset name a line; each listed name loads as a blank prefab of that name.</summary>
    public class AssetBundle : Object
    {
        private readonly List<string> assetNames;
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal AssetBundle(string content)
        {
            assetNames = content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!assetNames.Contains(name))
            {
                return null;
            }
            if (!loaded.TryGetValue(name, out Object asset))
            {
                asset = EngineHost.Placeholder(typeof(T), name);
                loaded[name] = asset;
            }
            return (T)asset;
        }

        /// <summary>
        /// Does nothing; Unity's Unload frees the bundle and, with true, the assets loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    /// <summary>The legacy download class: the download goes over UnityWebRequest.</summary>
    public class WWW : IDisposable
    {
        private readonly Networking.UnityWebRequest request;
        private AssetBundle bundle;

        public WWW(string url)
        {
            request = Networking.UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so each call downloads anew; Unity's
        /// reuses a cached bundle of that version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public bool isDone => request.isDone;
        /// <summary>
        /// Jumps from 0 to 1 when done; Unity reports the fraction downloaded so far.
        /// </summary>
        public float progress => request.isDone ? 1f : 0f;
        public string error => isDone ? request.error : null;

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && isDone && string.IsNullOrEmpty(error))
                {
                    bundle = new AssetBundle(request.downloadHandler.text);
                }
                return bundle;
            }
        }

        public void Dispose()
        {
        }
    }
}
