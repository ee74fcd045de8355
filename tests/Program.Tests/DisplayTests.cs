/*
 * Each test starts the viewer scene from a fresh engine root with a given config.cfg text, drives
 * its UI, simulated input and player-loop clock, and asserts on quality settings, cameras, sky,
 * light, panorama, screensaver, survey browser and unpacked material archives. Viewer puts input,
 * headset presence and network reachability back to fixed values before each start, so a test does
 * not inherit another's state. The survey test runs a small loopback HTTP server and points the
 * PROGRAM_SERVERS environment variable at it, clearing both afterwards. Tests that hook
 * Application.logMessageReceived or change the current directory undo this in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SharpConfig;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;
using Wilberforce.VAO;
using Xunit;
using ZenFulcrum.EmbeddedBrowser;

/// <summary>Display and environment, screensaver, survey and 2020 custom materials, run through the host's viewer scene.</summary>
public class DisplayTests
{
    /// <summary>A fresh viewer started on the given config.cfg text.</summary>
    static string Viewer(string config)
    {
        // The config is written under the new root's Persistent folder before Scenes.Start, so the
        // scene's first read of config.cfg finds this text.
        string root = Engine.Fresh();
        File.WriteAllText(Path.Combine(root, "Persistent", "config.cfg"), config);
        // Clears pressed keys, axes and the mouse left by an earlier test.
        Input.Clear();
        // No headset user and a LAN connection are the defaults every test starts from; the
        // offline survey test changes reachability only after its viewer is up.
        XRDevice.userPresence = UserPresenceState.NotPresent;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Scenes.Start("viewer");
        return root;
    }
    /// <summary>
    /// Calls the button's click handler directly with default (left-button) event data, so no
    /// raycast or pointer position is involved; Unity's Button still ignores the click unless it is
    /// active and interactable.
    /// </summary>
    static void Click(string name) { Engine.Find<Button>(name).OnPointerClick(new PointerEventData(EventSystem.current)); }
    /// <summary>
    /// Find by object name; throws or fails in Engine.Find if the name is absent, so a renamed
    /// label breaks the test here.
    /// </summary>
    static string Text(string name) { return Engine.Find<Text>(name).text; }

    [Fact]
    public void Quality_levels_follow_the_config_and_the_toggles_and_the_sky_follows_its_sliders()
    {
        // Level 1 with AO off: after 1.1 s of loop the level's settings are applied, with 2x MSAA,
        // no shadows, and post-processing and VAO both off on the simulator and headset cameras.
        string root = Viewer("[Graphics]\nQualityLevel = 1\nao = False\n[License]\nclient = Cuisines Martin\n");
        var cameras = new[] { GameObject.Find("SimulatorCamera"), GameObject.Find("HeadsetCamera") };
        PlayerLoop.Advance(1.1f);
        Assert.Equal(2, QualitySettings.antiAliasing);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.All(cameras, c => Assert.False(c.GetComponent<PostProcessLayer>().enabled || c.GetComponent<VAOEffectCommandBuffer>().enabled));
        Assert.False(Engine.Find<Toggle>("AoToggle").isOn);
        // The licence client from the config is shown after the "CLIENT : " prefix.
        Assert.Equal("CLIENT : Cuisines Martin", Text("Client"));
        // Switching TAA on moves the camera's layer to temporal AA; the same tuple also checks
        // that the profile's first effect is disabled and that the colour grading saturation of
        // -15 is mirrored in its label.
        Engine.Find<Toggle>("TaaToggle").isOn = true;
        var effects = Engine.Find<PostProcessVolume>("PostProcessVolume").profile.settings;
        Assert.Equal((PostProcessLayer.Antialiasing.TemporalAntialiasing, false, -15f, "SATURATION : -15"), (cameras[0].GetComponent<PostProcessLayer>().antialiasingMode, effects[0].enabled.value, ((ColorGrading)effects[1]).saturation.value, Text("SaturationText")));

        // The quality toggles form a group: choosing level 3 turns level 1 off, raises MSAA to 8x
        // with all shadows and TAA on both cameras, and writes QualityLevel = 3 back to
        // config.cfg, read here again through SharpConfig.
        Engine.Find<Toggle>("QualityLevel3").isOn = true;
        Assert.False(Engine.Find<Toggle>("QualityLevel1").isOn);
        Assert.Equal(8, QualitySettings.antiAliasing);
        Assert.Equal(ShadowQuality.All, QualitySettings.shadows);
        Assert.All(cameras, c => Assert.Equal(PostProcessLayer.Antialiasing.TemporalAntialiasing, c.GetComponent<PostProcessLayer>().antialiasingMode));
        Assert.Equal(3, Configuration.LoadFromFile(Path.Combine(root, "Persistent", "config.cfg"))["Graphics"]["QualityLevel"].IntValue);
        // The AO toggle now turns the VAO effect on for both cameras.
        Engine.Find<Toggle>("AoToggle").isOn = true;
        Assert.All(cameras, c => Assert.True(c.GetComponent<VAOEffectCommandBuffer>().enabled));

        // The sky starts at 12:00 on 30/05. The day slider counts days of the year: 31 days of
        // January plus 28 of February are 59, so 60 is 1 March, shown "01/03", and 12.5 hours is
        // shown "12:30".
        var sky = GameObject.Find("SkyDome").GetComponent<TOD_Sky>().Cycle;
        Assert.Equal(("12:00", "30/05", 12f, 30, 5), (Text("SunTimeText"), Text("SunDayText"), sky.Hour, sky.Day, sky.Month));
        Engine.Find<Slider>("SunTime").value = 12.5f;
        Engine.Find<Slider>("SunDay").value = 60f;
        Assert.Equal(("12:30", "01/03", 12.5f, 1, 3), (Text("SunTimeText"), Text("SunDayText"), sky.Hour, sky.Day, sky.Month));
        // The month slider sets the sky's month and the label names it in French.
        Engine.Find<Slider>("SunMonth").value = 8f;
        Assert.Equal(("MOIS : AOUT", 8), (Text("SunMonthText"), sky.Month));
        // The north slider turns the sky dome about y; 90 gives a yaw of 90 degrees, compared to 3
        // decimals.
        Engine.Find<Slider>("SunNorth").value = 90f;
        Assert.Equal(90f, GameObject.Find("SkyDome").transform.eulerAngles.y, 3);
    }

    [Fact]
    public void Light_panorama_view_and_probes_follow_their_controls()
    {
        // With an empty config the defaults are fullscreen and quality level 5.
        Viewer("");
        PlayerLoop.Step(0.02f);
        Assert.True(Screen.fullScreen);
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        var sun = Engine.Find<Light>("SceneLight");
        // One step of orientation up and one of intensity down; the expected yaw is 363 × 0.6 =
        // 217.8 degrees and the intensity 0.9.
        Click("OrientationMore"); Click("IntensityLess");
        PlayerLoop.Step(0.02f);
        Assert.Equal(363f * 0.6f, sun.transform.eulerAngles.y, 2);
        Assert.Equal(0.9f, sun.intensity, 4);
        // From the starting background, Next gives "Ville" and two Previous give "Bord de mer",
        // the entry before the start.
        Click("BackgroundNext");
        Assert.Equal("Ville", Text("BackgroundName"));
        Click("BackgroundPrevious"); Click("BackgroundPrevious");
        Assert.Equal("Bord de mer", Text("BackgroundName"));

        var pano = Engine.Find<MeshRenderer>("Pano360");
        var preview = Engine.Find<Image>("Pano360Preview");
        // Material and preview sprite change together: from "Campagne", Previous gives "Bord de
        // mer" and two Next from there give "Ville"; dropdown index 2 selects "Bord de mer".
        Assert.Equal(("Pano360 Campagne", "Preview Campagne"), (pano.material.name, preview.sprite.name));
        Click("Pano360Previous");
        Assert.Equal(("Pano360 Bord de mer", "Preview Bord de mer"), (pano.material.name, preview.sprite.name));
        Click("Pano360Next"); Click("Pano360Next");
        Assert.Equal("Pano360 Ville", pano.material.name);
        Engine.Find<Dropdown>("Pano360Dropdown").value = 2;
        Assert.Equal("Pano360 Bord de mer", pano.material.name);

        var simulator = Engine.Find<Camera>("SimulatorCamera");
        // Windowed, the simulator camera covers the right 70% of the screen from x = 0.3;
        // fullscreen gives it the whole viewport. GameObject.Find returns null for inactive
        // objects, which is why the hidden windowed UI is asserted null.
        Assert.Equal(new Rect(0.3f, 0, 0.7f, 1), simulator.rect);
        Click("FullscreenButton");
        Assert.Equal(new Rect(0, 0, 1, 1), simulator.rect);
        Assert.True(GameObject.Find("FullscreenUI").activeSelf);
        Assert.Null(GameObject.Find("WindowedUI"));

        // Log messages are collected over 2.1 s to see the probe update on its own; the handler is
        // removed in finally so it cannot add to this list during later tests.
        var logs = new List<string>();
        Application.LogCallback log = (text, stack, type) => logs.Add(text);
        Application.logMessageReceived += log;
        try { PlayerLoop.Advance(2.1f); }
        finally { Application.logMessageReceived -= log; }
        Assert.Contains("Updating reflection probe ReflectionProbe", logs);
        // Every second trigger press renders the probe: one render between the two reads of the render count.
        var probe = Engine.Find<ReflectionProbe>("ReflectionProbe");
        var controller = Engine.Find<VRTK.VRTK_ControllerEvents>("RightController");
        // Each RenderProbe call is a render too: before, plus one for the first read, one for the
        // second read and one for the second press, gives before + 3.
        int before = probe.RenderProbe();
        controller.OnTriggerPressed(new VRTK.ControllerInteractionEventArgs());
        Assert.Equal(before + 1, probe.RenderProbe());
        controller.OnTriggerPressed(new VRTK.ControllerInteractionEventArgs());
        Assert.Equal(before + 3, probe.RenderProbe());
    }

    [Fact]
    public void Auto_level_steps_up_at_a_high_frame_rate_and_down_at_a_low_one()
    {
        // Configured level 4 shows as manager level 2 with 4x MSAA after 1.1 s.
        Viewer("[Graphics]\nQualityLevel = 4\n");
        var manager = Engine.Find<S_ZENRILIO_VISUAL_QUALITY_MANAGER>("QualityPanel");
        PlayerLoop.Advance(1.1f);
        Assert.Equal(2, manager.qualityLevel);
        Assert.Equal(4, QualitySettings.antiAliasing);
        // Three seconds at 60 fps leave the label at plain "Auto". Steps of 0.01 s (100 fps) raise
        // it to "Auto (3/3)" with 8x MSAA within 10 s. Steps of 0.05 s (20 fps) then lower it one
        // level at a time to 1/3, ending with 2x MSAA and no shadows. StepUntil returns false when
        // its time budget runs out first.
        PlayerLoop.Advance(3f, 1f / 60f);
        Assert.Equal("Auto", manager.autoLevelText.text);
        Assert.True(PlayerLoop.StepUntil(() => manager.autoLevelText.text == "Auto (3/3)", 10f, 0.01f));
        Assert.Equal(8, QualitySettings.antiAliasing);
        Assert.True(PlayerLoop.StepUntil(() => manager.autoLevelText.text == "Auto (2/3)", 30f, 0.05f));
        Assert.True(PlayerLoop.StepUntil(() => manager.autoLevelText.text == "Auto (1/3)", 30f, 0.05f));
        Assert.Equal((2, ShadowQuality.Disable), (QualitySettings.antiAliasing, QualitySettings.shadows));
    }

    [Fact]
    public void Idle_viewer_warns_then_plays_the_video_until_the_mouse_moves()
    {
        // Delay 30 s with a video screensaver: the French warning is already shown at 19 s, and
        // within 15 s more the screensaver scene is active.
        Viewer("[Screensaver]\nscreensaverDelay = 30\nscreensaverType = Video\nscreensaverVideoUrl = http://videos.example/veille.mp4\n");
        PlayerLoop.Advance(19f);
        Assert.True(GameObject.Find("Canvas/ScreensaverMessage").activeSelf);
        Assert.StartsWith("Le logiciel va bientôt lancer l'écran de veille", Text("ScreensaverMessage"));
        Assert.True(PlayerLoop.StepUntil(() => SceneManager.GetActiveScene().name == "Instant-VR_screensaver", 15f));
        // One more step lets the player start: it has the configured URL, is enabled and playing,
        // and the cursor is hidden.
        PlayerLoop.Step(0.02f);
        var player = Engine.Find<UniversalMediaPlayer>("ScreensaverVideo");
        Assert.Equal(("http://videos.example/veille.mp4", true, true), (player.Path, player.enabled, player.IsPlaying));
        Assert.False(Cursor.visible);

        // A single frame of mouse movement returns to the main scene with the cursor shown; the
        // axis is cleared afterwards so later steps see no movement.
        Input.SetAxis("Mouse X", -0.4f);
        PlayerLoop.Step(0.02f);
        Input.Clear();
        Assert.Equal(("Instant-VR", true), (SceneManager.GetActiveScene().name, Cursor.visible));
    }

    [Fact]
    public void A_key_resets_the_idle_time_and_the_menu_reloads_once_the_delay_is_reached()
    {
        // Menu screensaver with the same 30 s delay: the warning shows at 19 s.
        Viewer("[Screensaver]\nscreensaverDelay = 30\nscreensaverType = Menu\n");
        var idle = Engine.Find<S_ZENRILIO_DETECT_INACTIVITY>("Screensaver");
        PlayerLoop.Advance(19f);
        Assert.True(idle.screensaverMessageGo.activeSelf);
        // Space, held for one 0.02 s step, sets the idle time back to 0 and hides the warning.
        Input.Press("Space");
        PlayerLoop.Step(0.02f);
        Input.Clear();
        Assert.Equal(0f, idle.inactiveTime);
        Assert.False(idle.screensaverMessageGo.activeSelf);
        // 28 s later the count is still under the delay and the component exists. Within 6 s more
        // the scene reloads, and the destroyed component compares equal to null through Unity's
        // overloaded ==. The new Screensaver starts from 0.
        PlayerLoop.Advance(28f);
        Assert.True(idle != null && idle.inactiveTime <= 30f);
        Assert.True(PlayerLoop.StepUntil(() => idle == null, 6f));
        Assert.Equal(0f, Engine.Find<S_ZENRILIO_DETECT_INACTIVITY>("Screensaver").inactiveTime);
    }

    /// <summary>Answers every request on a local port with the page, keeping the first line and host of each.</summary>
    static TcpListener Serve(string page, List<string> requests)
    {
        // Port 0 lets the system choose a free port, read back from LocalEndpoint below.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The background task serves one connection at a time until listener.Stop makes
        // AcceptTcpClient throw the SocketException that ends the loop.
        Task.Run(() =>
        {
            try
            {
                while (true)
                    using (TcpClient c = listener.AcceptTcpClient())
                    {
                        var s = c.GetStream();
                        var got = new StringBuilder();
                        var buf = new byte[4096];
                        while (!got.ToString().Contains("\r\n\r\n")) got.Append(Encoding.ASCII.GetString(buf, 0, s.Read(buf, 0, buf.Length)));
                        string[] lines = got.ToString().Split("\r\n");
                        // Keeps the request line and the Host header (Array.Find gives null,
                        // concatenated as empty, when there is none); the lock guards the adds
                        // made from this task.
                        lock (requests) requests.Add(lines[0] + " " + Array.Find(lines, l => l.StartsWith("Host:")));
                        // Content-Length counts UTF-8 bytes, not characters, so a page with
                        // accented text still matches; Connection: close lets each request end
                        // with its socket.
                        byte[] reply = Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + Encoding.UTF8.GetByteCount(page) + "\r\nConnection: close\r\n\r\n" + page);
                        s.Write(reply, 0, reply.Length);
                    }
            }
            catch (SocketException) { }
        });
        // The viewer's server calls go to this listener; each request keeps its own Host header,
        // which is how the survey test tells its requests apart.
        Environment.SetEnvironmentVariable("PROGRAM_SERVERS", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        return listener;
    }

    [Fact]
    public void The_survey_button_opens_the_configured_survey_in_the_browser()
    {
        var requests = new List<string>();
        // The listener must be up and the environment variable set before the viewer starts.
        var listener = Serve("<h1>Votre avis</h1>", requests);
        try
        {
            // Survey switched on with a URL carrying a query string.
            Viewer("[Survey]\nsurveyUrl = http://survey.example/form?id=7\nsurveyState = True\n");
            PlayerLoop.Advance(1f);
            Click("SurveyButton");
            var browser = Engine.Find<Browser>("Browser");
            Assert.True(GameObject.Find("Canvas/Survey").activeSelf);
            Assert.Equal("http://survey.example/form?id=7", browser.Url);
            // Other parts of the viewer (the bundle manager) also call their servers: only the survey host counts.
            Predicate<string> survey = r => r.EndsWith("Host: survey.example");
            // Waits up to 30 s for the page to load and for exactly two requests with the survey
            // host; each must be a GET of the configured path and query.
            Assert.True(PlayerLoop.StepUntil(() => browser.IsLoaded && requests.FindAll(survey).Count == 2, 30f));
            Assert.Equal("<h1>Votre avis</h1>", browser.Text);
            Assert.All(requests.FindAll(survey), r => Assert.Equal("GET /form?id=7 HTTP/1.1 Host: survey.example", r));
        }
        finally
        {
            // Clears the environment variable and stops the listener, which ends the accept loop,
            // even when an assertion fails.
            Environment.SetEnvironmentVariable("PROGRAM_SERVERS", null);
            listener.Stop();
        }
    }

    [Fact]
    public void Offline_or_switched_off_the_survey_stays_closed()
    {
        // Two cases: survey on but the network lost after start, and survey off with the network
        // up. In both, the click leaves the panel inactive and the browser URL empty.
        foreach (var (state, reachability) in new[] { ("True", NetworkReachability.NotReachable), ("False", NetworkReachability.ReachableViaLocalAreaNetwork) })
        {
            Viewer("[Survey]\nsurveyUrl = http://survey.example/form\nsurveyState = " + state + "\n");
            PlayerLoop.Advance(1f);
            Application.internetReachability = reachability;
            Click("SurveyButton");
            PlayerLoop.Advance(1f);
            var show = Engine.Find<S_ZENRILIO_SHOW_SURVEY>("ShowSurvey");
            Assert.False(show.survey.activeSelf);
            Assert.Equal("", show.browser.Url);
        }
        // Puts reachability back after the offline case.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    [Fact]
    public void Custom_material_archives_are_unpacked_and_their_textures_moved_to_the_user_textures()
    {
        // A unique temporary folder; the material root and user texture folders are built under
        // it, and the current directory is switched to it while the viewer runs.
        string dir = Path.Combine(Path.GetTempPath(), "viewer-tests", Guid.NewGuid().ToString("N"));
        string racine = Path.Combine(dir, "C:/ProgramData/20-20 Technologies/Custom materials/Racine");
        string textures = Path.Combine(dir, "C:/Users/sampleuser/Documents/Instant VR files/Textures");
        Directory.CreateDirectory(racine);
        Directory.CreateDirectory(textures);
        // Each archive holds a material.xml with code, scale 600 and texture file name, and a
        // chene.jpg whose content names the code, so a moved file shows which archive it came
        // from.
        void Archive(string name, string code, string texture)
        {
            using (var zip = ZipFile.Open(Path.Combine(racine, name), ZipArchiveMode.Create))
            {
                using (var w = new StreamWriter(zip.CreateEntry("material.xml").Open()))
                    w.Write("<?xml version=\"1.0\"?><MaterialViewData><Code>" + code + "</Code><Scale>600</Scale><TxtureFileName>" + texture + "</TxtureFileName></MaterialViewData>");
                using (var w = new StreamWriter(zip.CreateEntry("chene.jpg").Open())) w.Write("jpeg " + code);
            }
        }
        Archive("V12.zip", "V12", "chene.jpg");
        // V13 names a texture with ../ segments leading out of its unpacked folder.
        Archive("V13.zip", "V13", "../../../escape.jpg");
        var logs = new List<string>();
        Application.LogCallback log = (text, stack, type) => logs.Add(text);
        string cwd = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(dir);
        Application.logMessageReceived += log;
        try
        {
            Viewer("");
            PlayerLoop.Step(0.02f);
            // V12's texture ends in the user textures as USER_VIS12.jpg and is gone from its
            // unpacked folder, so it was moved, not copied.
            Assert.Equal("jpeg V12", File.ReadAllText(Path.Combine(textures, "USER_VIS12.jpg")));
            Assert.False(File.Exists(Path.Combine(racine, "V12", "chene.jpg")));
            // V13 is logged as an invalid texture path and its texture stays where it was
            // unpacked.
            Assert.Contains("Chemin de texture invalide : V13", logs);
            Assert.True(File.Exists(Path.Combine(racine, "V13", "chene.jpg")));
            // Once XMLParsing is deactivated only the two archives are left in the material root.
            // Entries are sorted because GetFileSystemEntries gives no order.
            GameObject.Find("XMLParsing").SetActive(false);
            var left = Array.ConvertAll(Directory.GetFileSystemEntries(racine), Path.GetFileName);
            Array.Sort(left);
            Assert.Equal(new[] { "V12.zip", "V13.zip" }, left);
        }
        finally
        {
            // Unhooked and the directory restored in finally, so a failure does not leave later
            // tests in the temporary folder.
            Application.logMessageReceived -= log;
            Directory.SetCurrentDirectory(cwd);
        }
    }
}
