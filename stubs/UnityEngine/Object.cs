// A plain stand-in for the Unity engine's object model (not Unity's code): objects, game objects,
// components, behaviours and the transform hierarchy, with only the members that src/ and example/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public HideFlags hideFlags;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        static bool IsNull(Object o) => o is null || o.destroyed;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => EngineHost.pendingDestroys.Add(obj);

        public static void DestroyImmediate(Object obj)
        {
            // Only a game object gets OnDestroy sent and leaves the hierarchy. Any other object is
            // just marked destroyed, with no OnDestroy and no removal from its owner's components.
            // Unity instead calls OnDestroy on a destroyed behaviour and detaches the component.
            if (obj is GameObject go)
            {
                foreach (var b in EngineHost.Components(new[] { go }, true).OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
                    EngineHost.Send(b, "OnDestroy");
                go.transform.parent = null;
                EngineHost.roots.Remove(go);
                foreach (var t in go.transform.Tree()) foreach (var c in t.gameObject.components.Append<Object>(t.gameObject)) c.destroyed = true;
            }
            else if (obj is not null) obj.destroyed = true;
        }

        public static Object[] FindObjectsOfType(Type type) =>
            EngineHost.Components(EngineHost.roots, false).Where(type.IsInstanceOfType).ToArray<Object>();

        // Copies the object with its components and children under parent, active; references inside
        // the copy point at the copy, and lists and arrays are fresh.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(source, map);
            copy.name = source.name + "(Clone)";
            // The clone's root is always active, unlike Unity, where the clone keeps the
            // original's active state.
            copy.activeSelf = true;
            // Only public instance fields are copied. Unity copies the serialized fields instead,
            // which include private fields marked SerializeField and leave out public ones it
            // cannot serialize.
            foreach (var pair in map.Where(p => p.Key is Component && p.Key is not Transform))
                foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map));
            copy.transform.SetParent(parent, false);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType()) { activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            if (copy.transform is RectTransform rect) rect.sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (var c in source.components.Where(c => c is not Transform)) map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform) Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }

        // Unity's serializer leaves no public array field null.
        internal static T Fill<T>(T obj)
        {
            foreach (var field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (field.FieldType.IsArray && field.GetValue(obj) == null)
                    field.SetValue(obj, Array.CreateInstance(field.FieldType.GetElementType(), 0));
            return obj;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Sends no Awake or OnEnable, unlike Unity's CreateInstance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => Fill(new T());
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; internal set; } = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            var transformType = types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            components.Add(((Component)Activator.CreateInstance(transformType)).Attach(this));
            EngineHost.roots.Add(this);
            foreach (var type in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
        }

        public SceneManagement.Scene scene => new SceneManagement.Scene { valid = transform.parent is null ? EngineHost.roots.Contains(this) : transform.parent.gameObject.scene.IsValid() };

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag and sends nothing, while Unity calls OnEnable or OnDisable on the
        /// object's behaviours as the state changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type type) => Fill((Component)Activator.CreateInstance(type)).Attach(this);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        internal Component Attach(GameObject go)
        {
            owner = go;
            if (this is not Transform) go.components.Add(this);
            return this;
        }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() =>
            EngineHost.Components(new[] { owner }, false).OfType<T>().ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
    }

    // Position and rotation without scale; the world pose is worked out from the parent's.
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var (worldPosition, worldRotation) = (position, rotation);
            parentTransform?.children.Remove(this);
            EngineHost.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent is null) EngineHost.roots.Add(gameObject);
            else newParent.children.Add(this);
            if (worldPositionStays) (position, rotation) = (worldPosition, worldRotation);
        }

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parent is null ? EngineHost.roots.IndexOf(gameObject) : parent.children.IndexOf(this);

        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            var turn = Quaternion.Euler(x, y, z);
            if (relativeTo == Space.World) rotation = turn * rotation;
            else localRotation = localRotation * turn;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<Transform> Tree() => children.ToList().SelectMany(c => c.Tree()).Prepend(this);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// The rect always starts at (0, 0) and takes sizeDelta as its size. In Unity its corner
        /// comes from the pivot, and its size also depends on the anchors.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public static class Resources
    {
        // Inactive objects of the scene and the host's prefabs too.
        public static Object[] FindObjectsOfTypeAll(Type type) =>
            EngineHost.Components(EngineHost.roots.Concat(EngineHost.prefabs), true).Where(type.IsInstanceOfType).ToArray<Object>();
    }
}
