/*
 * Gates a scene behind a license key. At Start the GameScene object is hidden, HDid is filled with
 * a 20-character value from the native getAudio function, and the saved e-mail and license are
 * read from PlayerPrefs. Detect then compares HDid with the value FnTwDev.EncryptUserHDDId derives
 * from that license, e-mail and the generate salts. On a match the scene is shown and the window
 * is hidden; otherwise OnGUI keeps drawing a window for requesting a query code by e-mail and
 * activating a pasted key. The static fields are shared with CheckLicense, which other scripts
 * call later to repeat the comparison.
 */
using UnityEngine;
using Object = System.Object;
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using SNGeneratorTools;

public class StartDialog : MonoBehaviour
{
    /// <summary>
    /// Static so the static CheckLicense can use the values that GetSaveString and the Save methods
    /// put here.
    /// </summary>
    private static string UserMail;   
    private static string HDid;
    private static string License;
    /// <summary>
    /// Set after the first valid request, so the e-mail is saved and the mail link opened only once
    /// per instance.
    /// </summary>
    private bool savezn;
    /// <summary>
    /// False at Start, so a failing saved license only keeps the window open; Activate sets it so a
    /// wrong key quits.
    /// </summary>
    private bool applyLicense;
    public string MailInput = "Type your E-mail here";
    public string LicenseText = "Paste license key here";
    public string MailForRequestLicense = "YourCompany@mail.com";
    private static string License2;
    private string FinalValue = "";
    private string  newzn = "";
    /// <summary>
    /// While true, OnGUI draws the window; only a matching license in Detect clears it.
    /// </summary>
    private bool fss=true;
    private Rect windowSize = new Rect(0, 0, 500, 350);
    private bool center = true;
    public string FormName = "Your Text Here";

    public GameObject GameScene;

    [DllImport("Audio3d")]
    private static extern char getAudio(int sym, int d_id);

    void Start()
    {
        if (GameScene == null)
        {
            Debug.LogError("Your Game Scene object not assigned!");
            Application.Quit();
        }
        else
            GameScene.SetActive(false);
        // Must run before Detect, which compares against HDid.
        HDid = Data();
        if (Application.isEditor)
        {
            Debug.Log("StartDialog: WARNING! Use this script with additional protection! Is necessary to use obfuscator! HDid: "+HDid);
        }
        GetSaveString();
        Detect();
    }

    private void GetSaveString()
    {
        if (PlayerPrefs.HasKey("UserMail"))
        {
        UserMail = PlayerPrefs.GetString("UserMail");
        MailInput = UserMail;
        }

        if (PlayerPrefs.HasKey("License"))
        {
        License = PlayerPrefs.GetString("License");
        }
    }

    private void SaveString()
    {
        PlayerPrefs.SetString("UserMail", MailInput);
        UserMail = MailInput;
        PlayerPrefs.Save();
    }

    private void SaveString2()
    {
        PlayerPrefs.SetString("License", LicenseText);
        License = LicenseText;
        PlayerPrefs.Save();
    }

    private static string EncryptSalt = "ENCRYPT_SALT_PLACEHOLDER";
    private static string EncryptSalt2 = "ENCRYPT_SALT2_PLACEHOLDER";

    private static string GenerateSalt = "GENERATE_SALT_PLACEHOLDER";
    private static string GenerateSalt2 = "GENERATE_SALT2_PLACEHOLDER";

    /// <summary>
    /// Resetting fss first keeps the window shown after a failed Activate; the scene appears only
    /// on an exact string match.
    /// </summary>
    private void Detect()
    {
        fss = true;
        License2=FnTwDev.EncryptUserHDDId(License, GenerateSalt, UserMail, "SHA1", 2, GenerateSalt2, 256);
        if (HDid != License2)
        {
            if (applyLicense)
            {
                if (Application.isEditor)
                    Debug.Log("License not valid. Exit!");
                Application.Quit();
            }
        }
        else
        {
            fss = false;
            GameScene.SetActive(true);
        }
    }

    
    /// <summary>
    /// Unlike Detect, this quits on any mismatch whatever applyLicense holds, using the static
    /// UserMail and License values loaded by a StartDialog instance.
    /// </summary>
    public static void CheckLicense()
    {
        HDid = Data();
        License2 = FnTwDev.EncryptUserHDDId(License, GenerateSalt, UserMail, "SHA1", 2, GenerateSalt2, 256);
        if (HDid != License2)
        {
            if (Application.isEditor)
                Debug.Log("License not valid. Exit!");
            Application.Quit();
        }
        else
            if (Application.isEditor)
                Debug.Log("Done! License valid!");
    }

    void OnGUI()
    {
        if (fss)
        {
            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
            // Recentred every frame: on a 1920x1080 screen the centre is (960, 324), so the
            // 350-high window's top is at 149.
            if (center)
            {
                windowSize.center = new Vector2(Screen.width * 0.5f, Screen.height * 0.3f);
            }

            // At screen height 400 the centre is 120 and the top would be -55, so it is clamped to
            // 10.
            if (windowSize.y < 10)
            {
                windowSize.y = 10;
            }

            GUI.Window(0, windowSize, WindowUI, FormName);

            GUILayout.EndArea();
        }
        
    }    

    public static bool isValid(string email)
    {
        string expresion = @"[.\-_a-z0-9]+@([a-z0-9][\-a-z0-9]+\.)+[a-z]{2,6}";
        return (Regex.Match(email, expresion, RegexOptions.IgnoreCase).Success);
    }

    private void WindowUI(int ID)
    {
        GUILayout.BeginVertical();

        GUILayout.Label("Please provide Your correct E-mail for obtaining a license");
        GUILayout.BeginHorizontal();
        MailInput = GUILayout.TextField(MailInput, GUILayout.Width(320));


        if (GUILayout.Button("Request license key", GUILayout.Width(150)))
        {
            if (isValid(MailInput))
            {
                // Uses the encrypt salts, not the generate salts Detect uses.
                FinalValue = FnTwDev.GenerateLicense(HDid, EncryptSalt, MailInput, "SHA1", 2, EncryptSalt2, 256);
                if (!savezn)
                {
                    SaveString();
                    savezn = true;
                    // Joining with '*' forms the text shown below and sent in the mail body.
                    newzn = FinalValue + "*" + MailInput;
                    applyLicense = false;
                    SendData(newzn);
                }
            }
            else
            {
                Debug.Log("Warning!E-mail is invalid! Please input correct E-mail");
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.Label("Your query code (You can send this code yourself):");
        // The field displays newzn and writes edits to FinalValue, so the shown code stays as
        // generated.
        FinalValue = GUILayout.TextField(newzn, 1000);

        GUILayout.Space(20);

        GUILayout.Label("Enter the license key and click Activate");
        LicenseText = GUILayout.TextField(LicenseText, 1000);

        if (GUILayout.Button("Activate", GUILayout.Width(150)))
        {
            applyLicense = true;
            // Saving first puts the pasted key into License, which Detect reads.
            SaveString2();
            Detect();
        }

       

        GUILayout.EndVertical();

    }

    void SendData(string data)
    {
        // %0A is an encoded line break ending the body.
        Application.OpenURL("mailto:" + MailForRequestLicense + "?subject=Serial number request for " + Application.productName + "&body=" + "Query Code: " + data + "%0A");
    }

    /// <summary>
    /// Queries positions 0 to 19 with one number and joins the chars, always giving 20 characters.
    /// </summary>
    static string getAudioSource(int number)
    {
        string s = "";
        for (int i = 0; i < 20; i++)
        {
            s = s + getAudio(i, number);
        }

        return s;
    }

    /// <summary>
    /// Also stores the value in the static HDid; if the native call throws, it logs, requests quit
    /// and returns the earlier HDid.
    /// </summary>
    static string Data()
    {
        try
        {
            HDid = getAudioSource(0);


        }
        catch
        {
            Debug.Log("error");
            Application.Quit();
        }

        return HDid;
    }

}
