// Stand-in for TriLib (runtime model loader): loads .obj with its .mtl, .dae (COLLADA 1.4) and .gltf/.glb (through
// SharpGLTF.Core) into a GameObject tree with meshes and materials, written from the scripts' calls.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace TriLib
{
    [Flags]
    public enum AssimpPostProcessSteps
    {
        Nothing = 0, CalcTangentSpace = 1, JoinIdenticalVertices = 1 << 1, MakeLeftHanded = 1 << 2, Triangulate = 1 << 3,
        GenNormals = 1 << 4, ValidateDataStructure = 1 << 5, RemoveRedundantMaterials = 1 << 6, SortByPType = 1 << 7,
        FindInvalidData = 1 << 8, GenUvCoords = 1 << 9, FindInstances = 1 << 10, OptimizeMeshes = 1 << 11, FlipWindingOrder = 1 << 12
    }

    /// <summary>What the loader builds. Scale, RotationAngles, GenerateMeshColliders, DontLoadMaterials,
    /// UseStandardSpecularMaterial and ApplyAlphaMaterials change the result; the others are kept as set.</summary>
    public class AssetLoaderOptions
    {
        public bool DontLoadCameras;
        public bool DontLoadMaterials;
        public bool DontLoadLights;
        public bool AddAssetUnloader;
        public bool UseStandardSpecularMaterial;
        public bool CombineMeshes;
        public bool GenerateMeshColliders;
        public bool UseCutoutMaterials;
        public bool ApplyAlphaMaterials;
        public bool AutoPlayAnimations;
        public Vector3? RotationAngles;
        public float Scale = 1f;
        public AssimpPostProcessSteps PostProcessSteps = AssimpPostProcessSteps.MakeLeftHanded | AssimpPostProcessSteps.Triangulate
            | AssimpPostProcessSteps.GenNormals | AssimpPostProcessSteps.FlipWindingOrder;

        public static AssetLoaderOptions CreateInstance() { return new AssetLoaderOptions(); }
    }

    public enum AssetAdvancedPropertyClassNames { CalculateNormalsMaxSmoothingAngle, CalculateTangentsMaxSmoothingAngle }

    public class AssetAdvancedConfig
    {
        public AssetAdvancedPropertyClassNames ClassName;
        public float FloatValue;
        public static AssetAdvancedConfig CreateConfig(AssetAdvancedPropertyClassNames className, float value)
        {
            return new AssetAdvancedConfig { ClassName = className, FloatValue = value };
        }
    }

    public delegate void ObjectLoadedHandle(GameObject loadedGameObject);

    public abstract class AssetLoaderBase : IDisposable
    {
        /// <summary>The extensions that load, as "*.ext;" items.</summary>
        public static string GetSupportedFileExtensions() { return "*.obj;*.dae;*.gltf;*.glb;"; }

        /// <summary>Reads the file into plain data: no engine object is made here, so it may run off the loop.</summary>
        internal static ModelData Read(string filename)
        {
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename)) throw new FileNotFoundException("TriLib: file not found: " + filename, filename);
            switch (Path.GetExtension(filename).ToLowerInvariant())
            {
                case ".obj": return ObjReader.Read(filename);
                case ".dae": return DaeReader.Read(filename);
                case ".gltf": case ".glb": return GltfReader.Read(filename);
                default: throw new NotSupportedException("TriLib: unsupported file format: " + Path.GetExtension(filename));
            }
        }

        public virtual void Dispose() { }
    }

    public class AssetLoader : AssetLoaderBase
    {
        /// <summary>Loads at once; a missing, unsupported or broken file throws.</summary>
        public GameObject LoadFromFile(string filename, AssetLoaderOptions options = null, GameObject wrapperGameObject = null)
        {
            return ModelBuilder.Build(Read(filename), options ?? AssetLoaderOptions.CreateInstance(), wrapperGameObject);
        }
    }

    public class AssetLoaderAsync : AssetLoaderBase
    {
        /// <summary>Reads the file on a worker and builds the objects on the loop's thread, where the callback runs;
        /// on an error the error is logged and the callback gets null. Without a loop it loads at once.</summary>
        public void LoadFromFile(string filename, AssetLoaderOptions options = null, GameObject wrapperGameObject = null, ObjectLoadedHandle onAssetLoaded = null)
        {
            options = options ?? AssetLoaderOptions.CreateInstance();
            var context = SynchronizationContext.Current;
            if (context == null)
            {
                Finish(() => Read(filename), options, wrapperGameObject, onAssetLoaded);
                return;
            }
            Task.Run(() => Read(filename)).ContinueWith(t => context.Post(_ => Finish(() => t.GetAwaiter().GetResult(), options, wrapperGameObject, onAssetLoaded), null));
        }

        static void Finish(Func<ModelData> data, AssetLoaderOptions options, GameObject wrapper, ObjectLoadedHandle onLoaded)
        {
            GameObject loaded = null;
            try { loaded = ModelBuilder.Build(data(), options, wrapper); }
            catch (Exception e) { Debug.LogError(e.Message); }
            onLoaded?.Invoke(loaded);
        }
    }

    public static class FileUtils
    {
        public static string GetShortFilename(string filename) { return Path.GetFileName(filename); }
    }
}

namespace TriLib.Extras
{
    [Serializable]
    public class BoneRelationship
    {
        public string HumanBone;
        public string BoneName;
        public bool Optional;
        public BoneRelationship(string humanBone, string boneName, bool optional) { HumanBone = humanBone; BoneName = boneName; Optional = optional; }
    }
}
