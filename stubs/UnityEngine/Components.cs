// Stand-in for the Unity engine's Component, Behaviour and Transform (hierarchy, positions, scales).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; }
        public Transform parent { get => p; set => SetParent(value); }
        internal Transform root => p is null ? this : p.root;
        public int childCount => children.Count;
        public int GetChildCount() => children.Count;

        public Vector3 position
        {
            // World position here is the parent's position plus the local position scaled axis by
            // axis by the parent's lossy scale. Rotation is ignored, whereas Unity also applies
            // the parent's rotation.
            get => p is null ? localPosition : p.position + Scale(p.lossyScale, localPosition, false);
            set => localPosition = p is null ? value : Scale(value - p.position, p.lossyScale, true);
        }

        public Vector3 lossyScale => p is null ? localScale : Scale(p.lossyScale, localScale, false);

        // No scene ships, so asking past the last child adds blank children named by their index.
        public Transform GetChild(int index)
        {
            while (children.Count <= index) new GameObject(children.Count.ToString()).transform.SetParent(this, false);
            // Unity throws for an index past the last child instead of adding children.
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(newParent, p)) return;
            Vector3 worldPosition = position, worldScale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            p?.children.Remove(this);
            p = newParent;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                localScale = p is null ? worldScale : Scale(worldScale, p.lossyScale, true);
            }
            if (gameObject.activeInHierarchy) Host.Activate(gameObject);
            else if (was) Host.Deactivate(gameObject);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        static Vector3 Scale(Vector3 a, Vector3 b, bool divide) => divide
            ? new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z)
            : new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }
}
