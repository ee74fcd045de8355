// Stand-in for the vendor's web services that src/ calls (licence, updates, bundles, slideshow, cloud projects, statistics), written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

// Plain HTTP/1.1 over a TcpListener bound to 127.0.0.1: HttpListener only accepts a foreign Host header
// with a "+" or "*" prefix, and those listen on every interface.
static class Servers
{
    const string Refusal = "licence refused";
    static string data;
    static readonly object logLock = new object();

    static int Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: Servers PORT DATA_DIR");
            return 2;
        }
        data = Path.GetFullPath(args[1]);
        Directory.CreateDirectory(data);
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("Servers: listening on http://127.0.0.1:" + port + "/, data in " + data);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            ThreadPool.QueueUserWorkItem(_ => Connection(client));
        }
    }

    // One request per connection, answered with "Connection: close".
    static void Connection(TcpClient client)
    {
        using (client)
        {
            try
            {
                client.ReceiveTimeout = 10000;
                Stream stream = new BufferedStream(client.GetStream());
                string[] head = ReadHead(stream);
                string[] line = head.Length > 0 ? head[0].Split(' ') : new string[0];
                if (line.Length != 3)
                {
                    Reply(stream, "GET", 400, new byte[0], false);
                    return;
                }
                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string h in head.Skip(1))
                {
                    int colon = h.IndexOf(':');
                    if (colon > 0)
                    {
                        headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
                    }
                }
                byte[] form = new byte[0];
                // Only a Content-Length body of 1 byte to 1 MiB is read; a chunked, larger or
                // unannounced body is not, and Answer gets an empty form.
                if (headers.TryGetValue("Content-Length", out string length) && int.TryParse(length, out int n) && n > 0 && n <= 1 << 20)
                {
                    form = new byte[n];
                    int read = 0;
                    while (read < n)
                    {
                        int got = stream.Read(form, read, n - read);
                        if (got <= 0)
                        {
                            break;
                        }
                        read += got;
                    }
                }
                // Origin form "/path?query" with the host in the Host header, or absolute form from a proxied request.
                string method = line[0].ToUpperInvariant(), target = line[1];
                headers.TryGetValue("Host", out string host);
                if (target.StartsWith("http", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(target, UriKind.Absolute, out Uri absolute))
                {
                    host = absolute.Host;
                    target = absolute.PathAndQuery;
                }
                host = (host ?? "").Split(':')[0].ToLowerInvariant();
                int q = target.IndexOf('?');
                string query = q < 0 ? "" : target.Substring(q + 1);
                string path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
                int status;
                byte[] body;
                string note;
                try
                {
                    status = Answer(method, host, path, query, form, out body, out note);
                }
                catch (Exception e)
                {
                    status = 500;
                    body = new byte[0];
                    note = e.GetType().Name + ": " + e.Message;
                }
                Console.WriteLine(method + " " + host + target + " -> " + status + " " + note);
                // A file answer is recognised by its note, which begins with "file", and is sent
                // as application/octet-stream; the other answers are sent as UTF-8 text.
                Reply(stream, method, status, body, note.StartsWith("file"));
            }
            catch (Exception e)
            {
                Console.WriteLine("connection failed: " + e.Message);
            }
        }
    }

    static string[] ReadHead(Stream stream)
    {
        List<byte> bytes = new List<byte>();
        int b;
        // The head is read a byte at a time up to the first blank line (CR LF CR LF) and stops at
        // 65536 bytes.
        while ((b = stream.ReadByte()) >= 0 && bytes.Count < 65536)
        {
            bytes.Add((byte)b);
            int c = bytes.Count;
            if (c >= 4 && bytes[c - 4] == '\r' && bytes[c - 3] == '\n' && bytes[c - 2] == '\r' && bytes[c - 1] == '\n')
            {
                break;
            }
        }
        return Encoding.ASCII.GetString(bytes.ToArray()).Split("\r\n").Where(l => l != "").ToArray();
    }

    static void Reply(Stream stream, string method, int status, byte[] body, bool binary)
    {
        // 500, which comes from an exception thrown in Answer, gets the reason "Error".
        string reason = status == 200 ? "OK" : status == 403 ? "Forbidden" : status == 404 ? "Not Found" : status == 400 ? "Bad Request" : "Error";
        string head = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: " + (binary ? "application/octet-stream" : "text/plain; charset=utf-8")
            + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
        byte[] h = Encoding.ASCII.GetBytes(head);
        stream.Write(h, 0, h.Length);
        // For HEAD the Content-Length of the full body is still sent, but the body itself is not.
        if (method != "HEAD")
        {
            stream.Write(body, 0, body.Length);
        }
        stream.Flush();
    }

    // Dispatch on (host, path). Licence routes come first so that no file in DATA_DIR can answer them.
    static int Answer(string method, string host, string path, string query, byte[] form, out byte[] body, out string note)
    {
        string file = Path.GetFileName(path);
        if (path.StartsWith("/instantvr/", StringComparison.OrdinalIgnoreCase))
        {
            if (file == "instantvr-checklicence.php")
            {
                // 200 with a text that is neither "", "free" nor part of a hardware id: the callers' "refused" branch.
                return Text(200, Refusal, out body, out note, "licence check refused");
            }
            if (file.StartsWith("instantvr-checkallow", StringComparison.Ordinal))
            {
                return Text(200, "false", out body, out note, "import permission refused");
            }
            // Save key, client / key name / location, last connection: an HTTP error, so nothing is saved or stored.
            return Text(403, Refusal, out body, out note, "licence endpoint refused");
        }
        if (path == "/ivr/checkressourceslist.php")
        {
            // The bundles served under updates.example/ivr6/ab/, each named by its .version file.
            string list = List(Path.Combine(data, "updates.example", "ivr6", "ab"), "*.version").Replace(".version", "");
            return Text(200, list == "" ? "none" : list, out body, out note, "resources list");
        }
        if (host == "www.slideshow-server.example" && path == "/service/checkcustombackgroundimageslist.php")
        {
            string list = List(Path.Combine(data, host, "app", "backgroundImages"), "*.jpg");
            return Text(200, list == "" ? "none" : list, out body, out note, "picture list");
        }
        if (host == "projects-service.example" && path == "/cloud/list_files.php")
        {
            string id = Parameter(query, "id");
            bool plain = id != "" && id != "." && id != ".." && id.IndexOfAny(new[] { '/', '\\' }) < 0;
            return Text(200, plain ? List(Path.Combine(data, host, "cloud", "projects", id), "*") : "", out body, out note, "cloud list");
        }
        if ((host == "www.projects-service.example" && (path == "/service/service-addproject.php" || path == "/service/service-updateprojecttime.php"))
            || (host == "www.sync-server.example" && path == "/sync/syncproject.php"))
        {
            Record(host, path, query, form);
            return Text(200, "success", out body, out note, "recorded");
        }
        if (path.EndsWith(".php", StringComparison.OrdinalIgnoreCase) || (method != "GET" && method != "HEAD") || host == "")
        {
            return Text(404, "", out body, out note, "no such service");
        }
        string root = Path.Combine(data, host);
        string full = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
        // The resolved path must stay under DATA_DIR/host: a path such as /../x resolves outside
        // it and gets 404.
        if (!full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(full))
        {
            return Text(404, "", out body, out note, "missing " + full);
        }
        body = File.ReadAllBytes(full);
        note = "file " + full + " (" + body.Length + " bytes)";
        return 200;
    }

    static int Text(int status, string text, out byte[] body, out string note, string what)
    {
        body = Encoding.UTF8.GetBytes(text);
        note = what + (text == "" ? "" : " \"" + (text.Length > 80 ? text.Substring(0, 80) + "..." : text) + "\"");
        return status;
    }

    static string Parameter(string query, string name)
    {
        foreach (string pair in query.Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0 && pair.Substring(0, eq) == name)
            {
                // Only the first pair with that name counts; a missing name, or a pair with no
                // '=', gives "".
                return Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
        }
        return "";
    }

    // Comma-separated names of the files of a folder, in name order; "" when the folder is missing or empty.
    static string List(string folder, string pattern)
    {
        if (!Directory.Exists(folder))
        {
            return "";
        }
        return string.Join(",", Directory.GetFiles(folder, pattern).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
    }

    // One line per report in DATA_DIR/received.log: time, host, path, query as sent, then the form body if any.
    static void Record(string host, string path, string query, byte[] form)
    {
        string text = Encoding.UTF8.GetString(form).Replace("\r", "").Replace("\n", " ");
        string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + host + "\t" + path + "\t" + query + (text == "" ? "" : "\t" + text);
        lock (logLock)
        {
            File.AppendAllText(Path.Combine(data, "received.log"), line + "\n");
        }
    }
}
