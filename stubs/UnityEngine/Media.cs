// Stand-in for Unity's sound, animation and GUI, not Unity itself: nothing is heard or drawn; what
// plays is printed, and what OnGUI draws is recorded.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Seconds, from the WAV header.
        /// </summary>
        public float length;

        public AudioClip(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
            byte[] header = File.ReadAllBytes(file);
            length = System.BitConverter.ToInt32(header, 40) / (float)System.BitConverter.ToInt32(header, 28);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// An AudioClip for each WAV file under Resources/path beside the program.
        /// </summary>
        public static Object[] LoadAll(string path)
        {
            string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder))
            {
                return new Object[0];
            }
            return Directory.GetFiles(folder, "*.wav").OrderBy(file => file).Select(file => new AudioClip(file)).ToArray<Object>();
        }
    }

    /// <summary>
    /// Plays for the clip's length, or until stopped when looped; prints what it plays unless muted.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        private float left;

        public bool isPlaying
        {
            get { return left > 0; }
        }

        public void Play()
        {
            left = clip.length;
            if (!mute)
            {
                Debug.Log("AudioSource plays " + clip.name);
            }
        }

        public void Stop()
        {
            left = 0;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Debug.Log("PlayClipAtPoint " + clip.name);
        }

        internal void Advance(float seconds)
        {
            if (left > 0)
            {
                left -= seconds;
                if (left <= 0 && loop)
                {
                    left += clip.length;
                }
            }
        }
    }

    /// <summary>
    /// A clip plays one second divided by its speed.
    /// </summary>
    public class Animation : Component
    {
        private Dictionary<string, AnimationState> states;
        private string playing;
        private float left;

        public AnimationState this[string name]
        {
            get
            {
                if (states == null)
                {
                    states = new Dictionary<string, AnimationState>();
                }
                if (!states.ContainsKey(name))
                {
                    states[name] = new AnimationState();
                }
                return states[name];
            }
        }

        public bool isPlaying
        {
            get { return left > 0; }
        }

        public bool IsPlaying(string name)
        {
            return isPlaying && playing == name;
        }

        public void Play(string name)
        {
            playing = name;
            left = 1 / this[name].speed;
        }

        internal void Advance(float seconds)
        {
            left -= seconds;
        }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class GUIText : Behaviour
    {
        public string text;
        public int fontSize;
        public Color color;
    }

    public class GUIStyle
    {
        public FontStyle fontStyle;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    public enum ScaleMode
    {
        StretchToFill
    }

    /// <summary>
    /// Records what each OnGUI draws; a button answers true once after a press of its text or its
    /// texture's name.
    /// </summary>
    public static class GUI
    {
        public static List<string> Drawn = new List<string>();
        internal static string pressed;

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Drawn.Add("Label " + text);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Drawn.Add("Button " + text);
            if (text == pressed)
            {
                pressed = null;
                return true;
            }
            return false;
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return Button(position, image.name, style);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            Drawn.Add("Texture " + image.name);
        }
    }
}
