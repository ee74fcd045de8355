/*
 * Holds settings that other scripts read as static fields: the project name and type, the photo
 * mail subject and body, and an offline mode counter kept in PlayerPrefs. updateDebugVariables
 * first runs one second after Start and then every half second. Each run fills in the "$date"
 * placeholders, copies the statics into the public DEBUG_ fields for the inspector and reloads the
 * counter.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class S_ZENRILIO_IVR_STATICS : MonoBehaviour
{
    public static string _MAIN_PROJECT_NAME;
    public string DEBUG_MAIN_PROJECT_NAME;

    public static string _MAIN_PROJECT_TYPE;



    public static string _DEFAULT_PHOTO_MAIL_SUBJECT;
    public string DEBUG_DEFAULT_PHOTO_MAIL_SUBJECT;

    public static string _DEFAULT_PHOTO_MAIL_BODY;
    static string unescapedMailBody;
    public string DEBUG_DEFAULT_PHOTO_MAIL_BODY;

    /// <summary>
    /// Taken when the component is created, so every "$date" is replaced with that day, written as
    /// dd/MM/yyyy.
    /// </summary>
    public DateTime dateTime = DateTime.Now;


    public static bool _OFFLIGNE_MODE;
    public bool DEBUG_OFFLIGNE_MODE;

    public static int _OFFLIGNE_MODE_MAX = 30;
    public int DEBUG_OFFLIGNE_MODE_MAX;

    public static int _OFFLIGNE_MODE_CURRENT;
    public int DEBUG_OFFLIGNE_MODE_CURRENT;


    void Awake()
    {

    }


    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("updateDebugVariables", 1.0f, 0.5f);
    }


    void updateDebugVariables() {

        _DEFAULT_PHOTO_MAIL_SUBJECT = _DEFAULT_PHOTO_MAIL_SUBJECT.Replace("$date", dateTime.ToString("dd/MM/yyyy"));
        // Unescaped once for each text the settings load: a body already unescaped is left as it is,
        // so its own backslashes are not unescaped again.
        if (_DEFAULT_PHOTO_MAIL_BODY != unescapedMailBody) {
            // Regex.Unescape turns escape sequences such as a written \n into real characters, so
            // the body can hold line breaks.
            _DEFAULT_PHOTO_MAIL_BODY = System.Text.RegularExpressions.Regex.Unescape(_DEFAULT_PHOTO_MAIL_BODY);
            _DEFAULT_PHOTO_MAIL_BODY = _DEFAULT_PHOTO_MAIL_BODY.Replace("$date", dateTime.ToString("dd/MM/yyyy"));
            unescapedMailBody = _DEFAULT_PHOTO_MAIL_BODY;
        }



        DEBUG_MAIN_PROJECT_NAME = _MAIN_PROJECT_NAME;
        DEBUG_DEFAULT_PHOTO_MAIL_SUBJECT = _DEFAULT_PHOTO_MAIL_SUBJECT;
        DEBUG_DEFAULT_PHOTO_MAIL_BODY = _DEFAULT_PHOTO_MAIL_BODY;
        DEBUG_OFFLIGNE_MODE_MAX = _OFFLIGNE_MODE_MAX;
        DEBUG_OFFLIGNE_MODE_CURRENT = _OFFLIGNE_MODE_CURRENT;

        
        // The counter is read after it has been copied, so the DEBUG_ mirror lags one tick behind.
        // A missing key reads as 0.
        _OFFLIGNE_MODE_CURRENT = PlayerPrefs.GetInt("_OFFLIGNE_MODE_CURRENT");
    }


    /// <summary>
    /// Writes the last value read by updateDebugVariables plus one. The static field itself changes
    /// only at the next tick.
    /// </summary>
    public static void offlineModeCountPlusOne() {
        PlayerPrefs.SetInt("_OFFLIGNE_MODE_CURRENT", _OFFLIGNE_MODE_CURRENT+1);
        PlayerPrefs.Save();
    }

    public static void offlineModeCountReset()
    {
        PlayerPrefs.SetInt("_OFFLIGNE_MODE_CURRENT",0);
        PlayerPrefs.Save();
    }



    private static bool created = false;
}
