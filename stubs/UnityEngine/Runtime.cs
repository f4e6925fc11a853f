// Stand-in for the rest of Unity's runtime API that the scripts call: time, input, camera,
// screen, log, application, PlayerPrefs, Resources, JsonUtility, sound, sprites, colliders and
// screenshots. Devices and services print one line each. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Escape, Space, Return
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Both methods read the same set, so GetKeyDown is true for as long as a key is in it; in
        /// Unity, GetKeyDown is true only in the frame the key goes down, and GetKey is true while
        /// it is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key);

        public static bool GetKey(KeyCode key) => s_keys.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here; in Unity, Screen.width and Screen.height are the real window or
        /// display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>
    /// An orthographic camera; main is the one tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault();

        private Vector2 ViewSize => new Vector2(orthographicSize * 2f * Screen.width / Screen.height, orthographicSize * 2f);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            // The camera's rotation is never applied, and neither is any viewport rect; only its
            // position and orthographic size move the point.
            return new Vector3(center.x + (position.x / Screen.width - 0.5f) * ViewSize.x, center.y + (position.y / Screen.height - 0.5f) * ViewSize.y, center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(((position.x - center.x) / ViewSize.x + 0.5f) * Screen.width, ((position.y - center.y) / ViewSize.y + 0.5f) * Screen.height, position.z - center.z);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum SystemLanguage
    {
        English,
        Russian
    }

    public static class Application
    {
        private static string s_dataPath;

        /// <summary>
        /// The game's src folder, found above the running program; the host and tests may set it.
        /// </summary>
        public static string dataPath
        {
            get { return s_dataPath ??= FindDataPath(); }
            set { s_dataPath = value; }
        }

        private static string FindDataPath()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string src = Path.Combine(dir.FullName, "src");
                if (Directory.Exists(Path.Combine(src, "Resources")))
                {
                    return src;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "src");
        }

        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;

        public static void OpenURL(string url)
        {
            Console.WriteLine("[url] " + url);
        }
    }

    /// <summary>
    /// Ints kept in a small file of key=value lines, so progress outlives a run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string s_filePath;
        private static Dictionary<string, int> s_values;

        public static string FilePath
        {
            get
            {
                return s_filePath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "td-player", "playerprefs.txt");
            }
            set
            {
                s_filePath = value;
                s_values = null;
            }
        }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath).Select(l => l.Split('=')).Where(p => p.Length == 2))
                        {
                            s_values[line[0]] = int.Parse(line[1], CultureInfo.InvariantCulture);
                        }
                    }
                }
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            // The whole file is written again on every SetInt, while Unity keeps changes in memory
            // until PlayerPrefs.Save or the application quits.
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>
    /// Prefabs that the host registers under a path, else text read from
    /// Application.dataPath/Resources/PATH.json.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Engine.GetResource(path);
            if (asset == null && systemTypeInstance == typeof(TextAsset))
            {
                // Only a .json file is looked for, and only under dataPath/Resources; Unity also
                // loads text assets with other extensions and from any Resources folder.
                string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
                asset = File.Exists(file) ? new TextAsset(File.ReadAllText(file)) : null;
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }
    }

    /// <summary>
    /// Handed on to Newtonsoft.Json; writes and reads public and [SerializeField] fields, as Unity.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, s_settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, s_settings);
        }

        private sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(Cloner.IsSerialized)
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }

    /// <summary>
    /// Placeholder sound; the host makes them.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            Console.WriteLine("[sound] " + clip.name);
        }
    }

    /// <summary>
    /// Placeholder art: a blank sprite of a size; the host makes them.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            rect = new Rect(0f, 0f, width, height);
        }

        public Rect rect { get; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Behaviour
    {
        [SerializeField] private Vector3[] _positions = new Vector3[0];

        public int positionCount
        {
            get { return _positions.Length; }
            set { Array.Resize(ref _positions, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal abstract Rect WorldRect();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Rect WorldRect()
        {
            Vector3 scale = transform.lossyScale;
            float width = Math.Abs(size.x * scale.x);
            float height = Math.Abs(size.y * scale.y);
            Vector3 center = transform.position;
            // The rectangle always stays axis-aligned, because the transform's rotation is
            // ignored; Unity's BoxCollider2D turns with its transform.
            return new Rect(center.x + offset.x - width / 2f, center.y + offset.y - height / 2f, width, height);
        }
    }

    /// <summary>
    /// An effect that plays for its duration, then destroys its object (Unity's stop action
    /// Destroy). Nothing is drawn.
    /// </summary>
    public class ParticleSystem : MonoBehaviour
    {
        public float duration = 0.5f;

        private void Update()
        {
            duration -= Time.deltaTime;
            if (duration <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// There is no renderer: a screenshot is a blank 1x1 PNG placeholder.
    /// </summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            string directory = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(directory);
            File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg=="));
        }
    }

    /// <summary>
    /// This is a plain serializable class that holds only sizeDelta; in Unity, RectTransform is a
    /// component that derives from Transform.
    /// </summary>
    [Serializable]
    public class RectTransform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
    }
}
