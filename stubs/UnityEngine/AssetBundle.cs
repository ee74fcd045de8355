// Stand-in for UnityEngine.AssetBundle, written from the scripts' calls. A bundle file is a zip of plain entries whose
// entry path is the asset path, e.g. "assets/materials/oak.mat":
//   <name>.prefab  a JSON prefab (the PrefabReader format of Resources.cs) -> GameObject
//   <name>.mat     a JSON material -> Material
//   <name>.png/.jpg/.jpeg  an image -> Texture2D (or a Sprite when a type with a static Create(Texture2D, Rect, Vector2) is asked)
//   <SceneName>.scene  a scene: a JSON prefab tree whose root is only a holder, its children become the scene's root objects.
// GetAllAssetNames gives the entry paths lower-cased, scenes apart (GetAllScenePaths, as "<path>.unity"). LoadAsset takes the
// full path or the file name, with or without extension, case-insensitive. A {"resource"} or "texture" reference inside an entry
// is looked up in the same bundle first, then in the other loaded bundles, then in Resources. The bundle's name is its file name;
// a second bundle of the same name can't load while the first is loaded. Loaded assets are assets (not in a scene) and are
// listed in Resources.Loaded. Requests complete at once, on the calling (loop's) thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
        internal void Done() { Complete(); }
    }

    public sealed class AssetBundleRequest : ResourceRequest
    {
        public Object[] allAssets { get; internal set; }
    }

    public sealed class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        static Func<string, Action> sceneSource;
        static readonly string[] images = { ".png", ".jpg", ".jpeg" };
        readonly Dictionary<string, (string path, byte[] data)> entries = new Dictionary<string, (string, byte[])>();
        readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        AssetBundle() { }

        internal static void ResetAll() { loaded.Clear(); }

        public bool isStreamedSceneAssetBundle { get { return entries.Keys.Any(IsScene); } }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            try
            {
                using var zip = ZipFile.OpenRead(path);
                foreach (var e in zip.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    using var s = e.Open(); using var ms = new MemoryStream();
                    s.CopyTo(ms);
                    string p = e.FullName.Replace('\\', '/');
                    bundle.entries[p.ToLowerInvariant()] = (p, ms.ToArray());
                }
            }
            catch (Exception)
            {
                Debug.LogError("Unable to read header from archive file: " + path);
                Debug.LogError("Failed to read data for the AssetBundle '" + bundle.name + "'.");
                return null;
            }
            if (loaded.Any(b => string.Equals(b.name, bundle.name, StringComparison.OrdinalIgnoreCase)))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            loaded.Add(bundle);
            if (sceneSource == null || SceneManager.ExtraSceneSource != sceneSource)
            {
                var previous = SceneManager.ExtraSceneSource;
                sceneSource = n => SceneBuilder(n) ?? previous?.Invoke(n);
                SceneManager.ExtraSceneSource = sceneSource;
            }
            return bundle;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            r.Done();
            return r;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var b in loaded.ToList()) b.Unload(unloadAllObjects);
        }

        /// <summary>Unloads the bundle (it then reads as null); with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            if (unloadAllLoadedObjects)
                foreach (var o in cache.Values) { Resources.Loaded.Remove(o); if (o) o.DestroyNow(); }
            cache.Clear();
            destroyed = true;
        }

        static bool IsScene(string path) { return path.EndsWith(".scene"); }
        static string Ext(string path) { return Path.GetExtension(path); }
        IEnumerable<string> AssetPaths { get { return entries.Keys.Where(p => !IsScene(p)).OrderBy(p => p, StringComparer.Ordinal); } }

        public string[] GetAllAssetNames() { return AssetPaths.ToArray(); }
        public string[] GetAllScenePaths() { return entries.Where(e => IsScene(e.Key)).Select(e => Path.ChangeExtension(e.Value.path, ".unity")).ToArray(); }
        public bool Contains(string name) { return Find(name, typeof(Object)) != null; }

        static bool Fits(string path, Type type)
        {
            string ext = Ext(path);
            if (ext == ".prefab") return type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type);
            if (ext == ".mat") return type.IsAssignableFrom(typeof(Material));
            if (images.Contains(ext)) return type.IsAssignableFrom(typeof(Texture2D)) || SpriteCreate(type) != null;
            return false;
        }
        static System.Reflection.MethodInfo SpriteCreate(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) ? type.GetMethod("Create", new[] { typeof(Texture2D), typeof(Rect), typeof(Vector2) }) : null;
        }

        string Find(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string n = name.Replace('\\', '/').ToLowerInvariant();
            return AssetPaths.FirstOrDefault(p => (p == n || Path.GetFileName(p) == n || Path.GetFileNameWithoutExtension(p) == n) && Fits(p, type));
        }

        Object Resolve(string name, Type type)
        {
            var here = Load(Find(name, type), type);
            if (here != null) return here;
            foreach (var b in loaded.Where(b => b != this).ToList()) { var o = b.Load(b.Find(name, type), type); if (o != null) return o; }
            return Resources.Load(name, type);
        }

        Object Load(string path, Type type)
        {
            if (path == null) return null;
            string ext = Ext(path);
            bool sprite = images.Contains(ext) && !type.IsAssignableFrom(typeof(Texture2D));
            string key = sprite ? path + "|" + type.FullName : path;
            if (cache.TryGetValue(key, out var hit) && hit) return Pick(hit, type);
            string shortName = Path.GetFileNameWithoutExtension(entries[path].path);
            Object result;
            if (ext == ".prefab")
            {
                var go = PrefabReader.Read(Text(path), Resolve);
                go.name = shortName;
                result = go;
            }
            else if (ext == ".mat") result = PrefabReader.ReadMaterial(Text(path), shortName, Resolve);
            else if (sprite)
            {
                var tex = (Texture2D)Load(path, typeof(Texture2D));
                result = (Object)SpriteCreate(type).Invoke(null, new object[] { tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f) });
                if (result == null) return null;
                result.name = shortName;
            }
            else { var tex = new Texture2D(2, 2) { name = shortName }; tex.LoadImage(entries[path].data); result = tex; }
            cache[key] = result;
            if (!Resources.Loaded.Contains(result)) Resources.Loaded.Add(result);
            return Pick(result, type);
        }
        static Object Pick(Object o, Type type)
        {
            return o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : o;
        }
        string Text(string path) { return Encoding.UTF8.GetString(entries[path].data); }

        bool Usable()
        {
            if (!destroyed) return true;
            Debug.LogError("The AssetBundle '" + name + "' has been unloaded.");
            return false;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type) { return Usable() ? Load(Find(name, type), type) : null; }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var o = LoadAsset(name, type);
            return Request(o == null ? new Object[0] : new[] { o });
        }

        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return (T[])LoadAllAssets(typeof(T)); }
        public Object[] LoadAllAssets(Type type)
        {
            var found = Usable() ? AssetPaths.Where(p => Fits(p, type)).Select(p => Load(p, type == typeof(Object) ? Natural(p) : type)).Where(o => o != null).ToList() : new List<Object>();
            return ToArray(type, found);
        }
        static Type Natural(string path) { string e = Ext(path); return e == ".prefab" ? typeof(GameObject) : e == ".mat" ? typeof(Material) : typeof(Texture2D); }
        public AssetBundleRequest LoadAllAssetsAsync() { return Request(LoadAllAssets()); }
        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object { return Request(LoadAllAssets(typeof(T))); }
        public AssetBundleRequest LoadAllAssetsAsync(Type type) { return Request(LoadAllAssets(type)); }

        static AssetBundleRequest Request(Object[] found)
        {
            var r = new AssetBundleRequest { asset = found.FirstOrDefault(), allAssets = found };
            r.Done();
            return r;
        }

        // ---- scenes: SceneManager.LoadScene(Async) of a scene held by a loaded bundle ----
        static Action SceneBuilder(string sceneName)
        {
            string n = sceneName.Replace('\\', '/').ToLowerInvariant();
            foreach (var b in loaded)
                foreach (var p in b.entries.Keys.Where(IsScene))
                    if (Path.GetFileNameWithoutExtension(p) == n || p == n || Path.ChangeExtension(p, ".unity") == n)
                        return () => b.BuildScene(p);
            return null;
        }

        /// <summary>Builds the scene's objects in the scene being loaded: a copy of the holder tree, whose children become roots.</summary>
        void BuildScene(string path)
        {
            var holder = PrefabReader.Read(Text(path), Resolve);
            var copy = (GameObject)Instantiate(holder);
            copy.transform.DetachChildren();
            copy.DestroyNow();
            holder.DestroyNow();
        }
    }
}
