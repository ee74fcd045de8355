// The viewer scene's photo parts: the two photo cameras, the photo list, the mail panel (opened by the list's mail button)
// and the folder buttons; and the screenshot tools' scene. PROGRAM_SMTP=127.0.0.1:PORT gives the mail panel a plain SMTP
// server on this machine.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The first camera's script is the one handed to the photo list below; the second camera
    /// ("PhotoCameraDroit") gets a script of its own but is not linked to the list or the mail
    /// panel.
    /// </summary>
    public static void Photos()
    {
        var (camera, view, screen, confirm, material) = PhotoCamera("PhotoCamera");
        var photoCamera = Add<S_ZENDARIX_APPAREIL_PHOTO>(camera, c => { c.OVcamera = view; c.EcranAppareilPhoto = screen; c.EcranAppareilPhotoConfirm = confirm; c.AppareilPhotoMaterial = material; });
        (camera, view, screen, confirm, material) = PhotoCamera("PhotoCameraDroit");
        Add<S_ZENDARIX_APPAREIL_PHOTO_DROIT>(camera, c =>
        {
            c.OVcamera = view; c.EcranAppareilPhoto = screen; c.EcranAppareilPhotoConfirm = confirm; c.AppareilPhotoMaterial = material;
            // The right camera alone gets a second render target, 1920 by 1080 with a 24-bit depth
            // buffer.
            c.rt2 = new RenderTexture(1920, 1080, 24);
        });

        var canvas = Make("PhotoCanvas");
        var panel = Make("PhotoPanel", canvas.transform);
        var photos = Make("Photos", panel.transform);
        var content = Make("Content", photos.transform);
        // The list content is 960 wide and 0 high in its RectTransform.
        content.AddComponent<RectTransform>().sizeDelta = new Vector2(960, 0);
        var noPhoto = Make("NoPhoto", panel.transform, false);
        Add<Text>(noPhoto, t => t.text = "Aucune photo pour ce projet");
        var show = Make("ShowPhotosButton", panel.transform);
        Add<Button>(show);
        var list = Add<S_ZENRILIO_IVR_PHOTO_DISPLAY_AND_SEND>(panel, p =>
        {
            p.UIContainer = content; p.photoUIContainer = photos; p.noPhotoUI = noPhoto; p.showPhotosButton = show;
            p.S_ZENDARIX_APPAREIL_PHOTO = photoCamera;
        });
        // The listener is added after Add returns, so it calls the photo list's updateDisplay on
        // the component instance that was just made.
        show.GetComponent<Button>().onClick.AddListener(list.updateDisplay);

        // The mail panel starts inactive and is only shown by the mail button further down.
        var mail = Make("MailPanel", canvas.transform, false);
        InputField Field(string name) { return Add<InputField>(Make(name, mail.transform)); }
        InputField to = Field("To"), subject = Field("Subject"), body = Field("Body");
        var send = Make("SendButton", mail.transform);
        Add<Text>(Make("Text", send.transform), t => t.text = "Envoyer");
        var status = Add<Text>(Make("Status", mail.transform));
        var mailer = Add<UTMailDORRONORPhoto>(mail, m =>
        {
            m.To = to; m.Subject = subject; m.Body = body; m.SendButton = Add<Button>(send); m.emailStatus = status;
            m.S_ZENRILIO_DORRONOR_PHOTO_DISPLAY_AND_SEND = list;
            // When PROGRAM_SMTP is unset or empty, the lambda returns here and the mailer keeps
            // its own server settings.
            string smtp = Environment.GetEnvironmentVariable("PROGRAM_SMTP");
            if (string.IsNullOrEmpty(smtp)) return;
            // The split is at the last colon, so "host:2525" gives server "host" and port 2525.
            int colon = smtp.LastIndexOf(':');
            m.SmtpServer = smtp.Substring(0, colon); m.SmtpPort = int.Parse(smtp.Substring(colon + 1));
            m.EmailAddress = "photos@viewer.example"; m.Password = "viewer"; m.EnableSSL = false;
        });
        // The button first activates the hidden mail panel and only then calls InitMail, so
        // InitMail runs with the panel already active.
        Add<Button>(Make("MailButton", panel.transform)).onClick.AddListener(() => { mail.SetActive(true); mailer.InitMail(); });

        var folders = Make("Folders", canvas.transform);
        // The folder control's currentProject text is a child of the Folders object, made in the
        // same call.
        var control = Add<S_ZENRILIO_FolderControl>(folders, f => f.currentProject = Add<Text>(Make("CurrentProject", folders.transform)));
        Add<Button>(Make("ProjectFolderButton", folders.transform)).onClick.AddListener(control.ProjectFolder);
        Add<Button>(Make("PhotoFolderButton", folders.transform)).onClick.AddListener(control.PhotoFolder);
    }

    /// <summary>A photo camera object: its view camera, its screen and its confirmation screen.</summary>
    static (GameObject, GameObject, GameObject, GameObject, Material) PhotoCamera(string name)
    {
        // The root object and its three children are all named, and the material's name is built
        // from the root's, for example "PhotoCamera" gives "PhotoCameraEcran".
        var go = Make(name);
        var view = Make("Camera", go.transform);
        view.AddComponent<Camera>();
        return (go, view, Make("Ecran", go.transform), Make("EcranConfirm", go.transform), new Material(Shader.Find("Unlit/Texture")) { name = name + "Ecran" });
    }

    /// <summary>The authoring tools' scene: a rig of two cameras photographed once each, and an object's preview capture.</summary>
    public static void ScreenshotTools()
    {
        // The two cameras under the rig are named "CameraFace" and "CameraDessus", and the
        // screenshot script sits on the rig that holds them.
        var rig = Make("ScreenshotCameras");
        foreach (var name in new[] { "CameraFace", "CameraDessus" }) Make(name, rig.transform).AddComponent<Camera>();
        Add<S_ZENRILIO_SCREENSHOT_CAMERA>(rig);
        var previews = Make("Previews");
        Make("Meuble_Haut_60", previews.transform);
        // Meuble_Haut_60 is the only child of Previews, and savePath is given as the relative
        // "Previews".
        Add<S_ZENRILIO_CAPTURE_OBJECTS_SCREENSHOT_PNG>(previews, c => c.savePath = "Previews");
    }
}
