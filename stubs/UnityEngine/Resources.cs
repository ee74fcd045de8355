// Stand-in for UnityEngine.Resources: loads src/Resources/<path>.prefab (a JSON tree) and <path>.mat (JSON) from the output folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        internal void Done() { Complete(); }
    }

    public static class Resources
    {
        internal static readonly List<Object> Loaded = new List<Object>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        /// <summary>Where the Resources folder is; the output folder by default.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Reset() { Loaded.Clear(); cache.Clear(); AssetBundle.ResetAll(); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.Name;
            if (cache.TryGetValue(key, out var hit) && hit) return hit;
            Object result = null;
            string basePath = Path.Combine(Folder, path);
            if (File.Exists(basePath + ".prefab") && type.IsAssignableFrom(typeof(GameObject))) result = PrefabReader.Read(File.ReadAllText(basePath + ".prefab"), null);
            else if (File.Exists(basePath + ".prefab") && typeof(Component).IsAssignableFrom(type)) result = ((GameObject)PrefabReader.Read(File.ReadAllText(basePath + ".prefab"), null)).GetComponent(type);
            else if (File.Exists(basePath + ".mat") && type.IsAssignableFrom(typeof(Material))) result = PrefabReader.ReadMaterial(File.ReadAllText(basePath + ".mat"), Path.GetFileName(path), null);
            else
            {
                foreach (var ext in new[] { ".png", ".jpg", ".jpeg" })
                    if (File.Exists(basePath + ext) && type.IsAssignableFrom(typeof(Texture2D)))
                    {
                        var tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
                        tex.LoadImage(File.ReadAllBytes(basePath + ext));
                        result = tex;
                        break;
                    }
            }
            if (result != null) { cache[key] = result; Loaded.Add(result); }
            return result;
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        /// <summary>
        /// The asset is loaded at once and the request is already complete when returned, whereas
        /// Unity finishes the load over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { asset = Load(path, type) };
            r.Done();
            return r;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Folder, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(o => o != null).Distinct().ToArray();
        }
        /// <summary>
        /// The object is only dropped from Loaded, and the cache still holds it, so a later Load
        /// returns the same object, whereas Unity frees the asset and reloads it from disk.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { Loaded.Remove(assetToUnload); }
        /// <summary>
        /// Nothing is unloaded, and the returned operation is already complete.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var r = new ResourceRequest(); r.Done(); return r; }

        /// <summary>Every object of the type: scene objects, inactive ones too, and loaded assets.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type) { return Object.ToArray(type, Object.Find(type, true)); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }
    }

    /// <summary>
    /// Reads the plain prefab format: {"name", "active", "tag", "layer", "position", "rotation" (euler), "scale",
    /// "components": [{"type", "enabled", "fields": {name: value}}], "children": [...]}. A field value may be a
    /// number, string, bool, array of numbers (vector, colour), {"ref": "child/path"} (an object of this tree, "" the root),
    /// {"resource": "path"} (Resources.Load) or an array of those.
    /// </summary>
    public static class PrefabReader
    {
        public static Func<string, Type, Object> AssetResolver;

        public static GameObject Read(string json, Func<string, Type, Object> assets)
        {
            using var doc = JsonDocument.Parse(json);
            var fixups = new List<Action<GameObject>>();
            bool before = GameObject.CreatingAssets;
            GameObject.CreatingAssets = true;
            try
            {
                var root = Build(doc.RootElement, null, fixups, assets ?? AssetResolver ?? ((p, t) => Resources.Load(p, t)));
                foreach (var f in fixups) f(root);
                return root;
            }
            finally { GameObject.CreatingAssets = before; }
        }

        static GameObject Build(JsonElement e, Transform parent, List<Action<GameObject>> fixups, Func<string, Type, Object> assets)
        {
            var go = new GameObject(Str(e, "name", "GameObject"));
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out var layer)) go.layer = layer.GetInt32();
            if (e.TryGetProperty("position", out var p)) go.transform.localPosition = (Vector3)Convert(p, typeof(Vector3), null, null);
            if (e.TryGetProperty("rotation", out var r)) go.transform.localEulerAngles = (Vector3)Convert(r, typeof(Vector3), null, null);
            if (e.TryGetProperty("scale", out var s)) go.transform.localScale = (Vector3)Convert(s, typeof(Vector3), null, null);
            if (e.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var type = FindType(c.GetProperty("type").GetString());
                    if (type == null) { Debug.LogWarning("The referenced script on this Behaviour (" + c.GetProperty("type").GetString() + ") is missing!"); continue; }
                    var comp = type == typeof(Transform) || type == typeof(RectTransform) ? go.AddComponent(type) ?? go.transform : go.AddComponent(type);
                    if (c.TryGetProperty("enabled", out var en) && comp is Behaviour b) b.enabled = en.GetBoolean();
                    if (c.TryGetProperty("fields", out var fields))
                        foreach (var f in fields.EnumerateObject())
                        {
                            var member = (MemberInfo)type.GetField(f.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
                                ?? type.GetProperty(f.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
                            if (member == null) { Debug.LogWarning("Prefab field " + type.Name + "." + f.Name + " not found"); continue; }
                            var value = f.Value.Clone();
                            var target = comp;
                            fixups.Add(root => Set(member, target, Convert(value, MemberType(member), root, assets)));
                        }
                }
            if (e.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Build(child, go.transform, fixups, assets);
            if (e.TryGetProperty("active", out var active)) go.SetActive(active.GetBoolean());
            return go;
        }

        static Type MemberType(MemberInfo m) { return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType; }
        static void Set(MemberInfo m, object target, object value)
        {
            if (m is FieldInfo f) f.SetValue(target, value); else ((PropertyInfo)m).SetValue(target, value);
        }
        static string Str(JsonElement e, string name, string fallback) { return e.TryGetProperty(name, out var v) ? v.GetString() : fallback; }

        public static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = null;
                try { t = asm.GetType(name) ?? asm.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x)); } catch (ReflectionTypeLoadException) { }
                if (t != null) return t;
            }
            return null;
        }

        static object Convert(JsonElement v, Type type, GameObject root, Func<string, Type, Object> assets)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out var path))
            {
                var t = path.GetString() == "" ? root.transform : root.transform.Find(path.GetString());
                if (t == null) return null;
                return type == typeof(GameObject) || type == typeof(Object) ? t.gameObject : (object)t.gameObject.GetComponent(type);
            }
            if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("resource", out var res)) return assets(res.GetString(), type);
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(float)) return v.GetSingle();
            if (type == typeof(double)) return v.GetDouble();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color) || type == typeof(Vector4))
            {
                var n = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                float At(int i, float d) { return i < n.Length ? n[i] : d; }
                if (type == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (type == typeof(Vector4)) return new Vector4(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
                return new Color(At(0, 0), At(1, 0), At(2, 0), At(3, 1));
            }
            if (type.IsArray)
            {
                var items = v.EnumerateArray().Select(x => Convert(x, type.GetElementType(), root, assets)).ToArray();
                var a = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var x in v.EnumerateArray()) list.Add(Convert(x, type.GetGenericArguments()[0], root, assets));
                return list;
            }
            return JsonSerializer.Deserialize(v.GetRawText(), type);
        }

        /// <summary>Reads the plain material format: {"shader", "color": [r,g,b,a], "texture": "resource path"}.</summary>
        public static Material ReadMaterial(string json, string name, Func<string, Type, Object> assets)
        {
            using var doc = JsonDocument.Parse(json);
            var e = doc.RootElement;
            var m = new Material(Shader.Find(Str(e, "shader", "Standard"))) { name = Str(e, "name", name) };
            if (e.TryGetProperty("color", out var c)) m.color = (Color)Convert(c, typeof(Color), null, null);
            if (e.TryGetProperty("texture", out var t)) m.mainTexture = (assets ?? AssetResolver ?? ((p, ty) => Resources.Load(p, ty)))(t.GetString(), typeof(Texture2D)) as Texture;
            return m;
        }
    }
}
