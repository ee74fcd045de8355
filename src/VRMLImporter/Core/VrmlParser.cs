/*
 * Runs the library's VRML 97 parser on a file without blocking Unity's main thread. Parse raises
 * Manager's Parsing flag, and LoadScene opens the file read-only, tokenizes it and runs the parse
 * on the thread pool. The stream stays open until that work ends because the await sits inside the
 * using block. Exceptions reach Manager.TryParse.
 */
using Graph3D.Vrml;
using Graph3D.Vrml.Parser;
using Graph3D.Vrml.Tokenizer;
using System.IO;
using System.Threading.Tasks;

namespace VRMLImporter.Core
{
    public class VrmlParser
    {
        public async Task<VrmlScene> Parse(string path)
        {
            Manager.Instance.Parsing = true;
            return await LoadScene(path);
        }

        private async Task<VrmlScene> LoadScene(string path)
        {
            Vrml97Tokenizer tokenizer;
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                tokenizer = new Vrml97Tokenizer(stream);
                // Create and use the parser
                Graph3D.Vrml.Parser.VrmlParser parser = new Graph3D.Vrml.Parser.VrmlParser(tokenizer);
                VrmlScene scene = new VrmlScene();
                await Task.Run(() => parser.Parse(scene));
                return scene;
            }
        }
    }
}
