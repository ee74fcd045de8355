/*
 * Drives a panel where the user picks one username and one tag from toggles and types a project
 * reference before validating. The toggles are rebuilt from the comma-separated usernames and tags
 * in S_ZENRILIO_IVR_CFG each time the panel opens. Each toggle's GameObject name carries its list
 * entry, and its value-change listener copies that name into selectedUsername or selectedTag. A
 * repeating check enables the validate button only while all three values are non-empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_ZENRILIO_PROJECT_STATS_DETAILS : MonoBehaviour
{
    // Usernames

    public string[] usernameArray;
    public GameObject firstUsernameToggle;
    public GameObject usernameArrayParent;
    public string selectedUsername;

    // Tags

    public string[] tagsArray;
    public GameObject firstTagsToggle;
    public GameObject tagsArrayParent;
    public string selectedTag;
    
    public GameObject projectStatsDetailPanel;
    public InputField projectReferenceInputFieldText;
    public Button validateButton;

    public GameObject tooltipManqueInfos;

    // Start is called before the first frame update
    void Start()
    {
        projectStatsDetailPanel.SetActive(false);

        // Disable button to start with :
        validateButton.interactable = false;
    }

    /// <summary>
    /// Disables validate before anything else, so selections from an earlier opening cannot leave
    /// the button enabled.
    /// </summary>
    public void showProjectStatsDetailPanel()
    { 
        // Disable button to start with :
        validateButton.interactable = false;

        if(S_ZENRILIO_IVR_CFG.login == true)
        {
            projectStatsDetailPanel.SetActive(true);
            // Both loadData and the first check run 0.1 s later, after the panel has been
            // activated.
            Invoke("loadData", 0.1f);
            // The check then repeats every 0.1 s, so the button state follows typing and toggling
            // without any input callbacks.
            InvokeRepeating("checkIfDataIsSelected", 0.1f, 0.1f);
            Debug.Log("showProjectStatsDetailPanel");
            projectReferenceInputFieldText.Select();
            projectReferenceInputFieldText.text = "";

            // These are cleared after loadData is scheduled but before it runs, so selection
            // starts empty on every opening.
            selectedUsername = "";
            selectedTag = "";
        }
        else
        {
            GameObject.Find("S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION").GetComponent<S_ZENRILIO_CLICK_TO_SET_PLAYER_POSITION>().selectStartPoint();
        }
    }

    public void hideProjectStatsDetailPanel()
    {
        projectStatsDetailPanel.SetActive(false);
    }

    void checkIfDataIsSelected()
    {
        // Any empty value disables the button again on the next tick, for example when the
        // reference is erased after all three were filled.
        if(selectedUsername != "" && selectedTag != "" && projectReferenceInputFieldText.text != "")
        {
            validateButton.interactable = true;
            tooltipManqueInfos.SetActive(false);
        }
        else
        {
            validateButton.interactable = false;
        }
    }

    /// <summary>
    /// The first toggle in each list is kept as the template the others are cloned from, and it
    /// also shows the first list entry.
    /// </summary>
    void loadData()
    {
        // Destory all toggles except the first one :
        foreach (Transform child in usernameArrayParent.transform)
        {
            if (child.gameObject != firstUsernameToggle)
            {
                // Destroy takes effect at the end of the frame, so removing children here does not
                // disturb the loop over them.
                Destroy(child.gameObject);
            }
        }
        foreach (Transform child in tagsArrayParent.transform)
        {
            if (child.gameObject != firstTagsToggle)
            {
                Destroy(child.gameObject);
            }
        }

        firstUsernameToggle.GetComponent<Toggle>().isOn = false;
        firstTagsToggle.GetComponent<Toggle>().isOn = false;

        // USERNAMES

        usernameArray = S_ZENRILIO_IVR_CFG.usernames.Split(","[0]);
        // Split on ',' keeps empty entries and surrounding spaces, so "a, b,c" gives "a", " b" and
        // "c"; index 0 labels the template, and indices 1 and 2 become clones.
        for (int i = 0; i < usernameArray.Length; i++)
        {
            if(i != 0)
            {
                // The clone copies the template's state, and the template was just turned off, so
                // each clone starts unchecked.
                GameObject newToggle = Instantiate(firstUsernameToggle, usernameArrayParent.transform);
                newToggle.transform.GetChild(1).GetComponent<Text>().text = usernameArray[i];
                newToggle.name = usernameArray[i];
                newToggle.GetComponent<Toggle>().onValueChanged.AddListener(delegate { ToggleValueChanged(newToggle.GetComponent<Toggle>()); });
            }
        }

        // First toggle :

        firstUsernameToggle.transform.GetChild(1).GetComponent<Text>().text = usernameArray[0];
        firstUsernameToggle.name = usernameArray[0];
        // Each loadData call adds one more listener to the template; every one of them writes the
        // same name.
        firstUsernameToggle.GetComponent<Toggle>().onValueChanged.AddListener(delegate { ToggleValueChanged(firstUsernameToggle.GetComponent<Toggle>()); });

        // TAGS

        tagsArray = S_ZENRILIO_IVR_CFG.tags.Split(","[0]);
        for (int i = 0; i < tagsArray.Length; i++)
        {
            if (i != 0)
            {
                GameObject newToggle = Instantiate(firstTagsToggle, tagsArrayParent.transform);
                newToggle.transform.GetChild(1).GetComponent<Text>().text = tagsArray[i];
                newToggle.name = tagsArray[i];
                newToggle.GetComponent<Toggle>().onValueChanged.AddListener(delegate { ToggleValueChangedTag(newToggle.GetComponent<Toggle>()); });
            }
        }

        // First toggle :

        firstTagsToggle.transform.GetChild(1).GetComponent<Text>().text = tagsArray[0];
        firstTagsToggle.name = tagsArray[0];
        firstTagsToggle.GetComponent<Toggle>().onValueChanged.AddListener(delegate { ToggleValueChangedTag(firstTagsToggle.GetComponent<Toggle>()); });
    }

    void ToggleValueChanged(Toggle change)
    {
        // The toggle's GameObject name was set to its list entry in loadData, so the entry itself
        // is what gets stored.
        selectedUsername = change.name;
    }

    void ToggleValueChangedTag(Toggle change)
    {
        selectedTag = change.name;
    }

    void updateSelectedData()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
