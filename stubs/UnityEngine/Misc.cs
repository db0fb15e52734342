// Stand-in for smaller parts of the Unity engine: Time, Debug, Application, settings, assets, audio, Animator, WWW.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 and read-only here, whereas Unity lets code set it.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }

    public static class Application
    {
        public static readonly List<string> openedUrls = new List<string>();
        /// <summary>
        /// This is a fixed value here, whereas Unity returns the bundle identifier from the player
        /// settings.
        /// </summary>
        public static string identifier => "com.example.placeholder";
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath { get; internal set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-standin");

        /// <summary>
        /// This only logs and records the address, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("[url] " + url);
            openedUrls.Add(url);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object => Host.LoadAll<T>(path);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Animator : Behaviour
    {
        [NonSerialized] public List<string> triggers = new List<string>();
        /// <summary>
        /// This only records the trigger name, whereas Unity's Animator changes animation state.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
    }

    // Blank clips have no length: a clip played without loop is over at once.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1;
        [NonSerialized] public List<string> played = new List<string>();
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = loop && clip != null;
            Sound(clip);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Sound(clip);

        void Sound(AudioClip c)
        {
            if (c == null) return;
            played.Add(c.name);
            if (!mute) Debug.Log("[audio] play " + c.name);
        }
    }

    public class AsyncOperation
    {
        internal string scene;
        internal int frames;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    // Reads file:// addresses, and others from WWW_ROOT/host/path; the text is empty without one (offline).
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            text = "";
            error = "Cannot connect to destination host";
            string root = Environment.GetEnvironmentVariable("WWW_ROOT");
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return;
            string path = uri.IsFile ? uri.LocalPath
                : string.IsNullOrEmpty(root) || (uri.Scheme != "http" && uri.Scheme != "https") ? null
                : Path.Combine(root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/')));
            if (path != null && File.Exists(path))
            {
                text = File.ReadAllText(path);
                error = null;
            }
        }

        public string text { get; }
        public string error { get; }
        /// <summary>
        /// This is always true, since the constructor reads the file at once, whereas Unity's WWW
        /// finishes its download later.
        /// </summary>
        public bool isDone => true;

        public void Dispose()
        {
        }
    }
}
