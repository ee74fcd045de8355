using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using SimpleSQL;
using UnityEngine;
using Xunit;

public class SqlMailTests
{
    [Fact]
    public void NewDatabaseGetsTheSchemaAndRowsRoundTrip()
    {
        Engine.Fresh();
        var db = new GameObject("Database").AddComponent<SimpleSQLManager>();
        string file = Path.Combine(Application.persistentDataPath, db.databaseFile);
        Assert.False(File.Exists(file));
        db.BeginTransaction();
        db.Execute("INSERT INTO projects (date, client, licenceKeyName, projectName, projectExtension, projectTime, clientSatisfaction, projectConcepteur, Synced) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)",
            "2024-05-01 10:00:00", "Client", "Key", "Kitchen's", ".wrl", 5, "0", "null", "false");
        db.Commit();
        db.Execute("UPDATE projects SET projectTime = ? WHERE date = ?", 35, "2024-05-01 10:00:00");
        db.Close();
        Assert.True(File.Exists(file));
        var rows = db.Query<Projects_stats_list>("SELECT W.date, W.projectName, W.projectTime, W.Synced FROM projects W WHERE W.date = ?", "2024-05-01 10:00:00");
        Assert.Single(rows);
        Assert.Equal("Kitchen's", rows[0].projectName);
        Assert.Equal(35, rows[0].projectTime);
        Assert.Equal("false", rows[0].Synced);
        db.Dispose();
    }

    [Fact]
    public void MailWithAttachmentReachesTheServer()
    {
        string root = Engine.Fresh();
        string photo = Path.Combine(root, "photo1.jpg");
        File.WriteAllBytes(photo, new Texture2D(4, 4).EncodeToJPG());
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var data = new List<string>();
        var server = Task.Run(() =>
        {
            using var client = listener.AcceptTcpClient();
            using var reader = new StreamReader(client.GetStream());
            using var writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true };
            writer.WriteLine("220 test");
            for (string line; (line = reader.ReadLine()) != null;)
            {
                if (line.StartsWith("DATA")) { writer.WriteLine("354 go"); while ((line = reader.ReadLine()) != ".") data.Add(line); }
                writer.WriteLine(line.StartsWith("QUIT") ? "221 bye" : "250 ok");
                if (line.StartsWith("QUIT")) break;
            }
        });
        bool? ok = null; int thread = -1;
        var message = new UT.MailMessage().SetSubject("Photos").SetBody("Body").SetBodyHtml(false).AddTo("a@b.example").AddBcc("c@d.example").AddAttachment(photo);
        UT.Mail.Send(message, "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, "me@b.example", "secret", false, (m, success, error) => { ok = success; thread = Thread.CurrentThread.ManagedThreadId; });
        message.Dispose();
        Assert.True(PlayerLoop.StepUntil(() => ok != null, 600f));
        listener.Stop();
        Assert.True(ok);
        Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
        Assert.Contains("Subject: Photos", data);
        Assert.Contains(data, l => l.Contains("photo1.jpg"));
    }

    [Fact]
    public void SmtpFailureReachesTheFailureCallback()
    {
        Engine.Fresh();
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        bool? ok = null; string message = null;
        UT.Mail.Send(new UT.MailMessage().SetSubject("S").AddTo("a@b.example"), "127.0.0.1", port, "me@b.example", "me", "secret", false, (m, success, error) => { ok = success; message = error; });
        Assert.True(PlayerLoop.StepUntil(() => ok != null, 600f));
        Assert.False(ok);
        Assert.False(string.IsNullOrEmpty(message));
    }
}
