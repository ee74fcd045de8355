/*
 * Drives the viewer scene's photo and mail features end to end. It covers the cameras writing
 * screenshots into per-project folders, the thumbnail list built from those files, and folder
 * buttons whose failure is logged. It also covers a mail panel that checks the address and the
 * photo count before sending the ticked photos to an in-process SMTP listener. MailPanel seeds
 * JPEG files and opens the panel once start-up settles. StatusLog keeps every status text before
 * the panel's repeating check clears it, and SmtpSink answers one SMTP session and records its
 * recipients and DATA lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PhotoMailTests
{
    /// <summary>
    /// Written into the statics before the scene reads it, so folder paths and the folder label use
    /// this name.
    /// </summary>
    const string Project = "Cuisine Martin";

    [Fact]
    public void PhotosAreTakenListedAndHidden()
    {
        string root = Engine.Fresh("viewer");
        S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = Project;
        PlayerLoop.Advance(0.1f);
        Assert.Equal(Project, GameObject.Find("PhotoCanvas/Folders/CurrentProject").GetComponent<Text>().text);
        var camera = Engine.Find<S_ZENDARIX_APPAREIL_PHOTO>("PhotoCamera");
        var right = Engine.Find<S_ZENDARIX_APPAREIL_PHOTO_DROIT>("PhotoCameraDroit");
        camera.Save();
        right.Save();
        // Saving is spread over frames, so the test steps until both cameras report they are done.
        // Exactly one JPEG is expected in the persistent project folder and one under the data
        // path's screenshots folder, named with the 1920x1080 size and a timestamp.
        Assert.True(PlayerLoop.StepUntil(() => !camera.takingPhoto && !right.takingPhoto, 60f));
        string photo = Assert.Single(Directory.GetFiles(PhotoFolder(), "*.jpg"));
        Assert.Matches(@"/screen_1920x1080_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.jpg$", photo);
        Assert.Single(Directory.GetFiles(Path.Combine(Application.dataPath, "screenshots", Project), "*.jpg"));

        // The right-hand camera with its screen switched off takes no photo.
        right.switchCameraMode();
        right.Save();
        PlayerLoop.Advance(0.5f);
        // After the switched-off save, the count under the data path is still one.
        Assert.Single(Directory.GetFiles(Path.Combine(Application.dataPath, "screenshots", Project), "*.jpg"));

        var list = Engine.Find<S_ZENRILIO_IVR_PHOTO_DISPLAY_AND_SEND>("PhotoPanel");
        GameObject.Find("PhotoCanvas/PhotoPanel/ShowPhotosButton").GetComponent<Button>().OnPointerClick(null);
        Assert.True(list.photoUIContainer.activeSelf);
        Assert.True(camera.OVcamera.activeSelf);
        // Thumbnails load over several frames, so the wait ends only when the array holds one
        // non-null entry.
        Assert.True(PlayerLoop.StepUntil(() => list.photosUI.Length == 1 && list.photosUI[0] != null, 30f));
        var thumbnail = list.photosUI[0];
        // Each thumbnail object is named after the full path of its photo file.
        Assert.Equal(photo, thumbnail.name);
        Assert.Same(list.UIContainer.transform, thumbnail.transform.parent);
        Assert.Equal(1920, thumbnail.GetComponent<Image>().sprite.texture.width);
        Assert.Equal(190, list.UIContainer.GetComponent<RectTransform>().sizeDelta.y);
        list.hideDisplay();
        Assert.False(camera.OVcamera.activeSelf);
        Assert.False(list.photoUIContainer.activeSelf);
        // The rebuild frees the old thumbnail's texture with its object.
        var texture = thumbnail.GetComponent<Image>().sprite.texture;
        // The destroyed thumbnail and its texture both compare equal to null through Unity's
        // overloaded ==, once the list rebuild has run.
        Assert.True(PlayerLoop.StepUntil(() => thumbnail == null, 5f));
        Assert.True(texture == null);
    }

    [Fact]
    public void ScreenshotToolsWriteTheirFiles()
    {
        string root = Engine.Fresh("viewer");
        SceneManager.LoadScene("screenshot_tools");
        // Loading the scene is expected to write two DataCamera JPEGs into the root. The preview
        // PNG it writes has the width of the screen.
        Assert.True(PlayerLoop.StepUntil(() => Directory.GetFiles(root, "DataCamera*.jpg").Length == 2, 30f));
        var image = new Texture2D(2, 2);
        Assert.True(image.LoadImage(File.ReadAllBytes(Path.Combine(Application.dataPath, "Previews", "Meuble_Haut_60_preview.png"))));
        Assert.Equal(Screen.width, image.width);
    }

    [Fact]
    public void OpeningTheFoldersFailsHereAndIsLogged()
    {
        Engine.Fresh("viewer");
        var errors = new List<string>();
        // Only Exception-type log entries are collected, in the order they arrive, so errors[0]
        // belongs to the first button clicked.
        Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
        Application.logMessageReceived += log;
        try
        {
            GameObject.Find("PhotoCanvas/Folders/ProjectFolderButton").GetComponent<Button>().OnPointerClick(null);
            GameObject.Find("PhotoCanvas/Folders/PhotoFolderButton").GetComponent<Button>().OnPointerClick(null);
        }
        finally { Application.logMessageReceived -= log; }
        Assert.Equal(2, errors.Count);
        Assert.Contains("InstantVR_Projets", errors[0]);
        Assert.Contains("InstantVR_Photos", errors[1]);
    }

    [Fact]
    public void AnEmptyProjectFolderShowsNoPhoto()
    {
        Engine.Fresh("viewer");
        S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = Project;
        Directory.CreateDirectory(PhotoFolder());
        var list = Engine.Find<S_ZENRILIO_IVR_PHOTO_DISPLAY_AND_SEND>("PhotoPanel");
        PlayerLoop.Advance(0.1f);
        // An existing but empty project folder should show the "no photo" element and leave the
        // thumbnail array empty.
        list.updateDisplay();
        PlayerLoop.Advance(0.5f);
        Assert.True(list.noPhotoUI.activeSelf);
        Assert.Empty(list.photosUI);
    }

    [Fact]
    public void TickedPhotosAreMailedWithTheConfiguredTexts()
    {
        var (list, mail) = MailPanel(2);
        Assert.True(mail.gameObject.activeSelf);
        using var smtp = new SmtpSink();
        smtp.Point(mail);
        // The subject and body carry today's date as dd/MM/yyyy in place of the "$date"
        // placeholder.
        string date = DateTime.Now.ToString("dd/MM/yyyy");
        Assert.Equal("Photos de votre visite virtuelle du " + date, mail.Subject.text);
        Assert.StartsWith("Madame, Monsieur.\n\nSuite à votre visite virtuelle " + date + ",", mail.Body.text);
        // Two addresses are typed, separated by a comma. The listener expects them split and in
        // order, followed by one address that is configured in the panel.
        mail.To.text = "client@example.org, associe@example.org";
        // Only the second photo is ticked, so its file name must appear in the attachment headers
        // and the first one's must not appear at all.
        Tick(list.photosUI[1]);
        Assert.True(PlayerLoop.StepUntil(() => mail.SendButton.interactable, 5f));
        var status = StatusLog.On(mail);
        mail.SendButton.OnPointerClick(null);
        Assert.Equal("Message en cours d'envoi, veuillez patienter ...", status.text);
        // Success is checked through the recorded texts, because the repeating check can clear the
        // status before the test looks at it.
        Assert.True(PlayerLoop.StepUntil(() => status.Shown.Contains("Message envoyé !"), 60f));

        Assert.Equal(new[] { "client@example.org", "associe@example.org", "contact@photo-mail.example" }, smtp.Recipients);
        Assert.Contains("Subject: Photos de votre visite virtuelle du " + date, smtp.Data);
        Assert.Contains(smtp.Data, l => l.Contains("name=" + Path.GetFileName(list.photosUI[1].name)));
        Assert.DoesNotContain(smtp.Data, l => l.Contains(Path.GetFileName(list.photosUI[0].name)));
        Assert.Contains("Cordialement.", smtp.Text);
    }

    [Fact]
    public void BadAddressTooManyPhotosAndNoServerHoldTheSend()
    {
        var (list, mail) = MailPanel(2);
        // With no SMTP server configured, the button label asks for configuration instead of
        // offering to send.
        Assert.Equal("Configure GameObject \"UTMail Sample\" to send!", mail.SendButton.GetComponentInChildren<Text>().text);
        mail.To.text = "client@example";
        // The 1.1 s advance gives the repeating check time to run and validate the address, which
        // has no top-level domain.
        PlayerLoop.Advance(1.1f);
        Assert.Equal("L'adresse email entrée est incorrecte", mail.emailStatus.text);
        Assert.False(mail.SendButton.interactable);

        mail.To.text = "client@example.org";
        mail.maxNumberOfAttachedPhotos = 1;
        Tick(list.photosUI[0]);
        Tick(list.photosUI[1]);
        PlayerLoop.Advance(0.6f);
        // With two photos ticked against a limit of one, the panel shows the limit message and
        // disables the button.
        Assert.Equal("Vous ne pouvez envoyer que 1 photos à la fois", mail.emailStatus.text);
        Assert.False(mail.SendButton.interactable);

        // Within the limit the button opens, but without a server the send stops at its own check.
        mail.maxNumberOfAttachedPhotos = 2;
        PlayerLoop.Advance(0.6f);
        Assert.True(mail.SendButton.interactable);
        // Send returns without entering the sending state and leaves the status empty, since no
        // server is set.
        mail.Send();
        Assert.False(mail.isSending);
        Assert.Equal("", mail.emailStatus.text);
    }

    [Fact]
    public void AnSmtpFailureAsksToRetry()
    {
        var (list, mail) = MailPanel(1);
        // Nothing listens on this port, so the connection fails and the panel reports the retry
        // message.
        int closedPort = Engine.FreePort();
        mail.SmtpServer = "127.0.0.1"; mail.SmtpPort = closedPort; mail.EmailAddress = "photos@viewer.example"; mail.Password = "viewer"; mail.EnableSSL = false;
        mail.To.text = "client@example.org";
        Tick(list.photosUI[0]);
        Assert.True(PlayerLoop.StepUntil(() => mail.SendButton.interactable, 5f));
        var status = StatusLog.On(mail);
        mail.SendButton.OnPointerClick(null);
        Assert.True(PlayerLoop.StepUntil(() => status.Shown.Contains("Erreur lors de l'envoi du message, veuillez réessayer"), 60f));
        Assert.False(mail.isSending);
    }

    /// <summary>
    /// Resolves to persistentDataPath/screenshots/&lt;project&gt;, the folder the list reads and
    /// the camera test checks.
    /// </summary>
    static string PhotoFolder() { return Path.Combine(Application.persistentDataPath, "screenshots", Project); }

    /// <summary>
    /// Ticks the photo through the Toggle on the entry's first child, the same control a user would
    /// click.
    /// </summary>
    static void Tick(GameObject entry) { entry.transform.GetChild(0).GetComponent<Toggle>().isOn = true; }

    /// <summary>
    /// The viewer with photos of the project listed and the mail panel opened after the start-up (the settings saved at
    /// 1 s and 3.5 s bring back "$date" until the next half-second refresh).
    /// </summary>
    static (S_ZENRILIO_IVR_PHOTO_DISPLAY_AND_SEND, UTMailDORRONORPhoto) MailPanel(int photos)
    {
        // Photo files are named with a 64x36 size and a day that differs per index, so their names
        // differ.
        Engine.Fresh("viewer");
        S_ZENRILIO_IVR_STATICS._MAIN_PROJECT_NAME = Project;
        Directory.CreateDirectory(PhotoFolder());
        for (int i = 0; i < photos; i++)
            File.WriteAllBytes(Path.Combine(PhotoFolder(), "screen_64x36_2024-05-0" + (i + 1) + "_10-00-00.jpg"), new Texture2D(64, 36).EncodeToJPG());
        var list = Engine.Find<S_ZENRILIO_IVR_PHOTO_DISPLAY_AND_SEND>("PhotoPanel");
        // The 4.2 s advance runs past the settings saves at 1 s and 3.5 s, and past the
        // half-second refresh after 3.5 s, which falls at 4.0 s. The subject and body therefore
        // hold the date rather than "$date".
        PlayerLoop.Advance(4.2f);
        list.updateDisplay();
        Assert.True(PlayerLoop.StepUntil(() => list.photosUI.Length == photos && list.photosUI.All(p => p != null), 10f));
        GameObject.Find("PhotoCanvas/PhotoPanel/MailButton").GetComponent<Button>().OnPointerClick(null);
        // The mail panel is reached through the canvas transform, because GameObject.Find skips
        // inactive objects.
        return (list, GameObject.Find("PhotoCanvas").transform.Find("MailPanel").GetComponent<UTMailDORRONORPhoto>());
    }

    /// <summary>The status text, keeping every text shown: the repeating check clears a result within half a second.</summary>
    class StatusLog : Text
    {
        public readonly List<string> Shown = new List<string>();
        /// <summary>
        /// Records each value assigned while still storing it in the base Text, so nothing changes
        /// for the panel.
        /// </summary>
        public override string text { get { return base.text; } set { base.text = value; Shown.Add(value); } }
        /// <summary>
        /// Swaps the panel's status text for this recorder. It must be called before the send so
        /// that every message is caught.
        /// </summary>
        public static StatusLog On(UTMailDORRONORPhoto mail) { var log = new GameObject("StatusLog").AddComponent<StatusLog>(); mail.emailStatus = log; return log; }
    }

    /// <summary>A one-message SMTP server on 127.0.0.1 that keeps the recipients and the message lines.</summary>
    sealed class SmtpSink : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, which Point then reads from the bound
        /// endpoint.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Recipients = new List<string>(), Data = new List<string>();

        public SmtpSink()
        {
            listener.Start();
            Task.Run(() =>
            {
                // Accepts a single client on a background task. The lists are filled from that
                // thread, and the test reads them only after waiting on the sender's success
                // message.
                using var client = listener.AcceptTcpClient();
                using var reader = new StreamReader(client.GetStream());
                using var writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true };
                writer.WriteLine("220 test");
                // Each command line gets a 250 reply, except QUIT, which gets 221 and ends the
                // session.
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    // "RCPT TO:" is 8 characters long. Substring(8) followed by trimming angle
                    // brackets turns "RCPT TO:<x>" into "x".
                    if (line.StartsWith("RCPT TO:")) Recipients.Add(line.Substring(8).Trim('<', '>'));
                    // After a 354 reply, lines are stored until the lone "." that ends the
                    // message. Then the outer WriteLine sends 250 for that "." line.
                    if (line.StartsWith("DATA")) { writer.WriteLine("354 go"); while ((line = reader.ReadLine()) != ".") Data.Add(line); }
                    writer.WriteLine(line.StartsWith("QUIT") ? "221 bye" : "250 ok");
                    if (line.StartsWith("QUIT")) break;
                }
            });
        }

        public void Point(UTMailDORRONORPhoto mail)
        {
            mail.SmtpServer = "127.0.0.1"; mail.SmtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            mail.EmailAddress = "photos@viewer.example"; mail.Password = "viewer"; mail.EnableSSL = false;
        }

        /// <summary>The text part, decoded.</summary>
        public string Text
        {
            get
            {
                // Finds the plain-text part, skips its headers up to the blank line, and takes the
                // lines up to the next MIME boundary. It joins them and decodes them as Base64
                // UTF-8.
                int start = Data.FindIndex(l => l.StartsWith("Content-Type: text/plain"));
                var body = Data.Skip(start).SkipWhile(l => l != "").Skip(1).TakeWhile(l => !l.StartsWith("--"));
                return Encoding.UTF8.GetString(Convert.FromBase64String(string.Concat(body)));
            }
        }

        /// <summary>
        /// Stopping the listener ends the listening socket. A session that was never accepted
        /// doesn't complete.
        /// </summary>
        public void Dispose() { listener.Stop(); }
    }
}
