// Stand-in for ZenFulcrum's embedded browser (ZenFulcrum.EmbeddedBrowser): it fetches the page through HttpClient and keeps its URL and text; it draws nothing.
using System;
using System.Net.Http;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    /// <summary>Makes the browser that a page's new-window request opens in.</summary>
    public interface INewWindowHandler
    {
        Browser CreateBrowser(Browser parent);
    }

    public class Browser : MonoBehaviour
    {
        public enum NewWindowAction { Ignore, Redirect, NewBrowser }

        static readonly HttpClient web = new HttpClient();
        static readonly HttpClient direct = new HttpClient(new SocketsHttpHandler { UseProxy = false });

        int generation;
        NewWindowAction newWindowAction = NewWindowAction.Ignore;
        INewWindowHandler newWindowHandler;

        /// <summary>The interface drawn over the page; null for none. Nothing is drawn here.</summary>
        public object UIHandler;
        public string Url { get; private set; } = "";
        /// <summary>The page's text once loaded, or the error that stopped it.</summary>
        public string Text { get; private set; } = "";
        public int Status { get; private set; }
        public bool IsLoaded { get; private set; }
        public int Width { get; private set; } = 1024;
        public int Height { get; private set; } = 768;

        public void Resize(int width, int height) { Width = width; Height = height; }

        public void SetNewWindowHandler(NewWindowAction action, INewWindowHandler handler)
        {
            newWindowAction = action;
            newWindowHandler = handler;
        }

        /// <summary>Loads the address (http:// when it names no scheme); without force, the address already shown is not loaded again.</summary>
        public void LoadURL(string url, bool force)
        {
            url = (url ?? "").Trim();
            if (url.Length > 0 && !url.Contains("://")) url = "http://" + url;
            if (!force && url == Url) return;
            Url = url;
            Text = "";
            Status = 0;
            IsLoaded = false;
            Fetch(url, ++generation);
        }

        async void Fetch(string url, int ticket)
        {
            string text;
            int status = 0;
            try
            {
                Uri uri = new Uri(url);
                string servers = Environment.GetEnvironmentVariable("PROGRAM_SERVERS");
                HttpClient client = web;
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri);
                if (!string.IsNullOrEmpty(servers))
                {
                    request.RequestUri = new Uri(servers.TrimEnd('/') + uri.PathAndQuery);
                    request.Headers.Host = uri.Authority;
                    client = direct;
                }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    status = (int)response.StatusCode;
                    text = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception e)
            {
                text = e.Message;
                Debug.LogWarning("Browser: can't load " + url + ": " + e.Message);
            }
            if (ticket != generation || this == null) return;
            Status = status;
            Text = text;
            IsLoaded = status > 0;
        }
    }
}
