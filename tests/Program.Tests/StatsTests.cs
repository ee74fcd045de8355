/*
 * Runs the viewer scene's project statistics against a local HTTP listener. The constructor starts
 * the listener and points PROGRAM_SERVERS at it. For each request, the listener records the Host
 * header plus the unescaped path and query, and tests can change the reply's status and body. The
 * tests cover the user list saved to config.cfg, the row added on import with its growing open
 * time, the details panel, syncing of unsynced rows only, failed syncs, and the database file
 * created and then reopened. Dispose unhooks the log, stops the listener and clears the variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The project statistics in the viewer scene, its reports going to a tiny server in the test.</summary>
public class StatsTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the system choose a free port, which is then written into PROGRAM_SERVERS.
    /// </summary>
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly List<string> received = new List<string>();
    readonly List<string> logs = new List<string>();
    /// <summary>
    /// The server task reads status and answer for each reply. A test must set them before it
    /// triggers the request.
    /// </summary>
    int status = 200;
    string answer = "success";

    public StatsTests()
    {
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                // Stopping the listener makes the pending accept throw, which ends the loop.
                try { client = await listener.AcceptTcpClientAsync(); } catch (Exception) { return; }
                using (client)
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // Reads the request line, then scans the headers up to the blank line for
                    // Host. For example, "GET /a?x=%20 HTTP/1.1" sent with Host h is recorded as
                    // "h/a?x= ".
                    string line = reader.ReadLine(), host = "", h;
                    while (!string.IsNullOrEmpty(h = reader.ReadLine())) if (h.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = h.Substring(5).Trim();
                    lock (received) received.Add(host + Uri.UnescapeDataString(line.Split(' ')[1]));
                    byte[] body = Encoding.UTF8.GetBytes(answer);
                    // Content-Length and Connection: close let the client read the whole body and
                    // end the request.
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " X\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
                    stream.Write(body);
                }
            }
        });
        Environment.SetEnvironmentVariable("PROGRAM_SERVERS", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        Application.logMessageReceived += Log;
    }

    void Log(string message, string stack, LogType type) { logs.Add(message); }

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        listener.Stop();
        Environment.SetEnvironmentVariable("PROGRAM_SERVERS", null);
    }

    static S_ZENRILIO_STATS Stats() { return Engine.Find<S_ZENRILIO_STATS>("S_ZENRILIO_STATS"); }
    static List<Projects_stats_list> Rows()
    {
        // Sorted by date descending, so Rows()[0] is the newest project.
        return Stats().dbManager.Query<Projects_stats_list>("SELECT * FROM projects ORDER BY date DESC");
    }
    /// <summary>
    /// Each list entry keeps its text on its first child. Child i matches row i, newest first.
    /// </summary>
    static string Line(int i) { return Stats().contentUI.transform.GetChild(i).GetChild(0).GetComponent<Text>().text; }
    static void Toggle(GameObject parent, string name) { parent.transform.Find(name).GetComponent<Toggle>().isOn = true; }
    /// <summary>
    /// Locked because the server task appends to the list at the same time.
    /// </summary>
    string[] Received(string path) { lock (received) return received.Where(r => r.Contains(path)).ToArray(); }

    [Fact]
    public void OpenedProjectGetsARowTimeUserAndTagAndIsSynced()
    {
        Engine.Fresh("viewer");
        PlayerLoop.Advance(0.6f);
        // The settings panel: the user list is edited and saved in config.cfg.
        var save = GameObject.Find("ProjectStatsSettings").GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS_SAVE>();
        Assert.Equal("Utilisateur 1,Utilisateur 2,Utilisateur 3,Utilisateur 4", save.usernames.text);
        save.usernames.text = "Alice,Bob";
        GameObject.Find("SaveUsernamesButton").GetComponent<Button>().OnPointerClick(null);
        Assert.Contains("usernames = Alice,Bob", File.ReadAllText(Path.Combine(Application.persistentDataPath, "config.cfg")));
        // An earlier session, already synced.
        Stats().dbManager.Execute("INSERT INTO projects (date, projectName, projectExtension, projectTime, clientSatisfaction, projectConcepteur, Synced) VALUES (?, ?, ?, ?, ?, ?, ?)",
            "2024-01-02 09:00:00", "Ancien", "SketchUp", 120, "Demonstration", "Alice", "true");

        // The importer opens a project and reports it.
        Stats().insertNewProject("Cuisine Dupont", "2020_Design");
        string date = Stats().currentProjectDate;
        var db = Engine.Find<S_ZENRILIO_DB_MANAGER>("S_ZENRILIO_DB_MANAGER");
        db.DBaddImportedProject(date, "Cuisine Dupont", "2020_Design");
        PlayerLoop.Advance(0.1f);
        // The recorded open time starts at 35 and rises by 30 over the 30 s advance, to 65.
        Assert.Equal(35, Rows()[0].projectTime);
        PlayerLoop.Advance(30f);
        Assert.Equal(65, Rows()[0].projectTime);
        db.DBupdateProjectTime(date, "Cuisine Dupont", "65");

        // The details panel: user and tag from the config's lists, a project reference, then Validate.
        var details = GameObject.Find("Project stats details").GetComponent<S_ZENRILIO_PROJECT_STATS_DETAILS>();
        details.showProjectStatsDetailPanel();
        PlayerLoop.Advance(0.2f);
        Assert.Equal(new[] { "Alice", "Bob" }, details.usernameArrayParent.transform.Cast<Transform>().Select(t => t.name));
        // Validate stays disabled until a user, a tag and a reference are all set.
        Assert.False(details.validateButton.interactable);
        Toggle(details.usernameArrayParent, "Bob");
        Toggle(details.tagsArrayParent, "Visite concepteur");
        details.projectReferenceInputFieldText.text = "REF-42";
        PlayerLoop.Advance(0.2f);
        Assert.True(details.validateButton.interactable);
        details.validateButton.OnPointerClick(null);
        PlayerLoop.Step(0.02f);
        Assert.False(details.projectStatsDetailPanel.activeSelf);
        var row = Rows()[0];
        // Validating stores the user and the tag, and appends " - Client: " and the reference to
        // the project name.
        Assert.Equal(("Bob", "Visite concepteur", "Cuisine Dupont - Client: REF-42"), (row.projectConcepteur, row.clientSatisfaction, row.projectName));
        // Newest first.
        Assert.StartsWith("Date : " + date + " - Nom du projet : Cuisine Dupont - Client: REF-42 - Temps d'ouverture : 65 secondes", Line(0));
        Assert.Contains("Nom du projet : Ancien", Line(1));

        // Sync sends the unsynced row only and marks it synced.
        GameObject.Find("SyncButton").GetComponent<Button>().OnPointerClick(null);
        // Only one sync request is expected, because the earlier row is already marked "true" and
        // is not sent.
        Assert.True(PlayerLoop.StepUntil(() => Rows()[0].Synced == "true", 20f));
        Assert.EndsWith("Synced : true\n", Line(0));
        var sync = Assert.Single(Received("/sync/syncproject.php"));
        // The recorded host is the name from the request's Host header, although the connection
        // reached this listener through PROGRAM_SERVERS. The client and licenceKeyName parameters
        // are empty.
        Assert.Equal("www.sync-server.example/sync/syncproject.php?date=" + date + "&client=&licenceKeyName=&projectName=Cuisine Dupont - Client: REF-42&projectExtension=2020_Design&projectDuration=65&gps=&projectConcepteur=Bob&projectTag=Visite concepteur", sync);
        Assert.True(PlayerLoop.StepUntil(() => Received("service-").Length == 2, 20f));
        // The service calls carry the project name as imported, without the client reference added
        // later.
        Assert.Contains("www.projects-service.example/service/service-addproject.php?date=" + date + "&client=&licenceKeyName=&projectName=Cuisine Dupont&projectExtension=2020_Design", Received("service-"));
        Assert.Contains("www.projects-service.example/service/service-updateprojecttime.php?date=" + date + "&client=&licenceKeyName=&projectName=Cuisine Dupont&projectTime=65", Received("service-"));
    }

    [Fact]
    public void AProjectNameWithReservedCharactersReachesTheServerWhole()
    {
        Engine.Fresh("viewer");
        PlayerLoop.Step(0.02f);
        var db = Engine.Find<S_ZENRILIO_DB_MANAGER>("S_ZENRILIO_DB_MANAGER");
        db.DBaddImportedProject("2024-05-02 10:00:00", "Cuisine #2 & Fils", "SketchUp");
        db.DBupdateProjectTime("2024-05-02 10:00:00", "Cuisine #2 & Fils", "35");
        Assert.True(PlayerLoop.StepUntil(() => Received("service-").Length == 2, 20f));
        // The recorded query is unescaped, so # and & show up raw. EndsWith checks that the whole
        // name arrived as one value.
        Assert.Contains(Received("service-"), r => r.EndsWith("projectName=Cuisine #2 & Fils&projectExtension=SketchUp"));
        Assert.Contains(Received("service-"), r => r.EndsWith("projectName=Cuisine #2 & Fils&projectTime=35"));
    }

    [Theory]
    [InlineData(500, "", "HTTP/1.1 500 X")]
    [InlineData(200, "Query failed: Duplicate entry", "Problem : Query failed: Duplicate entry")]
    public void ServerErrorOrFailedQueryLeavesTheRowUnsynced(int code, string reply, string logged)
    {
        Engine.Fresh("viewer");
        PlayerLoop.Step(0.02f);
        // Set before the sync so that the listener replies with them.
        status = code; answer = reply;
        Stats().insertNewProject("Salle de bain", "SketchUp");
        Stats().syncedProjectToRemoteDatabase();
        // A 500 status logs the response's status line. A 200 reply whose body reports a failed
        // query is logged with the "Problem : " prefix. Either way the row stays unsynced.
        Assert.True(PlayerLoop.StepUntil(() => logs.Contains(logged), 20f));
        PlayerLoop.Advance(0.1f);
        // Exactly one request is sent, so no retry happens within the extra 0.1 s.
        Assert.Single(Received("/sync/syncproject.php"));
        Assert.Equal("false", Rows()[0].Synced);
        Assert.EndsWith("Synced : false\n", Line(0));
    }

    [Fact]
    public void NewDatabaseFileGetsTheSchemaAndAnExistingOneKeepsItsRows()
    {
        string root = Engine.Fresh("viewer");
        string file = Path.Combine(Application.persistentDataPath, "projects.db");
        // Fresh leaves no database. The first step creates the file with the schema and no rows.
        Assert.False(File.Exists(file));
        PlayerLoop.Step(0.02f);
        Assert.True(File.Exists(file));
        Assert.Equal(0, Stats().contentUI.transform.childCount);
        Stats().insertNewProject("Cuisine", "2020_Design");
        PlayerLoop.Step(0.02f);

        // The viewer started again on the same root: the file is opened as it is.
        PlayerLoop.Reset(root);
        // Clears the private static flag so the config component runs its setup again, as it would
        // in a new process.
        typeof(S_ZENRILIO_IVR_CFG).GetField("created", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        Scenes.Start("viewer");
        PlayerLoop.Step(0.02f);
        // The row written before the reset is read back from the existing file.
        Assert.Equal(1, Stats().contentUI.transform.childCount);
        Assert.Contains("Nom du projet : Cuisine - Temps d'ouverture : 35 secondes", Line(0));
    }
}
