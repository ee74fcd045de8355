/*
 * Builds the showcase list from the files in the persistent-data showcase folder. Start creates
 * the folder if it is missing and shows the menu button only when the folder holds any file. It
 * then fills content with one item per file that has no extension and no "StandaloneWindows" in
 * its name, labelled and named by that file name.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using VRTK;
using UnityEngine.UI;
using TMPro;

public class S_ZENRILIO_SHOWCASE_MENU_UI : MonoBehaviour {

    public GameObject showcase_menu_button;

    public GameObject content;
    public GameObject showcase_item_menu;

    public int assetBundleCountInFolder;

    // Use this for initialization
    void Start () {
        if (!Directory.Exists(Application.persistentDataPath + "/showcase/")) {
            Directory.CreateDirectory(Application.persistentDataPath + "/showcase/");
        }

        var directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/showcase/");
        // This counts every file, manifests included, so the button can show even when no file
        // passes the item filter.
        if (directoryInfo.GetFiles("*.*").Length != 0) {
            showcase_menu_button.SetActive(true);
        } else {
            showcase_menu_button.SetActive(false);
        }

        create_showcase_menu();
    }

    void create_showcase_menu() {
        // Existing children are destroyed first so that a rebuild does not duplicate items;
        // Destroy takes effect at the end of the frame.
        foreach (Transform child in content.transform) {
            Destroy(child.gameObject);
        }

        var directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/showcase/");
        FileInfo[] Files = directoryInfo.GetFiles("*.*");

        foreach (FileInfo file in Files) {
            if ((file.Extension == "") && (file.Extension != ".manifest") && (file.Extension != ".version") && (!file.Name.Contains("StandaloneWindows"))) {
                assetBundleCountInFolder++;
                GameObject showcase_element = Instantiate(showcase_item_menu);
                showcase_element.transform.SetParent(content.transform);
                showcase_element.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = file.Name;
                showcase_element.name = file.Name;
                // The scale is reset to 1 because SetParent keeps world scale by default, which
                // would leave the item scaled to offset the content's scale.
                showcase_element.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

	// Update is called once per frame
	void Update () {
	
	}

}
