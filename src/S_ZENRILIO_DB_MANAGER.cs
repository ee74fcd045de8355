/*
 * Reports project activity to a web service through GET requests whose query values come from the
 * caller and from S_ZENRILIO_IVR_CFG. Start records the device identifier and a fixed serial.
 * DBaddImportedProject runs its request as a coroutine and waits for the reply before logging.
 * DBupdateProjectTime sends its request directly without waiting.
 */
using System.Collections;
using UnityEngine;

public class S_ZENRILIO_DB_MANAGER : MonoBehaviour
{
    public string systemUserName;
    public string systemMachineName;
    public string systemUniqueIdentifier;
    public string systemUniqueIdentifierRequested;
    public string client;
    public string clientLicenceDescription;
    public string serial;

    void Start()
    {
        // Read once at Start; this class reads it nowhere else.
        systemUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        serial = "1234567890";
    }

    void Update()
    {

    }

    // add imported project in database
    public void DBaddImportedProject(string importedModelDateTime, string projectName, string projectExtension)
    {
        // Returns as soon as the coroutine starts; the caller gets no success or failure result.
        StartCoroutine(DBaddImportedProjectRoutine(importedModelDateTime, projectName, projectExtension));
    }

    IEnumerator DBaddImportedProjectRoutine(string importedModelDateTime, string projectName, string projectExtension)
    {
        // Every query value goes through escapeUrlValue, so spaces or & in a project name stay
        // inside their own parameter.
        string requestURL = "http://www.projects-service.example/service/service-addproject.php?date=" + S_ZENRILIO_STATS.escapeUrlValue(importedModelDateTime) + "&client=" + S_ZENRILIO_STATS.escapeUrlValue(S_ZENRILIO_IVR_CFG.client) + "&licenceKeyName=" + S_ZENRILIO_STATS.escapeUrlValue(S_ZENRILIO_IVR_CFG.licenceKeyName) + "&projectName=" + S_ZENRILIO_STATS.escapeUrlValue(projectName) + "&projectExtension=" + S_ZENRILIO_STATS.escapeUrlValue(projectExtension);
        Debug.Log("requestURL = " + requestURL);

        WWW webRequest = new WWW(requestURL);
        // Suspends the coroutine until the request finishes, so error reflects the real outcome.
        yield return webRequest;

        if (webRequest.error != null)
        {
            Debug.Log("Save request error: " + webRequest.error);
        }
        else
        {
            Debug.Log(webRequest.ToString());
        }
    }

    // update time spent on project in database
    public void DBupdateProjectTime(string importedModelDateTime, string projectName, string projectTime)
    {
        // projectTime is added as given, without escapeUrlValue, so it must already be URL-safe.
        string requestURL = "http://www.projects-service.example/service/service-updateprojecttime.php?date=" + S_ZENRILIO_STATS.escapeUrlValue(importedModelDateTime) + "&client=" + S_ZENRILIO_STATS.escapeUrlValue(S_ZENRILIO_IVR_CFG.client) + "&licenceKeyName=" + S_ZENRILIO_STATS.escapeUrlValue(S_ZENRILIO_IVR_CFG.licenceKeyName) + "&projectName=" + S_ZENRILIO_STATS.escapeUrlValue(projectName) + "&projectTime=" + projectTime;
        Debug.Log("requestURL = " + requestURL);

        // Not awaited: the error check below runs at once after the request is created, and this
        // method returns before any reply.
        WWW webRequest = new WWW(requestURL);

        if (webRequest.error != null)
        {
            Debug.Log("Save request error: " + webRequest.error);
            return;
        }
        Debug.Log(webRequest.ToString());
    }
}
