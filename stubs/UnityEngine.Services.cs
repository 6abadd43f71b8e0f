// Stand-in for the Unity engine's services, assets and components: PlayerPrefs, Resources,
// JsonUtility (handed on to Newtonsoft.Json), Application, Debug, Screen, ScreenCapture, the
// attributes, blank assets (art is a placeholder: there is no renderer), the rendering, audio,
// animation and video components, SceneManager, UnityWebRequest and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>In memory; Load and Save (stand-in members) keep it in a file between starts.</summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        private static Store s_Store = new Store();
        private static string s_Path;

        public static int GetInt(string key, int defaultValue = 0) => s_Store.Ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => s_Store.Floats.TryGetValue(key, out float value) ? value : defaultValue;
        public static string GetString(string key, string defaultValue = "") => s_Store.Strings.TryGetValue(key, out string value) ? value : defaultValue;
        public static void SetInt(string key, int value) => s_Store.Ints[key] = value;
        public static void SetFloat(string key, float value) => s_Store.Floats[key] = value;
        public static void SetString(string key, string value) => s_Store.Strings[key] = value;
        public static bool HasKey(string key) => s_Store.Ints.ContainsKey(key) || s_Store.Floats.ContainsKey(key) || s_Store.Strings.ContainsKey(key);

        public static void DeleteAll()
        {
            s_Store = new Store();
        }

        public static void Load(string path)
        {
            s_Path = path;
            s_Store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
        }

        public static void Save()
        {
            if (s_Path != null)
                File.WriteAllText(s_Path, JsonConvert.SerializeObject(s_Store, Formatting.Indented));
        }
    }

    public static class Resources
    {
        /// <summary>A TextAsset is read from name.txt in the Resources folder beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (typeof(T) != typeof(TextAsset) || !File.Exists(file))
                return null;
            return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = path };
        }
    }

    /// <summary>Unity's rule: public fields and [SerializeField] private fields, no properties.</summary>
    public static class JsonUtility
    {
        private class FieldsResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                        if (!serialized || field.IsNotSerialized || typeof(Object).IsAssignableFrom(field.FieldType))
                            continue;
                        JsonProperty property = CreateProperty(field, memberSerialization);
                        property.Readable = true;
                        property.Writable = true;
                        properties.Add(property);
                    }
                }
                return properties;
            }
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        /// <summary>
        /// Newtonsoft also reads a top-level JSON array here, which Unity's JsonUtility rejects.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, s_Settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static readonly List<string> OpenedUrls = new List<string>();

        public static string productName { get; set; } = "Arena Pilot";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Records and logs the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }
    }

    public static class SystemInfo
    {
        public static bool supportsVibration { get; set; } = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values the host may set; in Unity these are read-only and report the device's
        /// screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Gives a blank texture of screen size, not the rendered pixels Unity captures.
        /// </summary>
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height) { name = "Screenshot" };
    }

    /// <summary>Log lines go to the standard output and are kept in Logs (a stand-in member).</summary>
    public static class Debug
    {
        public static readonly List<string> Logs = new List<string>();

        /// <summary>
        /// Always true here; Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message)
        {
            Logs.Add(message?.ToString());
            Console.WriteLine("  log: " + message);
        }

        public static void LogError(object message) => Log("ERROR " + message);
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
        /// <summary>
        /// The header text is dropped; Unity keeps it in a header field.
        /// </summary>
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

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;
        internal readonly Type m_Type1;
        internal readonly Type m_Type2;

        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(1, 1)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public int[] triangles { get; set; }
        public Vector2[] uv { get; set; }
        public Color32[] colors32 { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; }
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Canvas : Behaviour
    {
        /// <summary>The topmost Canvas above this one, or this one.</summary>
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                    root = t.GetComponent<Canvas>() ?? root;
                return root;
            }
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1f;

        public void Play()
        {
        }
    }

    /// <summary>
    /// Plays states by name. AddEvent (a stand-in member) lets the host attach what an animation
    /// event does: after the state's length, the named method is called on the object.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, (float Length, string Method)> m_Events = new Dictionary<string, (float, string)>();
        private string m_State;
        private float m_StateTime;
        private bool m_EventFired;

        public void AddEvent(string stateName, float length, string methodName)
        {
            m_Events[stateName] = (length, methodName);
        }

        /// <summary>
        /// layer and normalizedTime are ignored and the state restarts from zero, whereas Unity
        /// starts it at the given normalized time.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            m_State = stateName;
            m_StateTime = 0f;
            m_EventFired = false;
        }

        private void Update()
        {
            if (m_State == null || m_EventFired || !m_Events.TryGetValue(m_State, out var animationEvent))
                return;
            m_StateTime += Time.deltaTime;
            if (m_StateTime >= animationEvent.Length)
            {
                m_EventFired = true;
                SendMessage(animationEvent.Method);
            }
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public ulong frameCount { get; set; } = 300;
        public double frameRate { get; set; } = 30;
    }

    /// <summary>While active it advances frame at the clip's rate and loops.</summary>
    public class VideoPlayer : Behaviour
    {
        private double m_Time;

        public VideoClip clip { get; set; }
        public ulong frameCount => clip == null ? 0 : clip.frameCount;

        public long frame
        {
            get { return clip == null || frameCount == 0 ? 0 : (long)(m_Time * clip.frameRate) % (long)frameCount; }
            set { m_Time = clip == null ? 0 : value / clip.frameRate; }
        }

        private void Update()
        {
            m_Time += Time.deltaTime;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly List<int> LoadedScenes = new List<int>();

        /// <summary>
        /// Records the index rather than loading a scene as Unity does.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            LoadedScenes.Add(sceneBuildIndex);
            Debug.Log("LoadScene " + sceneBuildIndex);
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task m_Task;

        public override bool isDone => m_Task == null || m_Task.IsCompleted;
    }

    /// <summary>file:// reads the file; http(s) goes through HttpClient.</summary>
    public class UnityWebRequest
    {
        private static readonly HttpClient s_Client = new HttpClient();

        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            var uri = new Uri(url);
            if (uri.IsFile)
            {
                if (File.Exists(uri.LocalPath))
                    downloadHandler.text = File.ReadAllText(uri.LocalPath);
                else
                    Fail(true, "Cannot open file " + uri.LocalPath);
            }
            else
            {
                operation.m_Task = SendAsync(uri);
            }
            return operation;
        }

        private async Task SendAsync(Uri uri)
        {
            try
            {
                HttpResponseMessage response = await s_Client.GetAsync(uri);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    Fail(false, "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e)
            {
                Fail(true, e.Message);
            }
        }

        private void Fail(bool network, string message)
        {
            isNetworkError = network;
            isHttpError = !network;
            error = message;
        }
    }
}
