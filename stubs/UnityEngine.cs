// Stand-in for the Unity engine (UnityEngine), which is not here: only the members that the game's
// scripts call, plus EngineLoop, the engine's own part (scene start, frames, taps). What the device
// shows or does is printed as one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using DG.Tweening;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class GameObject : Object
    {
        private readonly GameObject _parent;
        private readonly List<Component> _components = new List<Component>();

        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            _parent = parent;
            EngineLoop.Objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (_parent == null || _parent.activeInHierarchy);

        internal IEnumerable<Component> components => _components;

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(routine);
    }

    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public class Font : Object { }

    public class AudioClip : Object { }

    /// <summary>The device's speaker.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip, float volumeScale) =>
            Console.WriteLine(FormattableString.Invariant($"sound {clip.name} volume {volumeScale}"));
    }

    /// <summary>The device's vibration motor.</summary>
    public static class Handheld
    {
        public static void Vibrate(string strength) => Console.WriteLine("vibrate " + strength);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public static class Time
    {
        public static float timeSinceLevelLoad { get; internal set; }
        // Unlike the game's time, real time also runs while the player is away in another app.
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum SystemLanguage { English, Chinese, ChineseSimplified, ChineseTraditional }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    /// <summary>
    /// The device: its language, connection and installed apps are set by the host. Opening the URL
    /// of an installed app leaves the game; its next frame runs when the player comes back,
    /// AppVisitSeconds of real time later.
    /// </summary>
    public static class Application
    {
        public const float AppVisitSeconds = 10;

        public static SystemLanguage systemLanguage { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static List<string> installedAppSchemes { get; set; } = new List<string>();
        internal static bool inOtherApp;

        public static void OpenURL(string url)
        {
            Console.WriteLine("open URL " + url);
            inOtherApp |= installedAppSchemes.Contains(url.Split(':')[0]);
        }
    }

    /// <summary>Loads an asset, stored as JSON, from the Resources folder beside the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object =>
            JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")),
                new JsonSerializerOptions { IncludeFields = true });
    }

    /// <summary>
    /// The engine's loop: loads a scene (Awake on every script, then Start), runs frames that advance
    /// Time, Update, coroutines and tweens, and delivers taps the way the engine's input does.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameSeconds = 0.02f;
        // Frames step in floats, so a wait or tween that is due within this margin is due.
        internal const float Margin = 0.0001f;

        public static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<(IEnumerator routine, float resumeAt)> Coroutines = new List<(IEnumerator, float)>();
        private static int _frame;

        public static void Load(Action buildScene)
        {
            Objects.Clear();
            Coroutines.Clear();
            DOTween.Tweens.Clear();
            Time.timeSinceLevelLoad = _frame = 0;
            buildScene();
            Send("Awake");
            Send("Start");
        }

        public static void Wait(float seconds)
        {
            for (var frames = (int)Math.Round(seconds / FrameSeconds); frames > 0; frames--)
            {
                Time.timeSinceLevelLoad = ++_frame * FrameSeconds;
                Time.realtimeSinceStartup += FrameSeconds + (Application.inOtherApp ? Application.AppVisitSeconds : 0);
                Application.inOtherApp = false;
                Send("Update");
                foreach (var coroutine in Coroutines.Where(c => c.resumeAt <= Time.timeSinceLevelLoad + Margin).ToList())
                {
                    Coroutines.Remove(coroutine);
                    StartCoroutine(coroutine.routine);
                }
                foreach (var tween in DOTween.Tweens.ToList())
                    if (tween.Update())
                        DOTween.Tweens.Remove(tween);
            }
        }

        /// <summary>Runs the routine up to its first yield; a null yield resumes on the next frame.</summary>
        public static void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Coroutines.Add((routine, Time.timeSinceLevelLoad + ((routine.Current as WaitForSeconds)?.Seconds ?? FrameSeconds)));
        }

        public static void Tap(Button button)
        {
            if (button.enabled && button.gameObject.activeInHierarchy)
                button.onClick.Invoke();
            else
                Console.WriteLine(button.gameObject.name + " can't be tapped");
        }

        private static void Send(string message)
        {
            foreach (var script in Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
                script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
        }
    }
}
