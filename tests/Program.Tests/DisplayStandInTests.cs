using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using ZenFulcrum.EmbeddedBrowser;

/// <summary>The browser stand-in fetches its page from PROGRAM_SERVERS with the page's own host and path.</summary>
public class DisplayStandInTests
{
    [Fact]
    public void Browser_fetches_the_page_through_the_servers_address()
    {
        Engine.Fresh();
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string head = null;
        Task serve = Task.Run(() =>
        {
            using (TcpClient c = listener.AcceptTcpClient())
            {
                var s = c.GetStream();
                var got = new StringBuilder();
                var buf = new byte[4096];
                while (!got.ToString().Contains("\r\n\r\n")) got.Append(Encoding.ASCII.GetString(buf, 0, s.Read(buf, 0, buf.Length)));
                head = got.ToString();
                byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 11\r\nConnection: close\r\n\r\nsurvey page");
                s.Write(reply, 0, reply.Length);
            }
        });
        Environment.SetEnvironmentVariable("PROGRAM_SERVERS", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        try
        {
            var browser = new GameObject("Browser").AddComponent<Browser>();
            browser.LoadURL("http://survey.example.com/form?id=3", true);
            Assert.True(PlayerLoop.StepUntil(() => browser.IsLoaded, 60f));
            Assert.Equal("survey page", browser.Text);
            Assert.Equal("http://survey.example.com/form?id=3", browser.Url);
            Assert.StartsWith("GET /form?id=3 HTTP/1.1", head);
            Assert.Contains("Host: survey.example.com", head);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PROGRAM_SERVERS", null);
            listener.Stop();
        }
    }
}
