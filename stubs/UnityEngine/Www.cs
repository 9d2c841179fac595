// Stand-in for the Unity engine (UnityEngine), which does not run here: WWW and WWWForm. Requests
// go only to loopback hosts (or file:// URLs), with no proxy and no redirects; any other host fails
// at once, so nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient s_http = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false })
        {
            Timeout = TimeSpan.FromSeconds(10)
        };
        private volatile bool m_done;
        private byte[] m_bytes = new byte[0];
        private string m_error;
        private Texture2D m_texture;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, "application/x-www-form-urlencoded")
        {
        }

        // A GET when postData is null, else a POST; it runs on the thread pool (file:// reads the file).
        private WWW(string url, byte[] postData, string contentType)
        {
            this.url = url;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
                Finish(null, "stand-in WWW: malformed URL " + url);
            else if (!uri.IsFile && ((uri.Scheme != "http" && uri.Scheme != "https") || !uri.IsLoopback))
                Finish(null, "stand-in WWW: host " + uri.Host + " is not reachable from this machine");
            else
                Task.Run(() => Send(uri, postData, contentType));
        }

        public string url { get; }
        public bool isDone => m_done;
        public string error => m_done ? m_error : null;
        public byte[] bytes => m_done ? m_bytes : new byte[0];
        public string text => TextAsset.Decode(bytes);

        // A texture when data arrived (only a PNG header's size is read), else null.
        public Texture2D texture
        {
            get
            {
                if (m_texture == null && bytes.Length > 0)
                {
                    m_texture = new Texture2D(0, 0);
                    m_texture.LoadImage(m_bytes);
                }
                return m_texture;
            }
        }

        private async Task Send(Uri uri, byte[] postData, string contentType)
        {
            try
            {
                if (uri.IsFile)
                {
                    Finish(await File.ReadAllBytesAsync(uri.LocalPath), null);
                    return;
                }
                using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.ContentType = new MediaTypeHeaderValue(contentType);
                    }
                    using (HttpResponseMessage response = await s_http.SendAsync(request))
                    {
                        int status = (int)response.StatusCode;
                        Finish(await response.Content.ReadAsByteArrayAsync(), status >= 400 ? "HTTP " + status : null);
                    }
                }
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        private void Finish(byte[] data, string error)
        {
            m_bytes = data ?? new byte[0];
            m_error = error;
            m_done = true;
        }
    }

    public class WWWForm
    {
        private readonly List<string> m_fields = new List<string>();

        public void AddField(string fieldName, string value) => m_fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value ?? ""));

        // application/x-www-form-urlencoded
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", m_fields));
    }
}
