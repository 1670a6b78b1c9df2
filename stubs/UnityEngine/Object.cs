// Stand-in for the Unity engine, not Unity's code: Object, GameObject, Component, Behaviour and
// MonoBehaviour, written from what the game's scripts call. A destroyed object compares equal to
// null and is false in a bool test, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
            {
                return !a && !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Copies the object with its children and components; listeners added at run time are not
        /// copied. The copy is a root of the scene and wakes at once when active.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = source.CloneTree(map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Value is Component c)
                {
                    c.Remap(map);
                }
                else
                {
                    Engine.objects.Add((GameObject)pair.Value);
                }
            }
            if (copy.activeSelf)
            {
                Engine.Enable(copy);
            }
            return (T)map[original];
        }

        /// <summary>
        /// Destroy acts at once in this stub: the object is detached, its behaviours are killed and
        /// it tests as null within the same call. Unity instead delays the actual destruction until
        /// after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.SetParent(null, false);
                go.DestroyTree();
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.Kill();
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        private bool active = true;

        public Transform transform { get; private set; }

        /// <summary>
        /// A Transform type among the given ones (RectTransform for UI) becomes the transform.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Type transformType = types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            transform = (Transform)Attach(transformType);
            Engine.objects.Add(this);
            foreach (var t in types.Where(t => t != transformType))
            {
                AddComponent(t);
            }
        }

        private GameObject()
        {
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (isAsset || Engine.loading)
            {
                return;
            }
            if (!was && activeInHierarchy)
            {
                Engine.Enable(this);
            }
            else if (was && !activeInHierarchy)
            {
                Engine.Disable(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = Attach(type);
            if (!isAsset && !Engine.loading && activeInHierarchy)
            {
                Engine.Wake(c);
            }
            return c;
        }

        private Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            list.AddRange(components.OfType<T>());
            foreach (var child in transform.children)
            {
                child.gameObject.Collect(list, includeInactive);
            }
        }

        /// <summary>
        /// Calls the named method, private ones too, on every MonoBehaviour of an active object.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                {
                    received |= Engine.Call(mb, methodName);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
            }
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject { name = name, active = active };
            map[this] = copy;
            foreach (var c in components)
            {
                var k = c.CloneTo(copy);
                map[c] = k;
                copy.components.Add(k);
                if (k is Transform t)
                {
                    copy.transform = t;
                }
            }
            foreach (var child in transform.children)
            {
                child.gameObject.CloneTree(map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal void DestroyTree()
        {
            foreach (var c in components.ToList())
            {
                c.Kill();
            }
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.DestroyTree();
            }
            destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(methodName, options);
        }

        internal virtual Component CloneTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }

        /// <summary>
        /// Points references into the copied tree at the copies, and gives events fresh lists.
        /// </summary>
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (var type = GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(this);
                    if (value is Object o && map.TryGetValue(o, out var copy))
                    {
                        f.SetValue(this, copy);
                    }
                    else if (value is Events.UnityEventBase)
                    {
                        f.SetValue(this, Activator.CreateInstance(value.GetType()));
                    }
                }
            }
        }

        internal virtual void Kill()
        {
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Here enabled is a plain field, so changing it calls neither OnEnable nor OnDisable,
        /// unlike Unity's enabled property, which does on an active object.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddTimer(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddTimer(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Engine.CancelTimers(this);
        }

        internal override Component CloneTo(GameObject owner)
        {
            var copy = (MonoBehaviour)base.CloneTo(owner);
            copy.awoken = false;
            copy.started = false;
            return copy;
        }

        internal override void Kill()
        {
            if (awoken && !destroyed)
            {
                Engine.Call(this, "OnDestroy");
            }
            base.Kill();
            Engine.Forget(this);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }
}
