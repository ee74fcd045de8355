// Stand-in for UnityEngine.Networking (web requests through HttpClient), written from the scripts' calls.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; protected internal set; }
        public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
        public bool isDone { get; protected internal set; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        WebTransfer transfer;
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get { return transfer != null && transfer.done; } }
        public long responseCode { get { return isDone ? transfer.status : 0; } }
        public bool isNetworkError { get { return isDone && transfer.failure != null; } }
        public bool isHttpError { get { return isDone && transfer.failure == null && transfer.status >= 400; } }
        public string error
        {
            get { return !isDone ? null : transfer.failure ?? (transfer.status >= 400 ? "HTTP/1.1 " + transfer.status + " " + transfer.reason : null); }
        }

        /// <summary>Starts the request; the operation completes on the loop's thread (posted to it) once the transfer has ended.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            var context = SynchronizationContext.Current;
            DownloadHandler handler = downloadHandler;
            // A second send here starts a new transfer over the first, where Unity throws for a
            // request already sent.
            transfer = new WebTransfer(url, method, t =>
            {
                if (handler != null) { handler.data = t.body; handler.isDone = true; }
                // With no SynchronizationContext at the send, the operation completes on the
                // worker thread, whereas Unity completes it on the main thread.
                if (context != null) context.Post(_ => op.Complete(), null); else op.Complete();
            });
            return op;
        }

        public void Dispose() { transfer?.Cancel(); }
    }

    /// <summary>One transfer on a Task: http(s) through one HttpClient (sent to PROGRAM_SERVERS when set), file:// from disk.</summary>
    internal sealed class WebTransfer
    {
        /// <summary>
        /// Unity's timeout defaults to none. Here every request fails after ten minutes, or after
        /// fifteen seconds of trying to connect.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, ConnectTimeout = TimeSpan.FromSeconds(15) })
        {
            Timeout = TimeSpan.FromMinutes(10)
        };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        long received, length = -1;
        public volatile bool done;
        public long status;
        public string reason = "", failure;
        public byte[] body = new byte[0];

        public WebTransfer(string url, string method, Action<WebTransfer> finished)
        {
            Task.Run(async () =>
            {
                try { await Run(url ?? "", method ?? "GET"); }
                catch (Exception e) { failure = Describe(e); }
                try { finished?.Invoke(this); }
                finally { done = true; }
            });
        }

        public float progress { get { return done ? 1f : length > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / length) : 0f; } }
        public void Cancel() { cancel.Cancel(); }

        async Task Run(string url, string method)
        {
            // A rooted local path without a scheme (a file next to the program) reads the disk as file:// does.
            if (!url.Contains("://") && Path.IsPathRooted(url)) url = new Uri(Path.GetFullPath(url)).AbsoluteUri;
            if (!url.Contains("://") || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) { failure = "Malformed URL"; return; }
            if (uri.IsFile)
            {
                body = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
                return;
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) { failure = "Unsupported protocol"; return; }
            using var request = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), uri);
            // When PROGRAM_SERVERS is set, the request goes to that base address with the same
            // path and query, and the Host header keeps the URL's authority. Unity sends to the
            // URL itself.
            string servers = Environment.GetEnvironmentVariable("PROGRAM_SERVERS");
            if (!string.IsNullOrEmpty(servers))
            {
                request.RequestUri = new Uri(new Uri(servers), uri.PathAndQuery);
                request.Headers.Host = uri.Authority;
            }
            using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
            status = (long)response.StatusCode;
            reason = response.ReasonPhrase ?? "";
            length = response.Content.Headers.ContentLength ?? -1;
            using var stream = await response.Content.ReadAsStreamAsync(cancel.Token);
            using var memory = new MemoryStream();
            var buffer = new byte[81920];
            int n;
            while ((n = await stream.ReadAsync(buffer, cancel.Token)) > 0)
            {
                memory.Write(buffer, 0, n);
                Interlocked.Add(ref received, n);
            }
            body = memory.ToArray();
        }

        static string Describe(Exception e)
        {
            for (Exception x = e; x != null; x = x.InnerException)
            {
                if (x is SocketException s)
                    return s.SocketErrorCode == SocketError.HostNotFound || s.SocketErrorCode == SocketError.TryAgain || s.SocketErrorCode == SocketError.NoData
                        ? "Cannot resolve destination host" : "Cannot connect to destination host";
                if (x is TimeoutException) return "Request timeout";
            }
            return e is OperationCanceledException ? "Request aborted" : e.Message;
        }
    }
}
