// Stand-in for UnityGLTF (runtime glTF importer): loads a .gltf/.glb through SharpGLTF.Core (the TriLib stand-in's reading)
// into a GameObject tree under the importer's scene parent, written from the scripts' calls.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityGLTF.Loader;

namespace UnityGLTF.Loader
{
    public interface ILoader
    {
        string RootDirectory { get; }
    }

    /// <summary>Finds the file and the files it names in one folder.</summary>
    public class FileLoader : ILoader
    {
        public string RootDirectory { get; }
        public FileLoader(string rootDirectoryPath) { RootDirectory = rootDirectoryPath; }
    }
}

namespace UnityGLTF
{
    /// <summary>The component that runs the importer's work on the loop.</summary>
    public class AsyncCoroutineHelper : MonoBehaviour { }

    public static class URIHelper
    {
        /// <summary>The folder part of a path or URL, without the trailing separator.</summary>
        public static string GetDirectoryName(string uri)
        {
            int cut = Math.Max(uri.LastIndexOf('/'), uri.LastIndexOf('\\'));
            return cut < 0 ? "" : uri.Substring(0, cut);
        }
    }

    public class GLTFSceneImporter : IDisposable
    {
        public enum ColliderType { None, Box, Mesh, MeshConvex }

        readonly string fileName;
        readonly ILoader loader;
        public Transform SceneParent { get; set; }
        public ColliderType Collider { get; set; }
        public int MaximumLod { get; set; } = 300;
        public int Timeout { get; set; } = 8;
        public bool IsMultithreaded { get; set; } = true;
        public string CustomShaderName { get; set; }
        /// <summary>The scene object made by the last load.</summary>
        public GameObject LastLoadedScene { get; private set; }

        public GLTFSceneImporter(string gltfFileName, ILoader externalDataLoader, AsyncCoroutineHelper asyncCoroutineHelper)
        {
            fileName = gltfFileName;
            loader = externalDataLoader;
        }

        /// <summary>Reads the file (on a worker when there is a loop) and builds the scene under SceneParent on the loop's
        /// thread; mesh colliders when Collider is Mesh. A missing or broken file throws.</summary>
        public async Task LoadSceneAsync(int sceneIndex = -1, bool showSceneObj = true, Action<GameObject> onLoadComplete = null)
        {
            string path = Path.Combine(loader.RootDirectory, fileName);
            var data = SynchronizationContext.Current == null || !IsMultithreaded ? TriLib.GltfReader.Read(path) : await Task.Run(() => TriLib.GltfReader.Read(path));
            var options = TriLib.AssetLoaderOptions.CreateInstance();
            options.GenerateMeshColliders = Collider == ColliderType.Mesh || Collider == ColliderType.MeshConvex;
            LastLoadedScene = TriLib.ModelBuilder.Build(data, options, SceneParent != null ? SceneParent.gameObject : null);
            LastLoadedScene.SetActive(showSceneObj);
            onLoadComplete?.Invoke(LastLoadedScene);
        }

        public void Dispose() { }
    }
}
