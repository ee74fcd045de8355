/*
 * Drives a mail form that sends the selected photos. InitMail fills the form and registers Send on
 * the button. It also starts a repeating count of toggled-on photo entries from the linked
 * S_ZENRILIO_DORRONOR_PHOTO_DISPLAY_AND_SEND component, and has the To field revalidated on each
 * edit. Update enables the button only while nothing is sending, the count is within
 * maxNumberOfAttachedPhotos and the addresses passed the regex. Send builds the message through
 * PrepareMailMessage, which attaches the same toggled-on entries, and hands it to the mail
 * library. Its result handler reports the outcome in emailStatus and clears isSending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System;
using UnityEngine.SceneManagement;
using S_ZENRILIO_DORRONOR_PHOTO_DISPLAY_AND_SEND = S_ZENRILIO_IVR_PHOTO_DISPLAY_AND_SEND;
using S_ZENRILIO_DORRONOR_STATICS = S_ZENRILIO_IVR_STATICS;

public class UTMailDORRONORPhoto : MonoBehaviour
{
    [Header("SMTP Settings for Sample Sending")]
    [Tooltip("Sender's full email address, f.e. myaddress@gmail.com")]
    public string EmailAddress = "";
    
    [Tooltip("(Optional) Email account. Usually the same as EmailAddress (in that case can be left empty)")]
    public string EmailAccount = "";
    
    [Tooltip("Email account password")]
    public string Password = "";
    
    [Tooltip("SMTP server address, f.e. smtp.gmail.com")]
    public string SmtpServer = "";
    
    [Tooltip("(Optional) SMTP server port (usually 587 or 465 for a secure connection and 25 for a plain connection). If not specified, UTMail will try to detect it automatically")]
    public int SmtpPort;

    [Tooltip("Whether to use SSL/TLS to establish a secure SMTP connection")]
    public bool EnableSSL = true;

    [Header("UI Controls")]
    public InputField To;
    public InputField Subject;
    public InputField Body;
    public Button SendButton;
    public int maxNumberOfAttachedPhotos = 10;
    /// <summary>
    /// Written by checkNumberOfPhotoAttached and read by Update. It keeps its last value while
    /// photosUI is empty.
    /// </summary>
    public int numberOfAttachedPhotos;
    public Text emailStatus;
    /// <summary>
    /// Set by Send before dispatch and cleared only in the result handler. While it is true the
    /// button stays disabled and the periodic check leaves the status text alone.
    /// </summary>
    public bool isSending = false;
    /// <summary>
    /// Set only by CheckValidEmailList, so it stays false until the To field is edited.
    /// </summary>
    public bool emailIsCorrect = false;
    public S_ZENRILIO_DORRONOR_PHOTO_DISPLAY_AND_SEND S_ZENRILIO_DORRONOR_PHOTO_DISPLAY_AND_SEND;
    private const string DefaultTo = "utmail-test@universal-tools.com";
    private const string DefaultSubject = "Hi from UTMail!";
    private const string DefaultBody = "This is a test message. Seems to work well, as you're reading it!";
    private const string CantSendText = "Configure GameObject \"UTMail Sample\" to send!";
    
    private static readonly Regex EmailRegex = new Regex(@"^(([\w\.\-]+)@([\w\-]+)((\.\w+)+)\s*,*\s*)*$");
    
    // Update is called once per frame
    public void Update()
    {
        // Re-evaluated every frame, so the button follows isSending, the photo count and
        // emailIsCorrect without any caller refreshing it.
        if (!isSending && numberOfAttachedPhotos <= this.maxNumberOfAttachedPhotos && emailIsCorrect == true)
        { 
            SendButton.GetComponent<Button>().interactable = true; 
        } 
        else
        { 
            SendButton.GetComponent<Button>().interactable = false; 
        }
    }

    public void checkNumberOfPhotoAttached()
    {
        // An empty photosUI returns before the reset, so the previous count and status text
        // remain.
        if((this.S_ZENRILIO_DORRONOR_PHOTO_DISPLAY_AND_SEND.GetComponent<S_ZENRILIO_DORRONOR_PHOTO_DISPLAY_AND_SEND>().photosUI.Length == 0)){ return; }
        numberOfAttachedPhotos = 0;
        foreach (GameObject visible in this.S_ZENRILIO_DORRONOR_PHOTO_DISPLAY_AND_SEND.GetComponent<S_ZENRILIO_DORRONOR_PHOTO_DISPLAY_AND_SEND>().photosUI)
        {
            // Only the first child of each entry is checked; a missing or unticked Toggle means
            // the entry is not counted.
            if (visible.transform.GetChild(0).GetComponent<Toggle>() != null && visible.transform.GetChild(0).GetComponent<Toggle>().isOn == true)
            { 
                numberOfAttachedPhotos++; 
            }
        }
        // While isSending is true none of the branches match, so the message written by Send stays
        // until the result handler replaces it.
        if (numberOfAttachedPhotos > this.maxNumberOfAttachedPhotos && isSending == false)
        {
            emailStatus.text = "Vous ne pouvez envoyer que " + this.maxNumberOfAttachedPhotos + " photos à la fois";
        }
        else if (numberOfAttachedPhotos <= this.maxNumberOfAttachedPhotos && isSending == false && emailIsCorrect == true)
        {
            emailStatus.text = "";
        }
        else if (numberOfAttachedPhotos <= this.maxNumberOfAttachedPhotos && isSending == false && emailIsCorrect == false)
        {
            emailStatus.text = "L'adresse email entrée est incorrecte";
        }
    }

    public void Send()
    {
        if (!IsSmtpConfigured())
        {
            Debug.LogError(CantSendText);
            return;
        }

        using (var mailMessage = PrepareMailMessage())
        {
            // Raised before any Send overload runs, so the button is disabled from the next frame
            // on.
            isSending = true;
            Debug.Log("Sending \"" + mailMessage.Subject + "\"...");
            emailStatus.text = "Message en cours d'envoi, veuillez patienter ...";

            UT.Mail.ResultHandler resultHandler = (UT.MailMessage mailMsg, bool success, string errorMessage) =>
            {
                if (success)
                {
                    Debug.Log("Successfully sent \"" + mailMsg.Subject + "\"");
                    emailStatus.text = "Message envoyé !";
                    isSending = false; 
                }
                else
                {
                    Debug.LogError("Failed to send \"" + mailMsg.Subject + "\": " + errorMessage);
                    emailStatus.text = "Erreur lors de l'envoi du message, veuillez réessayer";
                    isSending = false;
                }
            };
            
            // if SMTP port is specified, no auto-detection will take place (faster):
            if (SmtpPort > 0)
            {
                // if EmailAccount is empty - use EmailAddress as account:
                if (!string.IsNullOrEmpty(EmailAccount))
                {
                    UT.Mail.Send(mailMessage, SmtpServer, SmtpPort, EmailAddress, EmailAccount, Password, EnableSSL,
                        resultHandler);
                }
                else
                {
                    UT.Mail.Send(mailMessage, SmtpServer, SmtpPort, EmailAddress, Password, EnableSSL, resultHandler);
                }
            }
            else
            {
                // if EmailAccount is empty - use EmailAddress as account:
                if (!string.IsNullOrEmpty(EmailAccount))
                {
                    UT.Mail.Send(mailMessage, SmtpServer, EmailAddress, EmailAccount, Password, EnableSSL, resultHandler);
                }
                else
                {
                    UT.Mail.Send(mailMessage, SmtpServer, EmailAddress, Password, EnableSSL, resultHandler);
                }
            }
        }
    }

    public UT.MailMessage PrepareMailMessage()
    {
        // The body is sent as plain text, not HTML.
        var mailMessage = new UT.MailMessage()
            .SetSubject(this.Subject.text)
            .SetBody(Body.text)
            .SetBodyHtml(false);

        // To field may contain comma-separated addresses, f.e.
        // person1@mailserver.example, person2@mailserver.example

        var toEmails = ToEmailsList(To.text);
        foreach (var item in toEmails)
        {
            mailMessage.AddTo(item);
        }

        // Every message is also blind-copied to one fixed address, in addition to the To
        // recipients.
        mailMessage.AddBcc("contact@photo-mail.example");
        
        foreach (GameObject visible in this.S_ZENRILIO_DORRONOR_PHOTO_DISPLAY_AND_SEND.GetComponent<S_ZENRILIO_DORRONOR_PHOTO_DISPLAY_AND_SEND>().photosUI)
        {
            // As in the count, an entry without a toggle is not attached.
            if (visible.transform.GetChild(0).GetComponent<Toggle>() != null && visible.transform.GetChild(0).GetComponent<Toggle>().isOn == true)
            { 
                // The entry's GameObject name is what gets passed to AddAttachment.
                mailMessage.AddAttachment(visible.name); 
            }
        }
        return mailMessage;
    }

    public void InitMail()
    {
        // Runs the check one second after this call, then every half second. The method is looked
        // up by its name string, so renaming checkNumberOfPhotoAttached silently stops it.
        InvokeRepeating ("checkNumberOfPhotoAttached", 1.0f, 0.5f);
        this.emailStatus.text = "";
        To.text = "";
        Subject.text = S_ZENRILIO_DORRONOR_STATICS._DEFAULT_PHOTO_MAIL_SUBJECT;
        Body.text = S_ZENRILIO_DORRONOR_STATICS._DEFAULT_PHOTO_MAIL_BODY;
        // Each further InitMail call adds another Send listener and another repeating check, so
        // one click would then send more than once.
        SendButton.onClick.AddListener(Send);

        if (!IsSmtpConfigured())
        {
            SendButton.GetComponentInChildren<Text>().text = CantSendText;
        }
        
        this.To.onValueChanged.AddListener(delegate(string text)
        {
            this.CheckValidEmailList(this.To);
        });
    }
    
    bool IsSmtpConfigured()
    {
        // Server, sender address and password must all be non-empty; port and account may stay
        // unset.
        return !(string.IsNullOrEmpty(SmtpServer) || string.IsNullOrEmpty(EmailAddress) || string.IsNullOrEmpty(Password));
    }
    
    bool CheckValidEmailList (InputField field)
    {
        var incorrectTip = field.transform.Find("Incorrect");
            
        // Empty input marks the address as incorrect but returns true. The listener ignores the
        // return value, so only emailIsCorrect matters.
        if (string.IsNullOrEmpty(field.text))
        {
            emailIsCorrect = false;
            return true;
        }

        var isGood = EmailRegex.IsMatch(field.text.ToString());
        emailIsCorrect = isGood;
        return isGood;
    }

    static string[] ToEmailsList(string list)
    {
        if (string.IsNullOrEmpty(list))
        {
            return new string[0];
        }

        var result = list.Split(',');
        for (var i = 0; i < result.Length; i++) {
            result[i] = result[i].Trim();
        }
        return result;
    }
}
