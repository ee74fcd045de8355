// The engine's part: builds the scenes of both programs as the editor would have saved them, and registers them by name.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Registers the scenes of a program ("launcher" or "viewer") in build order and loads the first one.</summary>
    public static void Start(string program)
    {
        // The user's home, with its desktop, lives under the root folder, so the settings' default import folder does too.
        Environment.SetEnvironmentVariable("HOME", Application.Root);
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.Root, "Desktop"));
        if (program == "launcher") SceneManager.RegisterScene("launcher", Launcher);
        else
        {
            SceneManager.RegisterScene("Instant-VR", Viewer);
            SceneManager.RegisterScene("Instant-VR_screensaver", ScreensaverScene);
            SceneManager.RegisterScene("quit_scene", QuitScene);
            SceneManager.RegisterScene("screenshot_tools", ScreenshotTools);
            SceneManager.RegisterScene("ab_updater", AbUpdaterScene);
            SceneManager.RegisterScene("Instant-VR_updater", AppUpdaterScene);
            SceneManager.RegisterScene("Instant-VR_HeadsetCheck", HeadsetCheckScene);
            SceneManager.RegisterScene("Instant-VR_HeadsetInitialisation", HeadsetInitialisationScene);
            // The host's players of the headset user and of the desktop mouse play in every scene: they survive scene loads.
            UnityEngine.Object.DontDestroyOnLoad(Add<HostVrUser>(Make("HostVrUser")));
            UnityEngine.Object.DontDestroyOnLoad(Add<HostMouse>(Make("HostMouse")));
        }
        SceneManager.LoadScene(0);
        PlayerLoop.Step(0f);
    }

    /// <summary>A new object, inactive until Wake, so that fields are set before Awake as a scene load does.</summary>
    public static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }
    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        bool wasActive = go.activeSelf;
        go.SetActive(false);
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        go.SetActive(wasActive);
        return c;
    }

    public static void Launcher()
    {
        var canvas = Make("Canvas");
        var status = Add<Text>(Make("StatusText", canvas.transform));
        var step = Add<TextMeshProUGUI>(Make("StepText", canvas.transform));
        Add<ZENRILIO_Initialisation>(Make("ZENRILIO_Initialisation"), c => { c.statusUIText = status; c.stepUIText = step; });
    }

    public static void Viewer()
    {
        var cfg = Make("S_ZENRILIO_IVR_CFG");
        Add<S_ZENRILIO_IVR_CFG>(cfg);
        Add<S_ZENRILIO_IVR_STATICS>(cfg);
        Add<S_ZENRILIO_IVR_CHECK_IF_CFG_IS_LOADED>(Make("CheckCfg"));

        var menu = Make("Menu");
        var quitMessage = Make("QuitMessage", menu.transform, false);
        Add<Text>(quitMessage, t => t.text = "Fermeture...");
        var quit = Add<S_ZENRILIO_QUIT_FUNCTION>(menu, q => q.quitMessage = quitMessage);
        var quitButton = UiButton("QuitButton", menu.transform, "Quitter", quit.startQuit);
        var disableQuit = Add<S_ZENRILIO_DISABLE_QUIT_BUTTON>(menu, d => d.quitBtn = quitButton.gameObject);
        quitButton.onClick.AddListener(disableQuit.disableQuitButtonFor3Seconds);
        Add<S_ZENDARIX_BASIC_FUNCTIONS>(menu);
        Add<MainMenu>(menu);
        ViewerUi(Make("Canvas"));
        ViewerDisplay(GameObject.Find("Canvas").transform);
        Photos();
        ViewerStats();
        ViewerVr();
        ViewerImport();
        ViewerVrml();
        Licence();
        ViewerGltf();
        ViewerDoors(GameObject.Find("Canvas").transform);
        ViewerBundles();
    }

    public static void QuitScene()
    {
        Add<S_ZENRILIO_QUIT_AT_START>(Make("Quit"));
    }
}
