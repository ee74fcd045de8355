using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class WebTests : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

    /// <summary>A tiny server on a free port: a path with "/ok" answers 200 with the request line and Host, anything else 404.</summary>
    public WebTests()
    {
        Engine.Fresh();
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); } catch (Exception) { return; }
                using (client)
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string line = reader.ReadLine(), host = "", h;
                    while (!string.IsNullOrEmpty(h = reader.ReadLine())) if (h.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = h.Substring(5).Trim();
                    bool ok = line.Contains("/ok");
                    byte[] body = Encoding.UTF8.GetBytes(ok ? line + " " + host : "missing");
                    byte[] head = Encoding.ASCII.GetBytes((ok ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head); stream.Write(body);
                }
            }
        });
        Environment.SetEnvironmentVariable("PROGRAM_SERVERS", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
    }

    public void Dispose()
    {
        listener.Stop();
        Environment.SetEnvironmentVariable("PROGRAM_SERVERS", null);
    }

    static void Wait(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 20) { PlayerLoop.Step(0.02f); Thread.Sleep(5); }
        Assert.True(done());
    }

    [Fact]
    public void Get_goes_to_PROGRAM_SERVERS_with_original_host_path_and_query()
    {
        using var request = UnityWebRequest.Get("http://www.projects-service.example/cloud/ok.php?id=7");
        var op = request.SendWebRequest();
        Wait(() => op.isDone);
        Assert.False(request.isNetworkError || request.isHttpError);
        Assert.Null(request.error);
        Assert.Equal(200, request.responseCode);
        Assert.Equal("GET /cloud/ok.php?id=7 HTTP/1.1 www.projects-service.example", request.downloadHandler.text);
    }

    [Fact]
    public void Status_404_sets_error_and_isHttpError_for_UnityWebRequest_and_WWW()
    {
        using var request = UnityWebRequest.Get("http://www.licence-server.example/nothing");
        var op = request.SendWebRequest();
        var www = new WWW("http://www.licence-server.example/nothing");
        Wait(() => op.isDone && www.isDone);
        Assert.True(request.isHttpError);
        Assert.False(request.isNetworkError);
        Assert.Equal(404, request.responseCode);
        Assert.Equal("HTTP/1.1 404 Not Found", request.error);
        Assert.Equal("404 Not Found", www.error);
        Assert.Equal("missing", www.text);
    }

    [Fact]
    public void Unreachable_server_gives_isNetworkError()
    {
        listener.Stop();
        using var request = UnityWebRequest.Get("http://www.licence-server.example/ok");
        var op = request.SendWebRequest();
        var www = new WWW("http://www.licence-server.example/ok");
        Wait(() => op.isDone && www.isDone);
        Assert.True(request.isNetworkError);
        Assert.False(request.isHttpError);
        Assert.Equal("Cannot connect to destination host", request.error);
        Assert.Equal("Cannot connect to destination host", www.error);
        Assert.Empty(www.bytes);
    }
}
