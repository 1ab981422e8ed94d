// Stand-in for the Unity engine: the frame loop, coroutines, time, input, scenes, prefs, screen and
// application, with only the members that the game's scripts call and the few that the start needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: runs frames and holds the scene's objects.</summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string method;
            public object wait;
            public int frame;
            public double time;
        }

        internal static readonly List<GameObject> roots = new();
        internal static readonly List<Object> doomed = new();
        static readonly List<Routine> routines = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        static int frame;
        static double clock, fixedClock;
        public static bool quit;

        /// <summary>Takes an object out of the scene, to serve as a prefab for Instantiate.</summary>
        public static GameObject Prefab(GameObject original)
        {
            roots.Remove(original);
            return original;
        }

        /// <summary>Every object of the scene, children after their parent.</summary>
        public static List<GameObject> Objects() => roots.SelectMany(Tree).ToList();

        static IEnumerable<GameObject> Tree(GameObject g) => g.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(g);

        public static IEnumerable<T> Components<T>() => Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>One frame of 1/60 s, in Unity's order.</summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = 1f / 60;
            clock += Time.deltaTime;
            Time.time = (float)clock;
            Input.Smooth(Time.deltaTime);
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            for (fixedClock += Time.deltaTime; fixedClock >= 0.02; fixedClock -= 0.02)
            {
                Time.deltaTime = 0.02f;
                Tick("FixedUpdate");
                Physics2D.Step(0.02f);
            }
            Time.deltaTime = 1f / 60;
            Tick("Update");
            Resume(r => r.wait is WaitForSeconds ? r.time <= clock : r.wait is null && r.frame < frame);
            Renderer.UpdateVisibility();
            Resume(r => r.wait is WaitForEndOfFrame);
            foreach (Object o in doomed.ToList())
            {
                Kill(o);
            }
            doomed.Clear();
            Input.EndFrame();
            if (SceneManager.pending >= 0)
            {
                Load(SceneManager.pending);
            }
        }

        static bool Runs(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        static void Tick(string method)
        {
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
            {
                if (b.started && Runs(b)) Call(b, method);
            }
        }

        static void Load(int index)
        {
            SceneManager.pending = -1;
            roots.ToList().ForEach(Kill);
            routines.Clear();
            Physics2D.contacts.Clear();
            Console.WriteLine($"scene {index}");
            SceneManager.scenes[index]();
        }

        static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                if (g.transform.parent == null) roots.Remove(g); else g.transform.parent.children.Remove(g.transform);
                foreach (GameObject x in Tree(g))
                {
                    x.destroyed = true;
                }
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        /// <summary>Sends a message to every MonoBehaviour on the object, disabled ones too.</summary>
        internal static void Send(GameObject target, string method, params object[] args)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
            {
                Call(b, method, args);
            }
        }

        /// <summary>Calls a method by name, private ones too; what it throws is printed, as Unity's console logs it.</summary>
        internal static void Call(object target, string method, params object[] args)
        {
            (Type, string) key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (m == null || m.GetParameters().Length != args.Length) return;
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
            }
        }

        public static void Log(Exception e) => Console.WriteLine($"error: {e.GetType().Name}: {e.Message}");

        internal static void Run(MonoBehaviour owner, IEnumerator body) => Step(new Routine { owner = owner, body = body });

        static void Step(Routine r)
        {
            try
            {
                if (r.body.MoveNext()) Wait(r, r.body.Current);
            }
            catch (Exception e)
            {
                Log(e);
            }
        }

        internal static void Wait(Routine r, object wait)
        {
            r.wait = wait;
            r.frame = frame;
            r.time = clock + ((wait as WaitForSeconds)?.seconds ?? 0);
            routines.Add(r);
        }

        /// <summary>Goes on with the routines that are due; those whose object is gone or inactive stop.</summary>
        static void Resume(Func<Routine, bool> due)
        {
            List<Routine> now = routines.Where(due).ToList();
            routines.RemoveAll(now.Contains);
            foreach (Routine r in now.Where(r => r.owner && r.owner.gameObject.activeInHierarchy))
            {
                if (r.method != null) Call(r.owner, r.method); else Step(r);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public enum KeyCode { Space, W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow }

    /// <summary>Keys are pressed and released by the host between frames.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new(), down = new();
        static float horizontal;

        public static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>-1, 0 or 1.</summary>
        public static float GetAxisRaw(string axisName) => axisName == "Vertical"
            ? Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow)
            : Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);

        /// <summary>Horizontal is smoothed: it moves 3 a second toward the keys and snaps to 0 on a turn.</summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : GetAxisRaw(axisName);

        static int Axis(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1 : 0;

        internal static void Smooth(float deltaTime)
        {
            float target = GetAxisRaw("Horizontal");
            if (target * horizontal < 0) horizontal = 0;
            horizontal += Math.Clamp(target - horizontal, -3 * deltaTime, 3 * deltaTime);
        }

        internal static void EndFrame() => down.Clear();
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new();
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Screen
    {
        public static bool fullScreen;
    }

    public static class Application
    {
        public static int targetFrameRate;

        /// <summary>Sends OnApplicationQuit to the scene, then the host's loop ends.</summary>
        public static void Quit()
        {
            Engine.Objects().ForEach(g => Engine.Send(g, "OnApplicationQuit"));
            Engine.quit = true;
        }
    }

    /// <summary>Editor drawing: the stand-in draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's scenes by build index: each builds its objects.</summary>
        public static readonly List<Action> scenes = new();
        internal static int pending = -1;

        /// <summary>Happens at the end of the frame; the old scene's objects are destroyed.</summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}
