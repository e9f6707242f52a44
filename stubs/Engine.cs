// Stand-in for the Unity player loop and scene loading, with Time, Debug, Application and
// UnityEngine.SceneManagement. Engine is not Unity API: it is the host's side that the example and
// the tests drive (frames, prefabs, lookups that also reach inactive objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static int frameCount;

        // A prefab: an object kept out of the scene, so that only its copies run.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            roots.Remove(go);
            go.inScene = false;
            return go;
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            return roots.ToList().SelectMany(r => r.Hierarchy());
        }

        // "/Root/Child" is a path from a root; a plain name matches an object anywhere.
        public static GameObject Find(string path, bool includeInactive = true)
        {
            string[] parts = path.TrimStart('/').Split('/');
            IEnumerable<GameObject> matches = path.StartsWith("/") ? roots.ToList() : AllObjects();
            matches = matches.Where(g => g.name == parts[0]);
            foreach (string part in parts.Skip(1))
            {
                matches = matches.SelectMany(g => g.transform.children.Select(c => c.gameObject)).Where(g => g.name == part).ToList();
            }
            return matches.FirstOrDefault(g => includeInactive || g.activeInHierarchy);
        }

        internal static void Awaken(GameObject go)
        {
            foreach (Behaviour b in go.Hierarchy().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
        }

        internal static void Call(Behaviour b, string name)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = methods[key] = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            }
            try
            {
                method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (c.routine.MoveNext())
                {
                    c.resumeAt = Time.time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
                    c.startFrame = frameCount;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            c.done = true;
        }

        // One frame: Start for behaviours that have not started, Update for all, then the
        // coroutines whose wait is over. Those of inactive or destroyed objects stop.
        public static void Frame()
        {
            frameCount++;
            List<MonoBehaviour> behaviours = AllObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                if (b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Call(b, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                if (!c.done && c.startFrame < frameCount && Time.time + 1e-6 >= c.resumeAt)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                Frame();
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // Fixed at 1/60 of a second, unlike Unity, where deltaTime is the measured time since
            // the last frame.
            get { return 1f / 60; }
        }

        public static double time
        {
            // Derived from the frame count at 60 a second, so 120 frames give 2.0, unlike Unity's
            // Time.time, a float of elapsed play time.
            get { return Engine.frameCount / 60.0; }
        }
    }

    public enum LogType
    {
        Error,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Log(object message, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(message == null ? "Null" : message.ToString(), stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Log(message, "", LogType.Log);
        }

        public static void LogError(object message)
        {
            Application.Log(message, "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        // The build's scene list: each scene by name with what builds it.
        public static void Register(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!scenes.TryGetValue(sceneName, out Action build))
            {
                throw new ArgumentException("Scene '" + sceneName + "' is not in the build");
            }
            if (mode == LoadSceneMode.Single)
            {
                Engine.roots.Where(r => !r.persistent).ToList().ForEach(Object.Destroy);
            }
            // The builder runs at once inside this call, while Unity completes a LoadScene in the
            // next frame.
            build();
        }
    }
}
