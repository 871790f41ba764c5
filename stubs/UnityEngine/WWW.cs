// Stands in for Unity's WWW: really fetches (http, https, file; GET, or POST with headers) on a background task and
// sets isDone. The setting UNITY_URL_MAP ("from=to;from=to") rewrites URL prefixes, which points the game's fixed
// URLs at this machine; a URL left on another host fails as an unreachable one would. Downloaded art (bundles,
// sounds, textures) comes back as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> s_pending = new List<WWW>();

        readonly Task m_task;
        volatile bool m_done;
        byte[] m_bytes;
        string m_error;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = MapUrl(url);
            lock (s_pending)
                s_pending.Add(this);
            m_task = Task.Run(() => Fetch(postData, headers));
        }

        public string url { get; private set; }
        public bool isDone { get { return m_done; } }
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done && m_bytes != null ? m_bytes : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public AssetBundle assetBundle { get { return m_done && m_error == null ? new AssetBundle { name = url } : null; } }
        public AudioClip audioClip { get { return new AudioClip { name = url }; } }
        public Texture2D textureNonReadable { get { return new Texture2D(1, 1) { name = url }; } }

        /// <summary>
        /// The version is ignored and nothing is cached: each call starts a new download, unlike
        /// Unity, which keeps a cached copy per URL and version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        /// <summary>
        /// Leaves the texture as it was in this stub, unlike Unity, which replaces its contents
        /// with the downloaded image.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D tex)
        {
        }

        /// <summary>
        /// Does nothing here, unlike Unity, where Dispose stops a download still running and frees
        /// its data.
        /// </summary>
        public void Dispose()
        {
        }

        public static string MapUrl(string url)
        {
            string map = Environment.GetEnvironmentVariable("UNITY_URL_MAP");
            if (string.IsNullOrEmpty(map))
                return url;
            foreach (string pair in map.Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0 && url.StartsWith(pair.Substring(0, eq), StringComparison.Ordinal))
                    return pair.Substring(eq + 1) + url.Substring(eq);
            }
            return url;
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.Ordinal))
                {
                    m_bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                    return;
                }
                if (!new Uri(url).IsLoopback)
                {
                    m_error = "Couldn't resolve host " + new Uri(url).Host + " (not mapped to this machine by UNITY_URL_MAP)";
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                    request.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using (HttpResponseMessage response = await s_client.SendAsync(request))
                {
                    m_bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                m_done = true;
            }
        }

        // The frame loop waits for the requests made so far, so a run is the same every time.
        internal static void WaitForPending()
        {
            WWW[] pending;
            lock (s_pending)
            {
                pending = s_pending.ToArray();
                s_pending.Clear();
            }
            foreach (WWW w in pending)
                w.m_task.Wait(TimeSpan.FromSeconds(35));
        }
    }
}
