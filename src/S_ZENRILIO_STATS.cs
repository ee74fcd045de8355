/*
 * Records project sessions in the local projects table, shows them as a list of text rows, and
 * sends unsynced rows to a remote server. insertNewProject adds a row stamped with the current
 * time, and a repeating timer then adds updateProjectTime seconds to that row until
 * cancelUpdateCurrentProjectTime stops it. Every later update finds the row by its date string, so
 * currentProjectDate ties the timer, the user and tag edits and the sync marker to one row.
 * Syncing walks the cached projectsList, so a refresh must have run first; each successful request
 * marks its row Synced and reloads the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.XR;
using SimpleSQL;

public class S_ZENRILIO_STATS : MonoBehaviour
{
    /// <summary>
    /// Cached result of the last query; syncing reads this cache, so it only knows rows as of the
    /// last refresh.
    /// </summary>
    List<Projects_stats_list> projectsList = new List<Projects_stats_list>();
    public SimpleSQLManager dbManager;
    public GameObject projectInfoUIPrefab;
    public GameObject contentUI;
    public Text projectReferenceInputFieldText;
    public string currentProjectDate;
    public string currentProjectName;
    public int currentProjectTime;
    public bool projectIsRunning;
    /// <summary>
    /// Used both as the timer interval and as the number of seconds added to projectTime on each
    /// tick.
    /// </summary>
    public int updateProjectTime = 30; // Seconde
    public S_ZENRILIO_PROJECT_STATS_DETAILS S_ZENRILIO_PROJECT_STATS_DETAILS;

    void Start()
    {
        updateStatsUIResult();
        // Five is the same starting count that insertNewProject sets for each new project.
        currentProjectTime = 5;
    }


    public void updateStatsUIResult()
    {
        projectsList.Clear();
        projectsList = dbManager.Query<Projects_stats_list>("SELECT W.date, W.client, W.licenceKeyName, W.projectName, W.projectExtension, W.projectTime, W.clientSatisfaction, W.projectConcepteur, W.Synced FROM projects W ORDER BY W.date DESC");
        // Old rows are destroyed first so that repeated refreshes do not stack duplicate entries.
        foreach (Transform child in contentUI.transform)
            Destroy(child.gameObject);

        foreach (Projects_stats_list projectsItem in projectsList)
        {
            GameObject go = Instantiate(projectInfoUIPrefab);
            go.transform.SetParent(contentUI.transform);
            // The prefab's first child must carry a Text component, which receives the whole
            // summary line.
            go.transform.GetChild(0).GetComponent<Text>().text = "Date : " + projectsItem.date + " - Nom du projet : " + projectsItem.projectName + " - Temps d'ouverture : " + projectsItem.projectTime.ToString() + " secondes - Tag : " + projectsItem.clientSatisfaction.ToString() + " - Concepteur : " + projectsItem.projectConcepteur.ToString() + " - Synced : " + projectsItem.Synced + "\n";
        }

        // Update Size Content
        contentUI.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, projectsList.Count*35);
    }

    public void insertNewProject(string name, string projectExtension)
    {
        currentProjectName = name;
        // The timestamp has second resolution, and later updates locate the row by this exact
        // string.
        string projectDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        currentProjectDate = projectDate;
        currentProjectTime = 5;
        projectIsRunning = true;
        string query = "INSERT INTO projects (date, client, licenceKeyName, projectName, projectExtension, projectTime, clientSatisfaction, projectConcepteur, Synced) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)";
        // The insert runs inside a transaction that is committed before the list is reloaded.
        dbManager.BeginTransaction();
        // Satisfaction starts as "0", the designer as the text "null", and Synced as "false", the
        // value the sync filter looks for.
        dbManager.Execute(query, projectDate, S_ZENRILIO_IVR_CFG.client, S_ZENRILIO_IVR_CFG.licenceKeyName, currentProjectName, projectExtension, currentProjectTime, "0", "null" , "false");
        dbManager.Commit();
        updateStatsUIResult();
        // With zero delay the first tick runs at once, so projectTime goes from 5 to 35
        // immediately and to 65 thirty seconds later.
        InvokeRepeating("updateCurrentProjectTime", 0, updateProjectTime); // Repeat at every updateProjectTime seconds
    }

    public void updateCurrentProjectTime()
    {
        // Skips the update until a project date has been recorded.
        if (currentProjectDate != "")
        {
            // Adds the full interval on each tick rather than measuring the time actually elapsed.
            currentProjectTime = currentProjectTime + updateProjectTime;
            string query = "UPDATE projects SET projectTime = ? WHERE date = ?";
            dbManager.Execute(query, currentProjectTime, currentProjectDate);
        }
    }

    public void cancelUpdateCurrentProjectTime()
    {
        CancelInvoke("updateCurrentProjectTime");
        updateStatsUIResult();
    }

    public void updateCurrentProjectUser()
    {
        if (currentProjectDate != "")
        {
            string query = "UPDATE projects SET projectConcepteur = ? WHERE date = ?";
            dbManager.Execute(query, S_ZENRILIO_PROJECT_STATS_DETAILS.selectedUsername, currentProjectDate);

            query = "UPDATE projects SET clientSatisfaction = ? WHERE date = ?";
            dbManager.Execute(query, S_ZENRILIO_PROJECT_STATS_DETAILS.selectedTag, currentProjectDate);

            string currentProjectReferenceText = projectReferenceInputFieldText.text;
            // The reference is appended to currentProjectName rather than to the stored name, so
            // "Plan" with "A12" becomes "Plan - Client: A12" and a repeat call does not stack
            // suffixes.
            if(projectReferenceInputFieldText.text != "") {
                query = "UPDATE projects SET projectName = ? WHERE date = ?";
                dbManager.Execute(query, currentProjectName + " - Client: " + currentProjectReferenceText, currentProjectDate);
            }
        }
        // The list is refreshed even when the guard skipped every update.
        updateStatsUIResult();
    }

    public void syncedProjectToRemoteDatabase() {
        // Each unsynced row starts its own coroutine, so the requests run concurrently.
        foreach (Projects_stats_list projectsItem in projectsList)
        {
                if(projectsItem.Synced == "false") {
                    StartCoroutine(syncedProjectToRemoteDatabaseRoutine(projectsItem.date, projectsItem.client, projectsItem.licenceKeyName, projectsItem.projectName, projectsItem.projectExtension, projectsItem.projectTime, projectsItem.clientSatisfaction, projectsItem.projectConcepteur));
                }
        }
    }

    internal static string escapeUrlValue(string value)
    {
        // A null becomes an empty string; any other value is percent-encoded so that characters
        // like &, = or spaces cannot break the query string.
        return value == null ? "" : Uri.EscapeDataString(value);
    }

    public IEnumerator syncedProjectToRemoteDatabaseRoutine(string date, string client, string licenceKeyName, string projectName, string projectExtension, int projectTime, string clientSatisfaction, string projectConcepteur)
    {
        // The integer duration needs no escaping, and the server's parameter names differ from the
        // columns, with projectDuration and projectTag.
        string syncUrl = "http://www.sync-server.example/sync/syncproject.php?date=" + escapeUrlValue(date) + "&client=" + escapeUrlValue(client) + "&licenceKeyName=" + escapeUrlValue(licenceKeyName) + "&projectName=" + escapeUrlValue(projectName) + "&projectExtension=" + escapeUrlValue(projectExtension) + "&projectDuration=" + projectTime + "&gps=" + escapeUrlValue(S_ZENRILIO_IVR_CFG.location) + "&projectConcepteur=" + escapeUrlValue(projectConcepteur) + "&projectTag=" + escapeUrlValue(clientSatisfaction);
        Debug.Log(syncUrl);
        using (UnityWebRequest request = UnityWebRequest.Get(syncUrl))
        {
            request.downloadHandler = new DownloadHandlerBuffer();
            // The coroutine pauses here until the response arrives.
            yield return request.SendWebRequest();
            if (!request.isNetworkError && !request.isHttpError)
            {
                if (request.downloadHandler.text.StartsWith("Query failed:")) {
                    Debug.Log("Problem : " + request.downloadHandler.text);
                }
                else if (request.downloadHandler.text == "success") {
                    setProjectSyncedStatus(date);
                }
            }
            else {
                // On network or HTTP errors the row stays unsynced and the error text is logged.
                Debug.Log(request.error);
            }
        }
    }

    public void setProjectSyncedStatus(string date)
    {
        string query = "UPDATE projects SET Synced = ? WHERE date = ?";
        // Every row whose date equals this string is marked, and the reload keeps the cache and UI
        // in step.
        dbManager.Execute(query, "true", date);
        updateStatsUIResult();
    }
}
