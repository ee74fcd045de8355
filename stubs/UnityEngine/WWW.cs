// Stand-in for UnityEngine.WWW (the legacy yieldable download), through the same HttpClient transfer as UnityWebRequest.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebTransfer transfer;
        public WWW(string url) { this.url = url; transfer = new WebTransfer(url, "GET", null); }

        public string url { get; }
        public override bool keepWaiting { get { return !transfer.done; } }
        public bool isDone { get { return transfer.done; } }
        public float progress { get { return transfer.progress; } }
        /// <summary>Null on success; the failure, or "CODE Reason" for an HTTP status of 400 and above.</summary>
        public string error
        {
            get { return !isDone ? null : transfer.failure ?? (transfer.status >= 400 ? transfer.status + " " + transfer.reason : null); }
        }
        public byte[] bytes { get { return isDone ? transfer.body : new byte[0]; } }
        public string text
        {
            get
            {
                byte[] b = bytes;
                int bom = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(b, bom, b.Length - bom);
            }
        }
        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }
        public void Dispose() { transfer.Cancel(); }
    }
}
