using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh root folder and loop for each test, the program's scenes registered as the host does.</summary>
public static class Engine
{
    public static string Fresh(string program = null)
    {
        string root = Path.Combine(Path.GetTempPath(), "viewer-tests", Guid.NewGuid().ToString("N"));
        PlayerLoop.Reset(root);
        // A new process: the settings object's "first instance" flag starts false.
        typeof(S_ZENRILIO_IVR_CFG).GetField("created", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        S_ZENRILIO_IVR_CFG.cfg = new SharpConfig.Configuration();
        // A new process: the offline mode, which an earlier licence check may have set, starts false.
        S_ZENRILIO_IVR_STATICS._OFFLIGNE_MODE = false;
        I2.Loc.LocalizationManager.CurrentLanguage = "French";
        // Tests begin behind the licence check, which can't pass here.
        Scenes.BehindLicence = true;
        if (program != null) Scenes.Start(program);
        return root;
    }

    public static T Find<T>(string objectName) where T : Component
    {
        return GameObject.Find(objectName).GetComponent<T>();
    }

    /// <summary>A port of 127.0.0.1 that nothing listens on.</summary>
    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Starts stubs/Servers (built with the solution, in this assembly's configuration) on the data folder and
    /// waits until it listens; gives its address.</summary>
    public static Process StartServers(string data, out string address)
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        var top = dir;
        while (!File.Exists(Path.Combine(top.FullName, "Program.sln"))) top = top.Parent;
        string dll = Path.Combine(top.FullName, "stubs", "Servers", "bin", dir.Parent.Name, "net10.0", "Servers.dll");
        int port = FreePort();
        var servers = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { dll, port.ToString(), data }, UseShellExecute = false });
        var clock = Stopwatch.StartNew();
        while (true)
        {
            try { using (new TcpClient("127.0.0.1", port)) break; }
            catch (SocketException) when (clock.Elapsed.TotalSeconds < 20) { Thread.Sleep(100); }
        }
        address = "http://127.0.0.1:" + port;
        return servers;
    }
}
