// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest, download handlers, asset bundle requests): real HTTP over HttpClient, finished on the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        public string url;
        /// <summary>
        /// A buffer handler is attached even when the request is made with the constructor; Unity's
        /// constructor attaches no download handler, and only Get adds one.
        /// </summary>
        public DownloadHandler downloadHandler = new DownloadHandlerBuffer();
        public bool isDone;
        public bool isNetworkError;
        public bool isHttpError;
        public string error;
        public long responseCode;
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        public UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        /// <summary>
        /// Uri.EscapeDataString writes a space as %20, while Unity's EscapeURL writes it as a plus
        /// sign.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        public void SetRequestHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }

        /// <summary>Nothing native to release here.</summary>
        public void Dispose() { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation(this);
            int generation = NetState.generation;
            Task.Run(async () =>
            {
                byte[] body = null; long code = 0; string failure = null, status = null;
                try
                {
                    using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        using (var response = await client.SendAsync(request))
                        {
                            code = (long)response.StatusCode;
                            status = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                            body = await response.Content.ReadAsByteArrayAsync();
                        }
                    }
                }
                catch (Exception e) { failure = e.InnerException != null ? e.InnerException.Message : e.Message; }
                Host.Post(() =>
                {
                    if (generation != NetState.generation) return;
                    responseCode = code;
                    downloadHandler.bytes = body;
                    isNetworkError = failure != null;
                    isHttpError = failure == null && code >= 400;
                    error = failure ?? (isHttpError ? status : null);
                    isDone = true;
                    if (!isNetworkError && !isHttpError && downloadHandler is DownloadHandlerAssetBundle b && b.cacheName != null) Caching.Add(b.cacheName, b.hash);
                    op.Finish();
                });
            });
            return op;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest;

        public UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
    }

    public class DownloadHandler
    {
        internal byte[] bytes;

        public byte[] data { get { return bytes; } }

        public string text { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle bundle;
        internal string cacheName;
        internal Hash128 hash;

        /// <summary>Reads the downloaded bundle file: "#bundle name" then one asset path a line.</summary>
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            var handler = www.downloadHandler as DownloadHandlerAssetBundle;
            if (handler == null || handler.bytes == null || www.isNetworkError || www.isHttpError) return null;
            if (handler.bundle == null) handler.bundle = AssetBundle.Read(handler.text);
            return handler.bundle;
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        /// <summary>
        /// The crc is ignored, and a hash that Caching already holds does not skip the download.
        /// Unity, when crc is nonzero, checks the bundle against it and fails on a mismatch, and it
        /// loads a cached version with a matching hash from disk instead of fetching it.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            var request = new UnityWebRequest(uri);
            request.downloadHandler = new DownloadHandlerAssetBundle { cacheName = uri.Split('?')[0].Substring(uri.Split('?')[0].LastIndexOf('/') + 1), hash = hash };
            return request;
        }
    }
}
