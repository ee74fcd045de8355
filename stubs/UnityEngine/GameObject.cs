// Stand-in for UnityEngine.GameObject: components, active state, tag, layer, lookup by name, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;
        internal Scene ownScene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownScene = SceneManager.GetActiveScene();
            isAsset = CreatingAssets;
            if (!isAsset) All.Add(this);
            var t = new Transform();
            t.Attach(this);
            this.components.Add(t);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Scene scene { get { return transform.root.gameObject.ownScene; } }
        public bool activeSelf { get { return activeSelfValue; } }
        /// <summary>Objects made while this is set are assets (prefabs): not in a scene, never woken, found by no lookup.</summary>
        internal static bool CreatingAssets;
        internal bool isAsset;
        public bool activeInHierarchy { get { return !isAsset && ActiveChain; } }
        bool ActiveChain { get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.ActiveChain); } }
        public bool CompareTag(string tag) { return this.tag == tag; }

        internal void SetScene(Scene s) { ownScene = s; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            bool after = activeInHierarchy;
            if (before != after) PropagateActive(after);
        }

        /// <summary>Sends Awake (first activation), OnEnable or OnDisable down the tree, as an activation change does.</summary>
        internal void PropagateActive(bool nowActive)
        {
            if (nowActive)
            {
                foreach (var c in components.ToList()) if (c is Behaviour b) b.OnBecameActive();
            }
            else
            {
                foreach (var c in components.ToList()) if (c is Behaviour b) b.OnBecameInactive();
            }
            foreach (var child in transform.Children.ToList())
                if (child.gameObject.activeSelfValue) child.gameObject.PropagateActive(nowActive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return null;
            if (type == typeof(RectTransform)) return ToRectTransform();
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in r.types) if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            AddExisting(c, true);
            return c;
        }

        /// <summary>As in Unity, adding a RectTransform replaces the Transform, keeping place and children.</summary>
        RectTransform ToRectTransform()
        {
            if (transform is RectTransform existing) return existing;
            var old = transform; var rt = new RectTransform();
            rt.Attach(this);
            var parent = old.parent; int index = old.GetSiblingIndex();
            rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
            foreach (var child in old.Children.ToList()) { child.DetachFromParent(); child.SetParentRaw(rt); }
            components[0] = rt;
            if (parent != null) { old.DetachFromParent(); rt.SetParentRaw(parent); rt.SetSiblingIndex(index); }
            old.destroyed = true;
            return rt;
        }

        internal void AddExisting(Component c, bool initFields)
        {
            c.Attach(this);
            if (initFields) c.InitSerializedFields();
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.OnBecameActive();
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return (Component[])ToArray(type, components.Where(c => type.IsInstanceOfType(c) && !c.destroyed)); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return (Component)Descendants(includeInactive).SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Descendants(includeInactive).SelectMany(g => g.components).Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return (Component[])ToArray(type, Descendants(includeInactive).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed));
        }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !ActiveChain) yield break;
            yield return this;
            foreach (var child in transform.Children.ToList())
                foreach (var g in child.gameObject.Descendants(includeInactive)) yield return g;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The options argument is ignored, so a missing receiver never reports an error here;
            // Unity logs one under RequireReceiver, which the shorter overloads pass by default.
            foreach (var c in components.OfType<MonoBehaviour>().ToList()) PlayerLoop.CallMessage(c, methodName, value);
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // Options are ignored here too, so nothing is reported when no object in the tree has
            // the method.
            foreach (var g in Descendants(false).ToList()) g.SendMessage(methodName, parameter, options);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                string rootName = cut < 0 ? path : path.Substring(0, cut);
                foreach (var root in All.Where(g => !g.destroyed && g.transform.parent == null && g.name == rootName && g.activeInHierarchy).ToList())
                {
                    if (cut < 0) return root;
                    var t = root.transform.Find(path.Substring(cut + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return All.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }
        /// <summary>
        /// Any string is accepted as a tag, and an unknown one just gives null here (or an empty
        /// array from FindGameObjectsWithTag); Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return All.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return All.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray(); }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = Mesh.Primitive(type);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Plane || type == PrimitiveType.Quad) go.AddComponent<MeshCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            bool wasActive = activeInHierarchy;
            foreach (var child in transform.Children.ToList()) child.gameObject.DestroyNow();
            foreach (var c in components.ToList())
            {
                if (c is Behaviour b && wasActive) b.OnBecameInactive();
                if (c is MonoBehaviour m && m.awakeDone) PlayerLoop.CallMessage(m, "OnDestroy", null);
                c.destroyed = true;
            }
            transform.DetachFromParent();
            destroyed = true;
            All.Remove(this);
        }

        // ---- cloning (Object.Instantiate) ----
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            bool assets = CreatingAssets; CreatingAssets = false;
            var clone = new GameObject(source.name);
            CreatingAssets = assets;
            clone.activeSelfValue = source.activeSelfValue;
            clone.tag = source.tag; clone.layer = source.layer;
            if (source.transform is RectTransform) clone.AddComponent<RectTransform>();
            map[source] = clone;
            map[source.transform] = clone.transform;
            var st = source.transform; var ct = clone.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            if (st is RectTransform srt && ct is RectTransform crt) srt.CopyRectTo(crt);
            foreach (var c in source.components.Skip(1))
            {
                if (c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in st.Children.ToList())
            {
                var childClone = CloneTree(child.gameObject, map);
                childClone.transform.SetParent(ct, false);
            }
            return clone;
        }

        internal static void RemapAndWake(GameObject clone, Dictionary<Object, Object> map)
        {
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) Component.CopyFields(src, (Component)pair.Value, map);
            if (clone.activeInHierarchy) clone.PropagateActive(true);
        }
    }
}
