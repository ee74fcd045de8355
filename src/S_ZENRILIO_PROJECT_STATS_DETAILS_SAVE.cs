using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Edits and saves the username and tag lists stored in the shared config.
/// </summary>
public class S_ZENRILIO_PROJECT_STATS_DETAILS_SAVE : MonoBehaviour
{
    public InputField usernames;
    public InputField tagsInputField;
    public Text saveConfirmationText;
    public Text saveTagsConfirmationText;

    // Start is called before the first frame update
    void Start()
    {
        // Load username and tag lists
        Invoke("loadData", 0.5f);
    }

    void loadData()
    {
        usernames.text = S_ZENRILIO_IVR_CFG.usernames;
        tagsInputField.text = S_ZENRILIO_IVR_CFG.tags;
    }

    public void saveData()
    {
        StartCoroutine(saveDataCoroutine());
    }

    IEnumerator saveDataCoroutine()
    {
        string oldSaveConfirmationText = saveConfirmationText.text;

        // Writes the raw field text; the comma-separated format is split later when the details
        // panel is loaded.
        S_ZENRILIO_IVR_CFG.cfg["Others"]["usernames"].StringValue = usernames.text;
        S_ZENRILIO_IVR_CFG.SaveConfig();

        // Shows "OK" in green for two seconds, then restores the previous label; a press within the
        // two seconds leaves the restore to the earlier one, whose label is the right one.
        saveConfirmationText.text = "OK";
        saveConfirmationText.color = Color.green;
        if (oldSaveConfirmationText == "OK") yield break;

        yield return new WaitForSeconds(2);

        saveConfirmationText.text = oldSaveConfirmationText;
        saveConfirmationText.color = Color.white;
    }

    public void saveDataTags()
    {
        StartCoroutine(saveDataTagsCoroutine());
    }

    IEnumerator saveDataTagsCoroutine()
    {
        string oldSaveConfirmationText = saveTagsConfirmationText.text;

        S_ZENRILIO_IVR_CFG.cfg["Others"]["tags"].StringValue = tagsInputField.text;
        S_ZENRILIO_IVR_CFG.SaveConfig();

        saveTagsConfirmationText.text = "OK";
        saveTagsConfirmationText.color = Color.green;
        if (oldSaveConfirmationText == "OK") yield break;

        yield return new WaitForSeconds(2);

        saveTagsConfirmationText.text = oldSaveConfirmationText;
        saveTagsConfirmationText.color = Color.white;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
