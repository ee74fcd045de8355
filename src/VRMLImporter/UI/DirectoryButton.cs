/*
 * Folder entry in the file browser: clicking raises the one-string "GoToDirectory" event with the
 * folder name shown, which OpenFile handles.
 */
using UnityEngine;
using UnityEngine.UI;
using VRMLImporter.Core;

namespace VRMLImporter.UI
{
    public class DirectoryButton : MonoBehaviour
    {
        [SerializeField] public Text DirectoryName;

        public void GoToDirectory()
        {
            EventManager<string>.Trigger("GoToDirectory", DirectoryName.text);
        }
    }
}
