// Stands in for the Unity engine: time, input, screen, camera, sound, particles, GUI, logging, application.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public static class Time
    {
        public static float deltaTime { get { return EngineHost.deltaTime; } }
        public static float unscaledDeltaTime { get { return EngineHost.unscaledDeltaTime; } }
        public static float timeScale
        {
            get { return EngineHost.timeScale; }
            set { if (value < 0) throw new ArgumentException("Time.timeScale can't be negative"); EngineHost.timeScale = value; }
        }
    }

    public enum KeyCode
    {
        A = 97, D = 100, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53,
        Escape = 27, Keypad1 = 257, Keypad2 = 258, LeftArrow = 276, RightArrow = 275
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyDown(KeyCode key) { return EngineHost.keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return EngineHost.keysUp.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720 here, whereas Unity reports the real screen or window
        /// size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; } = -2;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error here, with a text prefix for warnings and errors, instead
        /// of to Unity's console.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        internal static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>GAME_DATA_PATH, else the folder .defence-game in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return Made(string.IsNullOrEmpty(p) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".defence-game") : p);
            }
        }

        /// <summary>
        /// Unity's dataPath is the game's own data folder, not a folder created inside
        /// persistentDataPath as it is here.
        /// </summary>
        public static string dataPath { get { return Made(persistentDataPath + "/Assets"); } }

        static readonly HashSet<string> made = new HashSet<string>();
        static string Made(string dir)
        {
            if (made.Add(dir)) Directory.CreateDirectory(dir);
            return dir;
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                return Environment.GetEnvironmentVariable("GAME_ONLINE") == "0"
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        public static string loadedLevelName { get { return EngineHost.loadedLevel; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The scene loads at the end of this frame.</summary>
        public static void LoadLevel(string name) { EngineHost.RequestLevel(name); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return EngineHost.RequestLevelAsync(levelName); }

        /// <summary>
        /// No browser opens here; the URL is only stored and printed to standard error.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.LastOpenedUrl = url;
            Console.Error.WriteLine("OpenURL: " + url);
        }

        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class Shader
    {
        /// <summary>Nothing is drawn here, so there is no shader to warm up.</summary>
        public static void WarmupAllShaders() { }
    }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        /// <summary>Half the view's height in world units.</summary>
        public float orthographicSize { get; set; } = 5;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera of an active object.</summary>
        public static Camera main
        {
            get
            {
                // Unlike Unity, no MainCamera tag is checked; any enabled camera on an active
                // object can be returned.
                foreach (var go in EngineHost.objects)
                    if (!go.destroyed && go.activeInHierarchy)
                    {
                        var c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        /// <summary>
        /// Only an orthographic view centred on the camera is modelled, and the camera's rotation
        /// is ignored, whereas Unity uses its full projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float u = UnitsPerPixel;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * u, p.y + (position.y - Screen.height / 2f) * u, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float u = UnitsPerPixel;
            return new Vector3((position.x - p.x) / u + Screen.width / 2f, (position.y - p.y) / u + Screen.height / 2f, position.z - p.z);
        }
    }

    public sealed class AudioClip : Object { }

    /// <summary>Plays nothing aloud: a clip counts as playing for one second of real time.</summary>
    public sealed class AudioSource : Behaviour
    {
        const double ClipLength = 1;
        double until = -1, oneShotUntil = -1;
        float vol = 1;
        bool playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }

        public bool isPlaying
        {
            get { return (playing && (loop || EngineHost.realtime < until)) || EngineHost.realtime < oneShotUntil; }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            until = EngineHost.realtime + ClipLength;
        }

        public void Stop() { playing = false; oneShotUntil = -1; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }

        /// <summary>
        /// volumeScale is ignored here, while Unity scales the one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) oneShotUntil = EngineHost.realtime + ClipLength;
        }
    }

    /// <summary>Nothing is drawn here, so particles that play, stop or clear show nothing.</summary>
    public sealed class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public void Play() { }
        public void Play(bool withChildren) { }
        public void Stop(bool withChildren) { }
        public void Clear() { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>An animation's state; SmoothMoves' bone animation hands these out.</summary>
    public sealed class AnimationState
    {
        internal AnimationState(float length) { this.length = length; }
        public float length { get; }
    }

    public enum TextAnchor { UpperLeft }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUI
    {
        /// <summary>Nothing is drawn in this stand-in.</summary>
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
