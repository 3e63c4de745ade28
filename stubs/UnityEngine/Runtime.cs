// Stands in for Unity's runtime services: Time, Debug, Application, attributes, coroutine yields.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaledNow;
        public static float time => (float)now;
        public static float unscaledTime => (float)unscaledNow;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object m) => Console.Error.WriteLine(m);
        public static void LogError(object m) { Console.Error.WriteLine("Error: " + m); lock (Host.Errors) Host.Errors.Add(m?.ToString()); }
        public static void LogFormat(string f, params object[] args) => Log(string.Format(f, args));
        public static void LogException(Exception e) => LogError(e);
    }

    public enum SystemLanguage { English, Japanese }

    public static class Application
    {
        /// <summary>
        /// This is settable here and defaults to a relative folder, where Unity's
        /// persistentDataPath is read-only and platform-specific.
        /// </summary>
        public static string persistentDataPath { get; set; } = "save";
        public static string identifier => "com.example.game";
        /// <summary>
        /// This is fixed to English here; Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); Host.LastUrl = url; }
        public static void Quit() { Debug.Log("Quit"); Host.QuitAsked = true; }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double wakeAt;
        internal bool done;
        internal int frame;

        // runs the routine to its next yield
        internal void Step()
        {
            frame = Time.frameCount;
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                try { if (!top.MoveNext()) { stack.Pop(); continue; } }
                catch (Exception e) { Debug.LogException(e); break; }
                switch (top.Current)
                {
                    case WaitForSeconds w: wakeAt = Time.now + w.seconds; return;
                    case IEnumerator e: stack.Push(e); continue;
                    // Any other yielded value, including a Coroutine, waits one frame here,
                    // whereas Unity waits for a yielded Coroutine to finish.
                    default: return;
                }
            }
            done = true;
        }

        internal bool Ready => !done && frame != Time.frameCount && Time.now >= wakeAt;
    }
}
