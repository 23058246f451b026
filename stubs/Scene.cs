// Stand-in for the game engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.SceneManagement): rendering parts with sizes but no pixels, UI hit tests, input
// pressed by the host, animations and sounds that print, assets, settings and scene loading.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Vector2 size;
        public Sprite(string name, Vector2 size) { this.name = name; this.size = size; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);

        /// <summary>The sprite's size times |localScale|, around the position.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 s = sprite == null ? Vector2.zero : sprite.size;
                Vector3 scale = transform.localScale;
                return new Bounds(transform.position, new Vector3(s.x * Math.Abs(scale.x), s.y * Math.Abs(scale.y), 0));
            }
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public static Camera[] allCameras => Engine.world.Where(g => g.Live).Select(g => g.GetComponent<Camera>()).Where(c => c != null).ToArray();

        /// <summary>From the world point under the screen point, along +z.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Ray(new Vector3(c.x + (pos.x / Screen.width * 2 - 1) * w, c.y + (pos.y / Screen.height * 2 - 1) * h, c.z), new Vector3(0, 0, 1));
        }
    }

    public static class Screen
    {
        public static int width, height;
    }

    public class Font : Object { }

    public class TextMesh : Component
    {
        public Font font;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public enum KeyCode { P }

    /// <summary>Mouse and keys pressed by the host; each press lasts one frame.</summary>
    public static class Input
    {
        static bool mouseDown;
        static KeyCode? key;
        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetKeyDown(KeyCode k) => key == k;

        public static void Press(Vector2 screenPoint)
        {
            mousePosition = screenPoint;
            mouseDown = true;
        }

        public static void Press(KeyCode k) => key = k;

        internal static void Clear()
        {
            mouseDown = false;
            key = null;
        }
    }

    public enum TextureFormat { RGB24 }

    /// <summary>Nothing is drawn, so a capture is blank; EncodeToPNG writes a valid PNG of it.</summary>
    public class Texture2D : Object
    {
        readonly int width, height;
        /// <summary>
        /// The format and mipChain arguments are ignored, unlike Unity, which uses them to lay out
        /// the texture.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        /// <summary>
        /// ReadPixels copies nothing, unlike Unity, which reads the given rectangle of the current
        /// render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            header.Write(BigEndian(width)); header.Write(BigEndian(height));
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = type.Select(c => (byte)c).Concat(data).ToArray();
            s.Write(BigEndian(data.Length));
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian((int)~crc));
        }
    }

    /// <summary>Play prints the state and sends the events that the host gave that state.</summary>
    public class Animator : Component
    {
        readonly Dictionary<string, List<(string, float)>> events = new Dictionary<string, List<(string, float)>>();
        public string state;

        public void AddEvent(string stateName, string message, float time)
        {
            if (!events.ContainsKey(stateName)) events[stateName] = new List<(string, float)>();
            events[stateName].Add((message, time));
        }

        public void Play(string stateName)
        {
            state = stateName;
            Engine.Print($"anim {gameObject.name}: {stateName}");
            Engine.AnimEvents(this, events.TryGetValue(stateName, out var list) ? list : new List<(string, float)>());
        }
    }

    public class AudioSource : Component
    {
        public string clip;
        public void Play() => Engine.Print("sound " + clip);
    }

    /// <summary>What the host registered under each path: prefabs, sprites, sheets, fonts, texts.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();

        /// <summary>A registered GameObject becomes a prefab: it takes no part in frames.</summary>
        public static void Add(string path, params Object[] items)
        {
            assets[path] = items;
            foreach (GameObject g in items.OfType<GameObject>()) g.MakeAsset();
        }

        internal static void Clear() => assets.Clear();

        public static Object Load(string path) => assets.TryGetValue(path, out Object[] a) ? a[0] : null;
        public static Object Load(string path, Type type) => assets.TryGetValue(path, out Object[] a) ? a.FirstOrDefault(type.IsInstanceOfType) : null;
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static T[] LoadAll<T>(string path) where T : Object => assets.TryGetValue(path, out Object[] a) ? a.OfType<T>().ToArray() : new T[0];
    }

    /// <summary>Kept in memory and in PlayerPrefs.txt in the persistent data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string[] p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                    {
                        string v = Uri.UnescapeDataString(p[2]);
                        prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                            : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return prefs;
            }
        }

        internal static void Unload() => prefs = null;

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            // Each set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or quit.
            Save();
        }

        static void Save() =>
            File.WriteAllLines(FilePath, prefs.Select(p => string.Join("\t", p.Value is int ? "i" : p.Value is float ? "f" : "s",
                Uri.EscapeDataString(p.Key), Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture)))));

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }
    }

    public enum RuntimePlatform { IPhonePlayer, WindowsPlayer, OSXPlayer, LinuxPlayer }
    public enum SystemLanguage { ChineseSimplified, ChineseTraditional, English }
    public enum DeviceType { Handheld, Desktop }

    public static class Application
    {
        public static int targetFrameRate;

        /// <summary>The desktop player of this machine; never IPhonePlayer.</summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>The folder "persistent" in the working directory.</summary>
        public static string persistentDataPath => Directory.CreateDirectory("persistent").FullName;

        public static SystemLanguage systemLanguage
        {
            get
            {
                string c = CultureInfo.CurrentUICulture.Name;
                // Every culture other than Chinese reports English here, whereas Unity's
                // SystemLanguage names many more languages.
                if (!c.StartsWith("zh")) return SystemLanguage.English;
                return c.Contains("Hant") || c.EndsWith("TW") || c.EndsWith("HK") || c.EndsWith("MO")
                    ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed value, unlike Unity, which reports the kind of device the player runs on.
        /// </summary>
        public static DeviceType deviceType => DeviceType.Desktop;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, with the builder the host registered for the index.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.UI
{
    /// <summary>A UI element with a screen rectangle.</summary>
    public class Graphic : Component
    {
        public Rect rect;
        public bool raycastTarget = true;
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component
    {
        public static EventSystem current;
    }

    public class PointerEventData
    {
        public Vector2 position, pressPosition;
        /// <summary>
        /// The event system argument is dropped, unlike Unity, which keeps it in the event data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class BaseRaycaster : Component
    {
        /// <summary>A result for each active raycast target in this object or below whose rect holds the position.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (UI.Graphic g in gameObject.GetComponentsInChildren<UI.Graphic>())
                if (g.gameObject.activeInHierarchy && g.raycastTarget && g.rect.Contains(eventData.position))
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject });
        }
    }
}
