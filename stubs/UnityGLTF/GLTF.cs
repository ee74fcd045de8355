// Stand-in for UnityGLTF's glTF serialization library (namespaces GLTF, GLTF.Schema, GLTF.Extensions): the scripts
// import these namespaces and call none of their members; the reading is done through SharpGLTF.Core (TriLib/GltfReader.cs).
namespace GLTF { internal static class Serialization { } }
namespace GLTF.Schema { internal static class Schema { } }
namespace GLTF.Extensions { internal static class Extensions { } }
