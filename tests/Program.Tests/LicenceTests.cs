/*
 * Drives the viewer's licence screens, menu slideshow, branding, version checks and installer
 * download through the scene and frame stepping, with each request sent to a server process fed by
 * a per-test data folder, to a small TCP listener that returns one fixed body, or to a port where
 * connections fail. Every test builds a fresh instance, so the constructor hooks the Unity log
 * into a private list and Dispose unhooks it and restores the server variable and web proxy. Tests
 * wait by stepping frames until a log line or UI state appears, then assert on files, active
 * objects and static licence fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The licence screens, the menu pictures and the update download, against the server stand-in started as
/// a process on a free port with a data folder made here, or a tiny listener with a fixed answer. Nothing here passes a licence check.
/// </summary>
public class LicenceTests : IDisposable
{
    readonly string root = Engine.Fresh();
    /// <summary>
    /// A new GUID per instance keeps each test's served files apart; Serve hands this folder to the
    /// server process, and tests write files under host-named subfolders of it.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "viewer-tests", "servers-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Every read and write of this list takes a lock on it, because the Wait predicates and the
    /// assertions read it while log callbacks add to it.
    /// </summary>
    readonly List<string> log = new List<string>();
    /// <summary>
    /// Saved before StartViewer replaces the default proxy, so that Dispose can put it back for the
    /// next test.
    /// </summary>
    readonly IWebProxy proxy = WebRequest.DefaultWebProxy;
    Process servers;
    TcpListener tiny;

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with an empty log; Dispose
    /// removes this handler again.
    /// </summary>
    public LicenceTests() { Application.logMessageReceived += Log; }

    void Log(string message, string stack, LogType type) { lock (log) log.Add(message); }
    /// <summary>
    /// An ordinal prefix match, so an expected message still matches when details follow it, and
    /// culture settings do not change the result.
    /// </summary>
    bool Logged(string start) { lock (log) return log.Any(l => l.StartsWith(start, StringComparison.Ordinal)); }

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        // Cleared first so that a later test does not inherit this test's server address.
        Environment.SetEnvironmentVariable("PROGRAM_SERVERS", null);
        WebRequest.DefaultWebProxy = proxy;
        // Stopping the listener makes the pending AcceptTcpClientAsync throw, which ends the
        // answer loop at its catch.
        tiny?.Stop();
        // The process is killed only while it still runs; the handle is disposed in either case.
        if (servers != null && !servers.HasExited) servers.Kill();
        servers?.Dispose();
    }

    /// <summary>Starts stubs/Servers on DATA and waits until it listens.</summary>
    string Serve()
    {
        servers = Engine.StartServers(data, out string address);
        return address;
    }

    /// <summary>A listener that answers every request with 200 and the same text, a HEAD request after headDelay ms.</summary>
    string Answer(string text, int headDelay = 0)
    {
        // Port 0 lets the system pick a free port, which the return line reads back from
        // LocalEndpoint.
        tiny = new TcpListener(IPAddress.Loopback, 0);
        tiny.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                // Any accept failure, including the one raised by Stop in Dispose, ends the loop
                // instead of faulting the task.
                try { client = await tiny.AcceptTcpClientAsync(); } catch (Exception) { return; }
                using (client)
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // The first line is the request line, so only its method is checked.
                    bool head = reader.ReadLine().StartsWith("HEAD");
                    // Headers are skipped up to the blank line that ends them, or to the end of
                    // the stream, where ReadLine gives null.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    // Only HEAD requests are delayed, so the slow-server test stalls the
                    // confirmation while GET answers come back at once.
                    if (head) await Task.Delay(headDelay);
                    byte[] body = Encoding.UTF8.GetBytes(text);
                    // Content-Length counts the UTF-8 bytes, not the characters; an empty text
                    // sends a length of 0, which the licence tests read as an empty answer.
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
                    stream.Write(body);
                }
            }
        });
        // Built from the actual bound port, so each listener gets its own address.
        return "http://127.0.0.1:" + ((IPEndPoint)tiny.LocalEndpoint).Port;
    }

    /// <summary>Points the web requests (and the slideshow's HttpWebRequest, as http_proxy does) at the server, then loads the viewer scene.</summary>
    void StartViewer(string server)
    {
        // The server address is set before the scene loads, so that its scripts read it as they
        // start.
        Environment.SetEnvironmentVariable("PROGRAM_SERVERS", server);
        WebRequest.DefaultWebProxy = new WebProxy(server);
        Scenes.Start("viewer");
        PlayerLoop.Step(0.02f);
    }

    static string Unreachable() { return "http://127.0.0.1:" + Engine.FreePort(); }

    /// <summary>
    /// Frames of 0.02 s are stepped with 2 ms real pauses until the predicate holds or 30 real
    /// seconds pass; the final assertion makes a timeout fail the test.
    /// </summary>
    static void Wait(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 30) { PlayerLoop.Step(0.02f); Thread.Sleep(2); }
        Assert.True(done());
    }

    /// <summary>
    /// The default 64 by 36 picture fills 2304 pixels with one colour; a .png name gives PNG bytes
    /// and any other name gives JPG.
    /// </summary>
    static void Picture(string file, Color color, int width = 64, int height = 36)
    {
        var texture = new Texture2D(width, height);
        texture.SetPixels(Enumerable.Repeat(color, width * height).ToArray());
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, file.EndsWith(".png") ? texture.EncodeToPNG() : texture.EncodeToJPG());
    }

    [Fact]
    public void Without_a_key_the_canvas_shows_and_the_server_refuses_the_entered_key()
    {
        StartViewer(Serve());
        var entry = Engine.Find<S_ZENRILIO_NEW_LICENCE_KEY>("NewLicenceKey");
        // The check runs with no delay, and the next frame step lets it run before the canvas is
        // tested.
        entry.Invoke("checkIfThereIsALicence", 0f);
        PlayerLoop.Step(0.02f);
        Assert.True(entry.NewLicenceCanvas.activeSelf);

        entry.licenceKeyInputField.text = "IVR-TEST-0001";
        entry.checkEnteredLicenceKey();
        Wait(() => entry.invalidLicenceKeyUI.activeSelf);
        Assert.Equal("Cette clé de licence est déjà utilisé sur un autre ordinateur", entry.invalidLicenceKeyText.text);
        Assert.False(entry.saveLicenceKeyUI.activeSelf);

        // The server refuses the save with 403, so the static key stays empty and the saved
        // message stays hidden.
        entry.saveLicenceKey();
        Wait(() => Logged("Save request error: 403"));
        Assert.Equal("", S_ZENRILIO_IVR_CFG.licenceKey);
        Assert.False(entry.licenceKeySaved.activeSelf);
    }

    [Theory]
    [InlineData("", "Cette clé de licence n'existe pas")]
    [InlineData(null, null)]
    public void An_empty_answer_is_no_such_key_and_an_unreachable_server_is_logged(string answer, string shown)
    {
        // A null answer picks a port where connections fail; an empty string picks a listener that
        // returns an empty body.
        StartViewer(answer == null ? Unreachable() : Answer(answer));
        var entry = Engine.Find<S_ZENRILIO_NEW_LICENCE_KEY>("NewLicenceKey");
        entry.licenceKeyInputField.text = "IVR-TEST-0001";
        entry.checkEnteredLicenceKey();
        if (shown == null)
        {
            Wait(() => Logged("Load request error: Cannot connect to destination host"));
            Assert.True(entry.enterLicenceKeyUI.activeSelf);
            Assert.False(entry.invalidLicenceKeyUI.activeSelf);
        }
        else
        {
            Wait(() => entry.invalidLicenceKeyUI.activeSelf);
            Assert.Equal(shown, entry.invalidLicenceKeyText.text);
        }
    }

    [Fact]
    public void The_hardware_id_cannot_be_read_here_so_each_reader_quits_and_nothing_passes()
    {
        StartViewer(Unreachable());
        var entry = Engine.Find<S_ZENRILIO_NEW_LICENCE_KEY>("NewLicenceKey");
        var hdid = Engine.Find<getHDid>("HDid");
        var dialog = Engine.Find<StartDialog>("StartDialog");
        dialog.GameScene.SetActive(true);
        // All three readers are enabled in the same frame, so the single step below runs each one,
        // and each logs exactly one "error".
        entry.enabled = hdid.enabled = dialog.enabled = true;
        PlayerLoop.Step(0.02f);
        Assert.True(PlayerLoop.QuitRequested);
        lock (log) Assert.Equal(3, log.Count(l => l == "error"));
        Assert.Null(entry.debugHDid);
        Assert.Null(hdid.myHDid);
        Assert.False(dialog.GameScene.activeSelf);

        // The asset's demo object runs the same check when it enters the trigger.
        var trigger = new GameObject("LicenseCheckTrigger").AddComponent<BoxCollider>();
        // The log is cleared first so that the trigger's own messages are checked in order from
        // the start.
        lock (log) log.Clear();
        // Reflection is needed because OnTriggerEnter is not public; passing true to
        // GetComponentInChildren also finds the component on an inactive child.
        typeof(move).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog.GetComponentInChildren<move>(true), new object[] { trigger });
        lock (log) Assert.Equal(new[] { "error", "Application.Quit" }, log.Take(2));
    }

    /// <summary>
    /// transform.Find returns null for a missing child, so a wrong name fails with a
    /// NullReferenceException rather than returning false.
    /// </summary>
    static bool Shown(Component holder, string name) { return holder.transform.Find(name).gameObject.activeSelf; }

    [Theory]
    [InlineData("refused", "LicenceError", "licence pas attribuée à cet ordinateur", "InvalidLicence")]
    [InlineData("unreachable", "InternetError", "Load request error: Cannot connect to destination host", "NoInternetConnexion")]
    [InlineData("empty", "InternetError", "autre scenario non valide", "InvalidLicence")]
    public void The_stored_key_is_refused_or_offline_and_never_passes(string server, string checkShows, string logged, string managerShows)
    {
        File.WriteAllText(Path.Combine(root, "Persistent", "config.cfg"), "[License]\nlicenceKey = IVR-TEST-0001\n");
        // "refused" uses the server process, "empty" the fixed empty-body listener, and anything
        // else a port where connections fail.
        StartViewer(server == "refused" ? Serve() : server == "empty" ? Answer("") : Unreachable());
        var check = Engine.Find<S_ZENRILIO_IVR_LICENCE_CHECK>("LicenceCheck");
        var manager = Engine.Find<S_ZENRILIO_IVR_LICENCE_MANAGER>("LicenceManager");
        check.StartCoroutine("checkLicenceKeyRoutine");
        // All three conditions must hold in the same check, since the log line and the two screens
        // can appear in different frames.
        Wait(() => Logged(logged) && Shown(check, checkShows) && Shown(manager, managerShows));
        Assert.False(Shown(check, "LicenceValid") || Shown(manager, "ValidLicence") || manager.licenceIsValid);
        // Offline mode is expected in every case except the one where the server is reached and
        // refuses the key.
        Assert.Equal(server != "refused", S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE);
    }

    [Fact]
    public void Licence_info_shows_the_config_values()
    {
        File.WriteAllText(Path.Combine(root, "Persistent", "config.cfg"),
            "[License]\nlicenceKey = IVR-TEST-0001\nlicenceKeyName = Salle d'exposition\nclient = Cuisines Martin\nlocation = Lyon\n");
        StartViewer(Unreachable());
        var info = Engine.Find<S_ZENRILIO_DISPLAY_LICENCE_INFO_UI>("LicenceInfo");
        PlayerLoop.Advance(1.1f);
        Assert.Equal("Clé : IVR-TEST-0001", info.licenceKey.text);
        Assert.Equal("Client : Cuisines Martin", info.clientText.text);
        Assert.Equal("Nom de licence : Salle d'exposition", info.licenceNameText.text);
        Assert.Equal("Lieu : Lyon", info.licenceLocationText.text);
    }

    [Fact]
    public void The_slideshow_shows_the_local_pictures_then_syncs_them_with_the_server_list()
    {
        // The local folder starts with old.jpg and kitchen.jpg and the served folder holds
        // kitchen.jpg and showroom.jpg, so a sync keeps kitchen, adds showroom and deletes old.
        string local = Path.Combine(root, "Persistent", "backgroundImages"), served = Path.Combine(data, "www.slideshow-server.example", "app", "backgroundImages");
        Picture(Path.Combine(local, "old.jpg"), Color.red);
        Picture(Path.Combine(local, "kitchen.jpg"), Color.green);
        Picture(Path.Combine(served, "kitchen.jpg"), Color.green);
        Picture(Path.Combine(served, "showroom.jpg"), Color.blue);
        // The 273 by 95 orange logo is checked later by size and by one pixel's channels.
        Picture(Path.Combine(root, "Data", "StreamingAssets", "ClientLogo.png"), new Color(1f, 0.5f, 0f), 273, 95);
        StartViewer(Serve());
        var show = Engine.Find<S_ZENRILIO_MENU_IMAGE_SLIDESHOW>("BackgroundImages");
        Assert.Equal(2, show.imageArray.Length);
        // The first slide starts fully opaque and the second fully transparent.
        Assert.Equal(new[] { 1f, 0f }, show.imageArray.Select(t => t.GetComponent<Image>().color.a));
        Assert.False(show.GetComponent<Image>().enabled);
        // A picture smaller than the screen gives a sprite of its own size; its texture goes when the pictures are rebuilt.
        var first = show.imageArray[0].GetComponent<Image>().sprite;
        Assert.Equal(new Vector2(64, 36), first.rect.size);

        Wait(() => File.Exists(Path.Combine(local, "showroom.jpg")) && !File.Exists(Path.Combine(local, "old.jpg")));
        // One more frame after the files change, so the slideshow has a chance to rebuild its
        // images.
        PlayerLoop.Step(0.02f);
        Assert.Equal(new[] { "kitchen.jpg", "showroom.jpg" }, Directory.GetFiles(local).Select(Path.GetFileName).OrderBy(n => n));
        Assert.Equal(2, show.transform.childCount);
        // A destroyed Unity object compares equal to null, so this shows the first sprite's
        // texture was destroyed.
        Assert.True(first.texture == null);
        // The blue channels are sorted, so the check holds whatever the order of the images; the
        // margins allow for JPG compression, with the green picture near 0 and the blue picture
        // near 1.
        var blues = show.imageArray.Select(t => t.GetComponent<Image>().sprite.texture.GetPixel(10, 10).b).OrderBy(b => b).ToArray();
        Assert.True(blues[0] < 0.2f && blues[1] > 0.8f);

        // Branding: the client's logo in every logo image, the style's colours in the tagged images.
        var logo = Engine.Find<Image>("ClientLogo").sprite.texture;
        Assert.Equal((273, 95), (logo.width, logo.height));
        Assert.True(logo.GetPixel(5, 5).r > 0.9f && logo.GetPixel(5, 5).g > 0.4f && logo.GetPixel(5, 5).b < 0.1f);
        var style = Engine.Find<S_ZENRILIO_UiStyle>("S_ZENRILIO_UiStyle");
        Assert.Equal(style.solidWindow, Engine.Find<Image>("MenuWindow").color);
        Assert.Equal(style.background, show.GetComponent<Image>().color);
        Assert.Equal(7, GameObject.Find("BackgroundSlides").transform.childCount);

        // Each background slide goes 15 s after it came, the next one over it, and the others stay shown.
        PlayerLoop.Advance(40f, 0.25f);
        var slides = GameObject.Find("BackgroundSlides").transform;
        // Two counts are accepted for 40 s of slides, since a new slide may or may not have
        // arrived by the end.
        Assert.InRange(slides.childCount, 7, 8);
        Assert.All(slides.Cast<Transform>(), s => Assert.True(s.gameObject.activeSelf, s.name));
    }

    [Fact]
    public void An_unreachable_server_leaves_the_local_pictures()
    {
        string picture = Path.Combine(root, "Persistent", "backgroundImages", "kitchen.jpg");
        Picture(picture, Color.green);
        StartViewer(Unreachable());
        // Game time, not real time, is waited on, so the sync has had more than 5 s of frames to
        // fail.
        Wait(() => Time.time > 5f);
        Assert.True(File.Exists(picture));
    }

    [Fact]
    public void The_menu_runs_on_while_the_server_is_slow_to_confirm_a_picture()
    {
        string picture = Path.Combine(root, "Persistent", "backgroundImages", "slow.jpg");
        StartViewer(Answer("slow.jpg", 3000));
        double longest = 0;
        var clock = Stopwatch.StartNew();
        while (!File.Exists(picture) && clock.Elapsed.TotalSeconds < 30)
        {
            // Each frame's real duration is measured so that the longest one can be compared with
            // the 3000 ms HEAD delay.
            var frame = Stopwatch.StartNew();
            PlayerLoop.Step(0.02f);
            longest = Math.Max(longest, frame.Elapsed.TotalSeconds);
            Thread.Sleep(2);
        }
        Assert.True(File.Exists(picture));
        // A frame under 1.5 s shows that the 3 s wait for the confirmation never blocked a single
        // frame.
        Assert.True(longest < 1.5, "a frame took " + longest + " s");
    }

    [Theory]
    [InlineData("6.1.0", "0.3.2.0", true)]
    [InlineData("5.2.9", "0.3.1.0", false)]
    public void The_licence_screens_report_an_update_when_the_server_has_another_version(string last, string lastManager, bool update)
    {
        // Each tuple writes one version file into the folder that its check reads.
        foreach (var (folder, file, text) in new[] { ("licensing.example/ivr5", "ivr5_lastversion.txt", last), ("vr-licensing.example/updater", "lastversion_0.3.x.x.txt", lastManager) })
        {
            Directory.CreateDirectory(Path.Combine(data, folder));
            File.WriteAllText(Path.Combine(data, folder, file), text);
        }
        StartViewer(Serve());
        PlayerLoop.Advance(0.3f);
        var check = Engine.Find<S_ZENRILIO_IVR_LICENCE_CHECK>("LicenceCheck");
        var manager = Engine.Find<S_ZENRILIO_IVR_LICENCE_MANAGER>("LicenceManager");
        check.StartCoroutine("checkInstantVRVersionRoutine");
        manager.StartCoroutine("checkInstantVRVersion");
        // Two matching lines means both coroutines have read their version, so all three update
        // indicators can be compared.
        Wait(() => { lock (log) return log.Count(l => l.StartsWith("La dernière version de Instant VR est la : ")) == 2; });
        Assert.Equal(update, Shown(check, "UpdateAvailable"));
        // GameObject.Find only returns active objects, so a found button means it is shown.
        Assert.Equal(update, GameObject.Find("UpdateButton") != null);
        Assert.Equal(update, Shown(manager, "UpdateApp"));
    }

    [Fact]
    public void The_installer_is_downloaded_to_streaming_assets_and_starting_it_fails_here()
    {
        // The button is on the message that the version check shows when a newer version exists.
        Directory.CreateDirectory(Path.Combine(data, "licensing.example", "ivr5"));
        File.WriteAllText(Path.Combine(data, "licensing.example", "ivr5", "ivr5_lastversion.txt"), "6.1.0");
        StartViewer(Serve());
        Engine.Find<S_ZENRILIO_IVR_LICENCE_CHECK>("LicenceCheck").StartCoroutine("checkInstantVRVersionRoutine");
        Wait(() => GameObject.Find("UpdateButton") != null);
        string bat = Path.Combine(root, "Data", "StreamingAssets", "ivr5_download_and_install.bat");
        // An installer missing on the server is neither written nor started.
        Engine.Find<Button>("UpdateButton").OnPointerClick(null);
        Wait(() => Logged("Downloading bat file failed : 404"));
        // A short advance lets anything that would follow a failed download run before the file is
        // checked.
        PlayerLoop.Advance(0.1f);
        Assert.False(File.Exists(bat));
        Assert.False(Logged("System.ComponentModel.Win32Exception"));

        Directory.CreateDirectory(Path.Combine(data, "downloads.example", "ivr5"));
        File.WriteAllText(Path.Combine(data, "downloads.example", "ivr5", "ivr5_download_and_install.bat"), "echo installing\r\n");
        Engine.Find<Button>("UpdateButton").OnPointerClick(null);
        // A Win32Exception from starting the .bat file shows that the download was written first
        // and only the start failed, leaving the viewer open.
        Wait(() => Logged("System.ComponentModel.Win32Exception"));
        Assert.Equal("echo installing\r\n", File.ReadAllText(bat));
        Assert.False(PlayerLoop.QuitRequested);
    }
}
