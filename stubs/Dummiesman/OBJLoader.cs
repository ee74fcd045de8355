// Stand-in for Dummiesman's Runtime OBJ Importer: builds a GameObject from .obj text in a stream, through the TriLib
// stand-in's .obj reading (a material library named in the text is looked for in the working folder), written from the scripts' calls.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Dummiesman
{
    public class OBJLoader
    {
        /// <summary>Reads the stream's text at once: one child per o/g group, a sub-mesh per usemtl. Text with no
        /// vertex or a line that cannot be read throws.</summary>
        public GameObject Load(Stream input)
        {
            var data = TriLib.ObjReader.Read(Lines(new StreamReader(input)), "WavefrontObject.obj", Directory.GetCurrentDirectory());
            return TriLib.ModelBuilder.Build(data, TriLib.AssetLoaderOptions.CreateInstance(), null);
        }

        static IEnumerable<string> Lines(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null) yield return line;
        }
    }
}
