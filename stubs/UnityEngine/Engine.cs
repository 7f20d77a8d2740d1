// Stand-in for Unity's player loop, input, time and application, not Unity itself: it runs the scene
// that the start builds, one fixed frame at a time, and turns clicks and presses into Unity's.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's part: the scene, its levels and the frame loop.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Seconds of one frame, before Time.timeScale.
        /// </summary>
        public const float Step = 1 / 30f;
        public static List<GameObject> Objects = new List<GameObject>();
        public static List<System.Action> Levels = new List<System.Action>();
        internal static List<GameObject> Destroyed = new List<GameObject>();
        internal static int level = -1;
        private static int[] click;

        /// <summary>
        /// Puts the object and its children into the scene.
        /// </summary>
        public static void Add(GameObject obj)
        {
            Objects.Add(obj);
            foreach (Transform child in obj.transform.children)
            {
                Add(child.gameObject);
            }
        }

        /// <summary>
        /// True when the object stands on board cell (x, z): world x is the file, z the rank.
        /// </summary>
        public static bool StandsOn(GameObject obj, int x, int z)
        {
            return System.Math.Round(obj.transform.position.x) == x && System.Math.Round(obj.transform.position.z) == z;
        }

        public static IEnumerable<GameObject> Active()
        {
            return Objects.Where(obj => obj.activeInHierarchy);
        }

        /// <summary>
        /// Next frame, OnMouseDown goes to the newest object with an enabled Collider standing on
        /// cell (x, z), and the mouse button is down.
        /// </summary>
        public static void Click(int x, int z)
        {
            click = new[] { x, z };
        }

        /// <summary>
        /// In the next OnGUI the button of this text or texture name answers true; it is a mouse
        /// click too.
        /// </summary>
        public static void Press(string button)
        {
            GUI.pressed = button;
        }

        public static void Frame()
        {
            Time.deltaTime = Step * Time.timeScale;
            Input.mouseDown = click != null || GUI.pressed != null;
            if (click != null)
            {
                GameObject target = Active().LastOrDefault(obj => obj.GetComponent<Collider>() != null && obj.GetComponent<Collider>().enabled && StandsOn(obj, click[0], click[1]));
                click = null;
                if (target != null)
                {
                    Send(target.components.OfType<MonoBehaviour>().ToList(), "OnMouseDown");
                }
            }
            List<MonoBehaviour> scripts = Scripts().Where(script => !script.awoken).ToList();
            scripts.ForEach(script => script.awoken = true);
            Send(scripts, "Awake");
            scripts = Scripts().Where(script => !script.started).ToList();
            scripts.ForEach(script => script.started = true);
            Send(scripts, "Start");
            Send(Scripts().Where(script => script.enabled && script.started).ToList(), "Update");
            foreach (Component component in Active().SelectMany(obj => obj.components).ToList())
            {
                if (component is Animation)
                {
                    ((Animation)component).Advance(Time.deltaTime);
                }
                if (component is AudioSource)
                {
                    ((AudioSource)component).Advance(Step);
                }
            }
            GUI.Drawn.Clear();
            Send(Scripts().Where(script => script.enabled && script.started).ToList(), "OnGUI");
            GUI.pressed = null;
            foreach (GameObject obj in Destroyed)
            {
                Remove(obj);
            }
            Destroyed.Clear();
            if (level >= 0)
            {
                Objects.Clear();
                int next = level;
                level = -1;
                Levels[next]();
            }
        }

        private static IEnumerable<MonoBehaviour> Scripts()
        {
            return Active().SelectMany(obj => obj.components.OfType<MonoBehaviour>());
        }

        /// <summary>
        /// Calls the method of that name on each script that has one; an exception is logged, as
        /// Unity does, and the frame goes on.
        /// </summary>
        private static void Send(List<MonoBehaviour> scripts, string message)
        {
            foreach (MonoBehaviour script in scripts)
            {
                MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                try
                {
                    if (method != null)
                    {
                        method.Invoke(script, null);
                    }
                }
                catch (TargetInvocationException e)
                {
                    Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                }
            }
        }

        private static void Remove(GameObject obj)
        {
            Objects.Remove(obj);
            foreach (Transform child in obj.transform.children)
            {
                Remove(child.gameObject);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// The frame step times timeScale.
        /// </summary>
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Input
    {
        internal static bool mouseDown;
        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        /// <summary>
        /// Prints the line.
        /// </summary>
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public enum SystemLanguage
    {
        English,
        Russian
    }

    public static class Application
    {
        /// <summary>
        /// The level replaces the scene at the end of the frame.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Engine.level = index;
        }

        public static int levelCount
        {
            get { return Engine.Levels.Count; }
        }

        /// <summary>
        /// Russian when the current UI culture is; English otherwise.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt beside the program, a key=value line each.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(System.AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(file) ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1])) : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key)
        {
            int value;
            Values.TryGetValue(key, out value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
