using System;
using System.Diagnostics;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class LauncherTests
{
    /// <summary>Starts a program of that name (a copy of sleep) so that the launcher's process checks see it.</summary>
    static Process Fake(string name, string root)
    {
        string exe = Path.Combine(root, name);
        File.Copy("/bin/sleep", exe);
        File.SetUnixFileMode(exe, UnixFileMode.UserRead | UnixFileMode.UserExecute | UnixFileMode.UserWrite);
        return Process.Start(exe, "60");
    }

    [Fact]
    public void The_sequence_follows_processes_and_status_file()
    {
        string root = Engine.Fresh("launcher");
        var init = Engine.Find<ZENRILIO_Initialisation>("ZENRILIO_Initialisation");
        PlayerLoop.Advance(0.5f);
        Assert.Equal("1", File.ReadAllText(Path.Combine(root, "initMode.txt")));
        // Another run on this machine may have such a program running already.
        if (Process.GetProcessesByName("HtcConnectionUtility").Length == 0)
        {
            Assert.Equal("Lancement de Vive Wireless", init.stepUIText.text);
            Assert.Contains("Vive Wireless : not running", GameObject.Find("Canvas/StatusText").GetComponent<UnityEngine.UI.Text>().text);
        }

        Process wireless = null, monitor = null;
        try
        {
            wireless = Fake("HtcConnectionUtility", root);
            PlayerLoop.Advance(0.5f);
            Assert.Equal("En attente de la connection du casque", init.stepUIText.text);
            File.WriteAllText(Path.Combine(root, "viveStatus.txt"), "connected\n");
            PlayerLoop.Advance(3.5f);
            Assert.Equal("connected", init.headsetStatus);
            // Another run on this machine may have a vrmonitor running already: then the sequence is one step further.
            Assert.Contains(init.stepUIText.text, new[] { "Lancement de SteamVR", "Detection du casque par Steam VR" });
            monitor = Fake("vrmonitor", root);
            PlayerLoop.Advance(0.5f);
            Assert.Equal("Detection du casque par Steam VR", init.stepUIText.text);
            Assert.Contains("Steam VR : running", init.statusUIText.text);
            // The viewer's program can't start here: the error is logged and the launcher stays open.
            PlayerLoop.Advance(11f);
            Assert.False(PlayerLoop.QuitRequested);
        }
        finally
        {
            wireless?.Kill(); monitor?.Kill();
        }
    }

    /// <summary>A mode saved by an editor with its line end starts its sequence; an unknown mode starts none.</summary>
    [Theory]
    [InlineData("2\n", true)]
    [InlineData("3", false)]
    public void The_mode_file_starts_its_sequence_or_none(string mode, bool started)
    {
        string root = Path.Combine(Path.GetTempPath(), "viewer-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "initMode.txt"), mode);
        PlayerLoop.Reset(root);
        Scenes.Start("launcher");
        PlayerLoop.Advance(0.5f);
        Assert.Equal(started, Engine.Find<ZENRILIO_Initialisation>("ZENRILIO_Initialisation").stepUIText.text != "");
    }
}
