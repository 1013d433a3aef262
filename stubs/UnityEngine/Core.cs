// Stand-in for the Unity engine (UnityEngine): the engine's services that the scripts call —
// Time, Debug, PlayerPrefs (kept in a file of the run), Application, Screen, SystemInfo, Input,
// Camera, Resources, the inspector attributes, audio, sprites and textures, Physics2D.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static float gameTime;

        /// <summary>The fixed step each frame adds to the game clock, in seconds.</summary>
        private const float frameStep = 0.05f;
        public static int frameCount { get; private set; }
        public static float time => gameTime;
        /// <summary>
        /// Unity measures each frame's real duration; here every frame lasts frameStep exactly, so
        /// after 20 calls to Advance time is 20 × 0.05 = 1 second and frameCount is 20.
        /// </summary>
        public static float deltaTime => frameStep;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static double realtimeSinceStartupAsDouble => clock.Elapsed.TotalSeconds;

        internal static void Advance()
        {
            gameTime += deltaTime;
            frameCount++;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    /// <summary>Keeps the preferences in a JSON file under the run folder; Save writes it.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        internal static void Reload()
        {
            values = null;
        }

        private static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public enum RuntimePlatform
    {
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        /// <summary>
        /// Fixed to LinuxPlayer whatever machine runs the program, unlike Unity, which reports the
        /// platform it is running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version { get; } = "1.0";
        public static string productName => "Casino";
        public static string dataPath => EngineHost.Folder("Data");
        public static string persistentDataPath => EngineHost.Folder("Persistent");
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Records and logs the address instead of opening it in a browser, as Unity's OpenURL
        /// does.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>
        /// Only logs the script; Unity's ExternalEval ran it as JavaScript in the hosting web page.
        /// </summary>
        public static void ExternalEval(string script)
        {
            Debug.Log("ExternalEval: " + script);
        }

        /// <summary>
        /// Counts and logs the call but does not stop the program, unlike Unity's Quit.
        /// </summary>
        public static void Quit()
        {
            EngineHost.QuitCount++;
            Debug.Log("Application.Quit");
        }

        public static void LoadLevel(int index)
        {
            SceneManagement.SceneManager.LoadScene(index);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 and the safe area is the whole screen, whatever
        /// the display.
        /// </summary>
        public static int width { get; } = 1920;
        public static int height { get; } = 1080;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceName { get; internal set; } = "Stand-in Graphics Device";
        public static string deviceUniqueIdentifier => Environment.MachineName.ToLowerInvariant() + "-device";
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public enum KeyCode
    {
        Tab = 9, Return = 13, Escape = 27,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        PageUp = 280, PageDown,
        F2 = 283, F3, F6 = 287, F8 = 289,
        Mouse0 = 323, Mouse1
    }

    /// <summary>Keys and mouse as the host's part sets them; a press counts as "down" in the first frame after it.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly Dictionary<KeyCode, int> pressedFrame = new Dictionary<KeyCode, int>();
        internal static readonly Dictionary<KeyCode, int> releasedFrame = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool anyKey => held.Count > 0;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressedFrame.TryGetValue(key, out int f) && f == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => releasedFrame.TryGetValue(key, out int f) && f == Time.frameCount;
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = type.Name;
            return instance;
        }
    }

    public class Font : Object
    {
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

        internal virtual Color SampleAt(float u, float v)
        {
            return Color.white;
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public enum RenderTextureReadWrite
    {
        Linear = 1
    }

    /// <summary>A render target kept as pixels, so Graphics.Blit and ReadPixels copy real pixels.</summary>
    public class RenderTexture : Texture
    {
        internal readonly Texture2D target;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            target = new Texture2D(width, height);
        }

        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height)
        {
            return new RenderTexture(width, height, 0);
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        /// <summary>
        /// Does nothing, and GetTemporary always makes a new texture; Unity pools temporary render
        /// textures and reuses them.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
        }

        internal override Color SampleAt(float u, float v)
        {
            return target.SampleAt(u, v);
        }
    }

    public static class Graphics
    {
        /// <summary>Copies the source's pixels into the render target, scaled to its size.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            for (int y = 0; y < dest.height; y++)
            {
                for (int x = 0; x < dest.width; x++)
                {
                    dest.target.SetPixel(x, y, source.SampleAt((x + 0.5f) / dest.width, (y + 0.5f) / dest.height));
                }
            }
        }
    }

    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        private void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = Enumerable.Repeat(new Color32(255, 255, 255, 255), w * h).ToArray();
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        /// <summary>
        /// Does nothing, as nothing is drawn; Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        internal override Color SampleAt(float u, float v)
        {
            return GetPixel((int)(u * width), (int)(v * height));
        }

        /// <summary>Reads pixels from the active render target into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            if (from == null)
            {
                return;
            }
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, from.target.GetPixel((int)source.x + x, (int)source.y + y));
                }
            }
        }

        /// <summary>Writes the pixels as a PNG (8-bit RGBA, rows from the top).</summary>
        public byte[] EncodeToPNG()
        {
            return PngWriter.Encode(width, height, pixels);
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        /// <summary>
        /// Keeps only the texture's name, ignoring rect, pivot and pixelsPerUnit; Unity's sprite
        /// refers to the texture and that area of it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = texture?.name ?? "" };
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here; Unity gives the clip's real length.
        /// </summary>
        public float length { get; } = 1f;
    }

    public class AudioSource : Behaviour, Stand
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        private bool playing;
        private float startedAt;

        /// <summary>
        /// With a length of 1, a non-looping clip played when time is 2 stops counting as playing
        /// when time reaches about 3, some 20 frames of 0.05 later; Unity follows the real
        /// playback.
        /// </summary>
        public bool isPlaying => playing && !isDestroyed && (loop || clip == null || Time.time - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>Starts the clip when playOnAwake is set, as the engine does when the source's object becomes active.</summary>
        internal void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }
    }

    public class SpriteRenderer : Behaviour, Stand
    {
        public Sprite sprite;
    }

    public struct Ray
    {
        public Vector3 origin;

        /// <summary>
        /// The direction is dropped, unlike Unity's Ray, which keeps it normalized; only the origin
        /// reaches Physics2D.GetRayIntersection.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
        }
    }

    /// <summary>An orthographic camera at the origin whose screen maps one pixel to one world unit.</summary>
    public class Camera : Behaviour, Stand
    {
        public bool orthographic = true;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3(position.x, position.y, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 world = ScreenToWorldPoint(position);
            return new Ray(new Vector3(world.x, world.y, transform.position.z), Vector3.forward);
        }
    }

    public static class Resources
    {
        /// <summary>The shipped asset at Resources/&lt;path&gt; beside the program (a JSON file for a ScriptableObject), else a blank placeholder of the asked type.</summary>
        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            string file = FindShipped(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                if (file != null)
                {
                    JsonOverwrite.Apply(File.ReadAllText(file), asset);
                }
                asset.name = Path.GetFileName(path);
                return asset;
            }
            return EngineHost.Placeholder(type, Path.GetFileName(path));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Always gives six placeholders named after the path's last part with _0 to _5,
            // whatever is shipped; Unity returns the assets actually found under the path.
            return Enumerable.Range(0, 6).Select(i => (T)EngineHost.Placeholder(typeof(T), Path.GetFileName(path) + "_" + i)).ToArray();
        }

        private static string FindShipped(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(folder))
            {
                return null;
            }
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(folder, f), null).Replace('\\', '/') == path);
        }
    }

    internal static class JsonOverwrite
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static void Apply(string json, object target)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            foreach (JsonProperty property in doc.RootElement.EnumerateObject())
            {
                System.Reflection.FieldInfo field = Cloner.AllFields(target.GetType()).FirstOrDefault(f => f.Name == property.Name);
                if (field != null)
                {
                    field.SetValue(target, property.Value.Deserialize(field.FieldType, Options));
                }
            }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
    }

    public class Collider2D : Behaviour
    {
        /// <summary>The collider's rectangle in world space.</summary>
        internal virtual Rect WorldRect()
        {
            Vector3 p = transform.position;
            return new Rect(p.x, p.y, 0, 0);
        }

        public bool OverlapPoint(Vector2 point)
        {
            Rect r = WorldRect();
            return point.x >= r.xMin && point.x <= r.xMax && point.y >= r.yMin && point.y <= r.yMax;
        }
    }

    /// <summary>A box of Unity's default size, one unit square, scaled with its object.</summary>
    public class BoxCollider2D : Collider2D
    {
        internal override Rect WorldRect()
        {
            Vector3 p = transform.position;
            Vector3 scale = transform.lossyScale;
            float w = Math.Abs(scale.x);
            float h = Math.Abs(scale.y);
            return new Rect(p.x - w / 2, p.y - h / 2, w, h);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    /// <summary>Rays and points hit the active colliders whose rectangles hold the point.</summary>
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, Mathf.Infinity);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            // Direction and distance are ignored: the hit is the last enabled collider in
            // FindObjectsOfType's order whose rectangle holds the origin, while Unity casts along
            // the direction and returns the nearest hit.
            Collider2D hit = Object.FindObjectsOfType<Collider2D>().LastOrDefault(c => c.enabled && c.OverlapPoint(origin));
            return new RaycastHit2D { collider = hit };
        }

        public static RaycastHit2D GetRayIntersection(Ray ray, float distance)
        {
            return Raycast(new Vector2(ray.origin.x, ray.origin.y), Vector2.zero, distance);
        }
    }
}

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerRight = 8
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    public enum RenderMode
    {
        ScreenSpaceCamera = 1
    }

    public class Canvas : Behaviour, Stand
    {
        public Camera worldCamera;
        public RenderMode renderMode;
    }
}
