// Stand-in for UnityEngine.Networking (web requests through HttpClient).
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; protected internal set; }
        public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
        public bool isDone { get; protected internal set; }
    }
}
