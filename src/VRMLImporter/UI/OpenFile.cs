/*
 * Runs a file browser for VRML files. While enabled, it listens for "GoToDirectory" and fills the
 * scroll view with a button per subfolder and per .wrl file in the current folder. Disabling it
 * unsubscribes and destroys those buttons. The current folder lives in both the path field and the
 * static importPath, which ImportItemButton reads, so each navigation step updates both before
 * calling UpdateDirectory.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using VRMLImporter.Core;

namespace VRMLImporter.UI
{
    public class OpenFile : MonoBehaviour
    {
        [SerializeField] private ScrollRect _filesScrollView;
        [SerializeField] private ScrollRect _resultView;
        [SerializeField] private ResultField _resultViewPrefab;
        
        [SerializeField] private GameObject _filePrefab;
        
        [SerializeField] private GameObject _directoryPrefab;
        
        [SerializeField] private InputField _pathField;

        /// <summary>
        /// Set in Awake with no check, so with several OpenFile objects the last one to wake wins.
        /// </summary>
        private static OpenFile _instance;

        public static OpenFile Instance => _instance;

        public static string importPath ="";

        public void Awake()
        {
            _instance = this;
        }

        private void OnEnable()
        {
            EventManager<string>.StartListening("GoToDirectory",GoToDirectory);
            
            UpdateDirectory();
        }

        private void OnDisable()
        {
            EventManager<string>.StopListening("GoToDirectory",GoToDirectory);
            
            ClearTable();
        }

        public void UpdateDirectory()
        {
            var desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            var directory = new DirectoryInfo(Path.Combine(desktopPath,global::Helpers.Config.ImportDirectory));
            
            // Once importPath is set, the path field replaces the desktop default, and the old
            // buttons are cleared first.
            if (importPath != "")
            {
                ClearTable();
                
                directory = new DirectoryInfo(_pathField.text);
            }

            // A path that does not exist (typed in the field) falls back to the desktop default.
            if (!directory.Exists)
            {
                // CreateDirectory also returns an existing folder, so the default folder is made
                // on first use and reused after that.
                directory = Directory.CreateDirectory(Path.Combine(desktopPath,global::Helpers.Config.ImportDirectory));
            }

            // Writes the full path back, so the field and importPath hold the same text that later
            // navigation edits.
            _pathField.text = directory.FullName;
            importPath = _pathField.text;

            foreach (var folder in directory.GetDirectories())
            {
                var directoryButton = Instantiate(_directoryPrefab, _filesScrollView.content, false);
                directoryButton.GetComponent<DirectoryButton>().DirectoryName.text = folder.Name;
            }

            foreach (var file in directory.GetFiles())
            {
                // Only the exact extensions ".wrl" and ".WRL" are listed; mixed case such as
                // ".Wrl" is left out.
                if(file.Extension == ".wrl"|| file.Extension == ".WRL")
                {
                    var fileButton = Instantiate(_filePrefab, _filesScrollView.content, false);
                    fileButton.GetComponent<ImportItemButton>().FileName.text = file.Name;
                }
            }
        }

        /// <summary>
        /// Goes up one level only when the path has at least two of the platform's separators. The
        /// trailing separator is dropped, then everything after the new last one: "C:\a\b\" becomes
        /// "C:\a\" ("/a/b/" becomes "/a/"), and "C:\" is left as is.
        /// </summary>
        public void OutFromDirectory()
        {
            importPath = _pathField.text;
            
            if (importPath.LastIndexOf(Path.DirectorySeparatorChar) != importPath.IndexOf(Path.DirectorySeparatorChar))
            {
                importPath = importPath.Remove(importPath.LastIndexOf(Path.DirectorySeparatorChar));
                importPath = importPath.Substring(0, importPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);

                _pathField.text = importPath;
                
                UpdateDirectory();
            }
        }

        private void GoToDirectory(string dir)
        {
            // Relies on the field ending with the platform's separator, so "C:\a\" plus "b" gives "C:\a\b\".
            _pathField.text += dir + Path.DirectorySeparatorChar;
            importPath = _pathField.text;
            UpdateDirectory();
        }

        private void ClearTable()
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // the loop and each index stays valid.
            for (int i = 0; i < _filesScrollView.content.childCount; i++)
            {
                Destroy(_filesScrollView.content.GetChild(i).gameObject);
            }
        }

        public void ShowResult(string newResult)
        {
           // Each call adds a new entry and keeps the earlier results.
           var field = Instantiate(_resultViewPrefab, _resultView.content);

           field.SetText(newResult);
        }
    }
}
