using UnityEngine;
using UnityEngine.UI;

public class S_ZENRILIO_DISPLAY_LICENCE_INFO_UI : MonoBehaviour
{
    public Text licenceKey;
    public Text clientText;
    public Text licenceNameText;
    public Text licenceLocationText;
    
    /// <summary>
    /// The one-second delay lets S_ZENRILIO_IVR_CFG fill in its values first. They are read once
    /// and not refreshed.
    /// </summary>
    void Start()
    {
        // invoke...else JHHconfigFile won't have been untreated
        Invoke("setUIvalues", 1);
       
    }

    void setUIvalues()
    {
        licenceKey.text = "Clé : " + S_ZENRILIO_IVR_CFG.licenceKey;
        clientText.text = "Client : " + S_ZENRILIO_IVR_CFG.client;
        licenceNameText.text = "Nom de licence : " + S_ZENRILIO_IVR_CFG.licenceKeyName;
        licenceLocationText.text = "Lieu : " + S_ZENRILIO_IVR_CFG.location;
        
    }
}
