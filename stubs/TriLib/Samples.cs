// Stand-in for the TriLib sample dialogs that the scripts call (file dialog, error dialog, animation window): the file
// dialog prints its title and reads the chosen path as one line from standard input (no line or an empty one is a
// cancel), written from the scripts' calls.
using System;
using System.IO;
using UnityEngine;

namespace TriLib.Samples
{
    public enum ItemType { ParentDirectory, Directory, File }

    public delegate void FileOpenEventHandle(string filename);

    public class FileOpenDialog
    {
        static FileOpenDialog instance;
        public static FileOpenDialog Instance { get { return instance ?? (instance = new FileOpenDialog()); } }

        FileOpenEventHandle pending;
        public string Title { get; set; } = "";
        public string Filter { get; set; } = "*.*";
        public string Directory { get; set; } = Environment.CurrentDirectory;

        /// <summary>Prints the title and reads a path; a relative one is taken from Directory.</summary>
        public void ShowFileOpenDialog(FileOpenEventHandle onFileOpen)
        {
            pending = onFileOpen;
            string line = PygmyMonkey.FileBrowser.FileBrowser.Ask(Title);
            if (line == null) { pending = null; return; }
            HandleEvent(ItemType.File, line);
        }

        /// <summary>An item picked in the dialog: a directory is entered, a file ends the dialog with its path.</summary>
        public void HandleEvent(ItemType itemType, string filename)
        {
            switch (itemType)
            {
                case ItemType.ParentDirectory: Directory = Path.GetDirectoryName(Directory) ?? Directory; break;
                case ItemType.Directory: Directory = Path.Combine(Directory, filename); break;
                default:
                    var done = pending; pending = null;
                    done?.Invoke(Path.Combine(Directory, filename));
                    break;
            }
        }
    }

    public class ErrorDialog
    {
        static ErrorDialog instance;
        public static ErrorDialog Instance { get { return instance ?? (instance = new ErrorDialog()); } }
        public string Text { get; private set; } = "";
        public void ShowDialog(string text) { Text = text; Debug.LogError(text); }
    }

    public class AssetLoaderWindow
    {
        static AssetLoaderWindow instance;
        public static AssetLoaderWindow Instance { get { return instance ?? (instance = new AssetLoaderWindow()); } }
        /// <summary>The animation last picked in the list; the stand-in loads no animation to play.</summary>
        public string SelectedAnimation { get; private set; }
        public void HandleEvent(string animationName) { SelectedAnimation = animationName; Debug.Log("Animation selected: " + animationName); }
    }
}
