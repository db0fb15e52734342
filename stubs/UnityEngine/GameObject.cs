// Stand-in for the Unity engine's GameObject: components, active state, tag, layer, SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, ddol;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.p is null || transform.p.gameObject.activeInHierarchy);
        internal bool IsAsset => transform.root.gameObject.asset;

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            active = value;
            if (value) Host.Activate(this);
            else if (was) Host.Deactivate(this);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            // A missing Text, Image or Scrollbar is added and returned here, whereas Unity's
            // GetComponent returns null.
            return IsUI(type) ? Add(type) : null;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            foreach (Component c in components)
                if (c is T t) return t;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                System.Reflection.MethodInfo m = c is MonoBehaviour ? Host.Method(c.GetType(), methodName, value) : null;
                if (m == null) continue;
                received = true;
                try
                {
                    m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static bool IsUI(Type t) => t == typeof(Text) || t == typeof(Image) || t == typeof(Scrollbar);

        internal Component Add(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) Host.behaviours.Add(b);
            if (c is Collider2D col) Host.colliders.Add(col);
            if (c is Rigidbody2D body) Host.bodies.Add(body);
            if (Host.defer > 0) Host.toAwake.Add(c);
            else if (activeInHierarchy && !IsAsset) Host.Wake(c);
            return c;
        }
    }
}
