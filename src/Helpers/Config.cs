/*
 * Holds shared settings: two file names that ResetConfigs sets back to null, Unity storage paths,
 * the VRML import folder name, and the shader and shader property names used to build materials.
 */
using UnityEngine;

namespace Helpers
{
    public static class Config
    {
        public static string SaveFileName;

        public static string OpenFileName;
        
        /// <summary>
        /// Each path property reads Unity's path on every access and appends a slash, so a file
        /// name can be joined straight on.
        /// </summary>
        public static string PersistentStoragePath => Application.persistentDataPath + "/";
        
        public static string DataPath => Application.dataPath + "/";
        
        public static string StreamingAssetsPath => Application.streamingAssetsPath + "/";
        
        public const string ImportDirectory = "Samples VRML files/";

        public static void ResetConfigs()
        {
            SaveFileName = null;
            OpenFileName = null;
        }

        public const string SpecularMaterial = "Specular";
        
        public const string TransparentSpecularMaterial = "Transparent/Specular";
        
        public const string CutoutShader = "Transparent/Cutout/Specular";
        
        public const string Shininess = "_Shininess";
        
        public const string SpecularColor = "_SpecColor";
        
        public const float DefaultShininess = 0.01f;
    }
}
