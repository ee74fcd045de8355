// Stand-in for PygmyMonkey's file browser: the dialog prints its title and reads the chosen path as one line from
// standard input (no line or an empty one is a cancel), written from the scripts' calls.
using System;

namespace PygmyMonkey.FileBrowser
{
    public static class FileBrowser
    {
        /// <summary>Asks for one file; the callback gets (canceled, path), as the scripts expect.</summary>
        public static void OpenFilePanel(string title, string startPath, string[] extensions, string buttonName, Action<bool, string> onDone)
        {
            string path = Ask(title);
            onDone?.Invoke(path == null, path);
        }

        internal static string Ask(string title)
        {
            Console.WriteLine(title);
            string line = Console.In.ReadLine();
            line = line?.Trim().Trim('"');
            return string.IsNullOrEmpty(line) ? null : line;
        }
    }
}
