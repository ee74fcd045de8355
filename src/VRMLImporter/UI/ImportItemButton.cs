/*
 * File entry in the browser: clicking asks Manager to parse the shared importPath folder plus the
 * file name shown, and passes that folder too.
 */
using UnityEngine;
using UnityEngine.UI;
using VRMLImporter.Core;

namespace VRMLImporter.UI
{
    public class ImportItemButton : MonoBehaviour
    {
        [SerializeField] public Text FileName;

        public void ImportModel()
        {
            Manager.Instance.TryParse(OpenFile.importPath + FileName.text,OpenFile.importPath);
        }
    }
}
