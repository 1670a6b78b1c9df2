// Stand-in for the Unity engine, not Unity's code: the frame loop that the engine itself runs,
// for the host and the tests to drive. It loads a scene from a builder, runs frames (Start,
// Update, Invoke timers, coroutines), and passes on taps, swipes, pause, resume and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading;
        internal static bool sceneRequested;
        internal static bool mouseUp;
        private static double now;
        private static bool mouseUpPending;
        private static int frameCount;
        private static Action sceneBuilder;
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public int frame;
            public double due;
        }

        private class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        /// <summary>
        /// The objects of the scene that have no parent, in the order they were made.
        /// </summary>
        public static GameObject[] Roots
        {
            get { return objects.Where(o => o.transform.parent == null).ToArray(); }
        }

        /// <summary>
        /// Destroys every object, builds the scene with the builder (scene 0 from then on), then
        /// runs Awake and OnEnable on every active object, parents before children.
        /// </summary>
        public static void LoadScene(Action builder)
        {
            sceneBuilder = builder;
            foreach (var root in Roots)
            {
                Object.Destroy(root);
            }
            objects.Clear();
            routines.Clear();
            timers.Clear();
            loading = true;
            try
            {
                sceneBuilder();
            }
            finally
            {
                loading = false;
            }
            foreach (var root in Roots)
            {
                Enable(root);
            }
        }

        /// <summary>
        /// One frame of the given step: Start where due, Update, Invoke timers, then coroutines.
        /// </summary>
        public static void Frame(float step)
        {
            frameCount++;
            now += step;
            Time.deltaTime = step;
            mouseUp = mouseUpPending;
            mouseUpPending = false;
            foreach (var mb in Behaviours().Where(b => !b.started))
            {
                if (Live(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (var mb in Behaviours().Where(b => b.started))
            {
                if (Live(mb))
                {
                    Call(mb, "Update");
                }
            }
            foreach (var timer in timers.ToList())
            {
                if (!timers.Contains(timer) || now < timer.due)
                {
                    continue;
                }
                if (timer.repeat < 0f)
                {
                    timers.Remove(timer);
                }
                else
                {
                    timer.due += timer.repeat;
                }
                if (timer.owner.gameObject.activeInHierarchy)
                {
                    Call(timer.owner, timer.method);
                }
            }
            foreach (var routine in routines.ToList())
            {
                if (routines.Contains(routine) && Ready(routine))
                {
                    Step(routine);
                }
            }
            if (sceneRequested)
            {
                sceneRequested = false;
                LoadScene(sceneBuilder);
            }
        }

        /// <summary>
        /// Taps a button; it is reached only when active in the hierarchy, enabled and interactable.
        /// </summary>
        public static bool Tap(Button button)
        {
            mouseUpPending = true;
            if (!button || !button.gameObject.activeInHierarchy || !button.enabled || !button.interactable)
            {
                return false;
            }
            Guard(() => button.onClick.Invoke());
            return true;
        }

        /// <summary>
        /// Drags a scroll view to a horizontal position and lets go.
        /// </summary>
        public static void Swipe(ScrollRect scroll, float horizontalPosition)
        {
            Guard(() => scroll.horizontalNormalizedPosition = horizontalPosition);
            mouseUpPending = true;
        }

        public static void Pause(bool pause)
        {
            Broadcast("OnApplicationPause", pause);
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
        }

        private static void Broadcast(string message, params object[] args)
        {
            foreach (var mb in Behaviours().ToList())
            {
                Call(mb, message, args);
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var root in Roots)
            {
                list.AddRange(root.GetComponentsInChildren<MonoBehaviour>());
            }
            return list;
        }

        private static bool Live(MonoBehaviour mb)
        {
            return mb && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Awake (once) and OnEnable on the newly active objects of a tree, parents before children.
        /// </summary>
        internal static void Enable(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.components.ToList())
            {
                Wake(c);
            }
            foreach (var child in go.transform.children.ToList())
            {
                Enable(child.gameObject);
            }
        }

        internal static void Wake(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled)
            {
                Call(mb, "OnEnable");
            }
        }

        /// <summary>
        /// A tree that goes inactive loses its coroutines.
        /// </summary>
        internal static void Disable(GameObject go)
        {
            var owners = go.GetComponentsInChildren<MonoBehaviour>(true);
            routines.RemoveAll(r => owners.Contains(r.owner));
        }

        internal static void Forget(MonoBehaviour mb)
        {
            routines.RemoveAll(r => r.owner == mb);
            CancelTimers(mb);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
            return new Coroutine();
        }

        private static void Step(Routine routine)
        {
            bool more = false;
            Guard(() => more = routine.body.MoveNext());
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frameCount;
            routine.wait = routine.body.Current;
            if (routine.wait is WaitForSeconds w)
            {
                routine.due = now + w.seconds;
            }
        }

        private static bool Ready(Routine routine)
        {
            if (routine.frame >= frameCount)
            {
                return false;
            }
            if (routine.wait is WaitForSeconds)
            {
                return now >= routine.due - 1e-6;
            }
            if (routine.wait is WaitWhile w)
            {
                return !w.predicate();
            }
            return true;
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (owner)
            {
                timers.Add(new Timer { owner = owner, method = method, due = now + time - 1e-6, repeat = repeat });
            }
        }

        internal static void CancelTimers(MonoBehaviour owner)
        {
            timers.RemoveAll(t => t.owner == owner);
        }

        /// <summary>
        /// Calls the named method, private ones and those of base classes too; an exception is
        /// printed and the frame goes on, as in Unity. False when there is no such method.
        /// </summary>
        internal static bool Call(object target, string name, params object[] args)
        {
            var key = (target.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            Guard(() => method.Invoke(target, args));
            return true;
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("Exception: " + inner);
            }
        }
    }
}
