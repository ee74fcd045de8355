/*
 * Lists the licence holder's cloud-stored projects and builds one load button per project.
 * showCloudUi opens the panel, builds the list URL from the licence key and starts FetchFileNames.
 * That coroutine clears the old buttons, downloads a comma-separated list of file names, and
 * creates a button for each one with its download URL. If no buttons are created, the no-project
 * text is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;

public class S_ZENRILIO_CloudProjects : MonoBehaviour
{
    public GameObject BtnLoadCloudProjectPrefab;
    public GameObject cloudProjectsUi;
    public GameObject contentUi;
    public GameObject noProjectText;

    public string listFileUrl;

    public TextMeshProUGUI cloudUrlUiText;

    void Start()
    {
        cloudProjectsUi.SetActive(false);
        noProjectText.SetActive(false);
    }

    void Update()
    {

    }

    public void showCloudUi()
    {
        cloudProjectsUi.SetActive(true);

        // Each call rebuilds the URL from the current licence key, so a key change is picked up
        // the next time the panel opens.
        listFileUrl = "https://projects-service.example/cloud/list_files.php?id=" + S_ZENRILIO_IVR_CFG.licenceKey;

        // The fetch runs as a coroutine, so the panel appears first and the buttons arrive when
        // the response comes back.
        StartCoroutine(FetchFileNames());

        cloudUrlUiText.text = "https://projects-service.example/cloud/?id=" + S_ZENRILIO_IVR_CFG.licenceKey;

    }

    public void hideCloudUi()
    {
        cloudProjectsUi.SetActive(false);
    }



    IEnumerator FetchFileNames()
    {
        // Hide no project text
        noProjectText.SetActive(false);

        // destroy UI childs first
        foreach (Transform child in contentUi.transform){
         // childs
        Destroy(child.gameObject); }
        

        using (UnityWebRequest www = UnityWebRequest.Get(listFileUrl))
        {
            // Request and wait for the desired page.
            yield return www.SendWebRequest();

            // On an error no buttons are created, so the empty-list check below also shows the
            // no-project text.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(www.error);
            }
            else
            {

                // list file names from cloud folder
                string[] fileNames = www.downloadHandler.text.Split(new Char[] { ',' },StringSplitOptions.RemoveEmptyEntries);
                // loop for each file
                foreach(string fileName in fileNames)
                {
                    // Split drops empty entries, so "a,,b," gives two buttons, "a" and "b", and an
                    // empty reply gives none.
                    Debug.Log("File Name: " + fileName);
                   // btn in UI
                    GameObject BtnCloud = Instantiate(BtnLoadCloudProjectPrefab, contentUi.transform);
                    // set text button to file name
                    BtnCloud.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = fileName;
                    // set url customized to this project file
                    BtnCloud.GetComponent<S_ZENRILIO_BtnLoadFrom2020ISGLTFCloud>().fileUrl = "https://projects-service.example/cloud/projects/"+ S_ZENRILIO_IVR_CFG.licenceKey + "/" + fileName;
                }
            }
        }

        // if no project
        if (contentUi.transform.childCount == 0) {
            // Runs after the request has been awaited, by which point the old buttons destroyed
            // earlier are gone, so the count covers only new buttons.
            noProjectText.SetActive(true);
            }
    }
}
