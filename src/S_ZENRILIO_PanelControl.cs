using UnityEngine;

/// <summary>
/// Toggles a panel between open and closed animations; the first call plays the close animation,
/// since the panel starts out open.
/// </summary>
public class S_ZENRILIO_PanelControl : MonoBehaviour
{
    private bool panelIsClosed = false;

    // Start is called before the first frame update
    void Start()
    {
        panelIsClosed = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ActivatePanel()
    {
        if (panelIsClosed)
        {
            // Requires an Animation component holding clips named Panel_Open and Panel_Close.
            this.GetComponent<Animation>().Play("Panel_Open");
            panelIsClosed = false;

        }
        else
        {
            this.GetComponent<Animation>().Play("Panel_Close");
            panelIsClosed = true;
        }
    }
}
