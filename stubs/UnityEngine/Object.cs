// Stand-in for UnityEngine's object model (Object, HideFlags): headless, written from the scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return instanceId; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && destroyed); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        /// <summary>Copies a non-scene object (material, mesh, texture...): a shallow copy of its fields.</summary>
        protected virtual Object CloneObject()
        {
            var copy = (Object)MemberwiseClone();
            typeof(Object).GetField("instanceId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(copy, nextId++);
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, false, t => { t.position = position; t.rotation = rotation; });
        }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone(original, parent, instantiateInWorldSpace, null);
        }

        static Object Clone(Object original, Transform parent, bool worldStays, Action<Transform> place)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = GameObject.CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            Vector3 pos = source.transform.position; Quaternion rot = source.transform.rotation;
            if (parent != null) t.SetParent(parent, false);
            if (worldStays) { t.position = pos; t.rotation = rot; }
            place?.Invoke(t);
            GameObject.RemapAndWake(clone, map);
            return map[original];
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t <= 0f) PlayerLoop.DeferDestroy(obj);
            else PlayerLoop.DeferDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, so any object is marked destroyed at
        /// once; Unity refuses to destroy an asset unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) obj.DestroyNow(); }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub moves the root of the given object's hierarchy into the don't-destroy
            // scene; Unity accepts only root objects or components on them, and warns for any
            // other.
            if (go != null) go.transform.root.gameObject.SetScene(SceneManagement.SceneManager.dontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { return (T)Find(typeof(T), includeInactive).FirstOrDefault(); }
        public static Object FindObjectOfType(Type type) { return Find(type, false).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { return (T[])ToArray(typeof(T), Find(typeof(T), includeInactive)); }
        public static Object[] FindObjectsOfType(Type type) { return ToArray(type, Find(type, false)); }

        internal static Object[] ToArray(Type type, IEnumerable<Object> items)
        {
            var list = items.ToList();
            var array = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
            return (Object[])array;
        }

        internal static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            foreach (var go in GameObject.All.ToList())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) yield return go;
                foreach (var c in go.components.ToList())
                    if (type.IsInstanceOfType(c) && !c.destroyed && (includeInactive || !(c is Behaviour b) || b.enabled)) yield return c;
            }
            foreach (var o in Resources.Loaded)
                if (type.IsInstanceOfType(o) && !o.destroyed && !(o is GameObject) && !(o is Component)) yield return o;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// These attributes drop their constructor arguments and expose no fields, whereas Unity's
    /// HeaderAttribute, TooltipAttribute, RangeAttribute and SpaceAttribute keep header, tooltip,
    /// min and max, and height in public fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute() { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { internal readonly Type[] types; public RequireComponent(Type type) { types = new[] { type }; } public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
