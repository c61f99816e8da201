// Stand-in for the game engine: web requests doing real HTTP, with named hosts pointed at this machine by a setting.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// The setting WEB_HOSTS maps named hosts to local addresses, e.g.
    /// "game-api.example=127.0.0.1:5080,game-server.example:3003=127.0.0.1:5080"; a mapped https address becomes http.
    /// </summary>
    internal static class Web
    {
        /// <summary>
        /// Requests give up after ten seconds and then report a network error with a Cannot connect
        /// message, while UnityWebRequest's timeout is 0 by default, meaning none.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        internal static string Map(string url)
        {
            Uri uri = new Uri(url);
            string host = uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port;
            foreach (string entry in (Environment.GetEnvironmentVariable("WEB_HOSTS") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Trim().Split('=');
                if (pair.Length == 2 && string.Equals(pair[0], host, StringComparison.OrdinalIgnoreCase))
                {
                    return "http://" + pair[1] + uri.PathAndQuery;
                }
            }
            return url;
        }

        /// <summary>
        /// Sends a request; the answer's body, or the error, is handed on when it ends either way.
        /// </summary>
        internal static void Send(string method, string url, byte[] body, Action<byte[], string, bool> done)
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), Map(url));
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        byte[] data = await response.Content.ReadAsByteArrayAsync();
                        string error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        done(data, error, false);
                    }
                }
                catch (Exception e)
                {
                    done(new byte[0], "Cannot connect to destination host (" + e.Message + ")", true);
                }
            });
        }
    }

    public class WWWForm
    {
        private readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? string.Empty));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); }
        }
    }

    public class WWW : CustomYieldInstruction
    {
        private volatile bool done;

        public WWW(string url)
        {
            this.url = url;
            // The answer's body is dropped, so this stub's WWW keeps only the error, while Unity's
            // WWW also offers the body as text and bytes.
            Web.Send("GET", url, null, (data, error, networkError) =>
            {
                this.error = error;
                done = true;
            });
        }

        public string url { get; private set; }
        public string error { get; private set; }

        public bool isDone
        {
            get { return done; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        /// <summary>
        /// The stand-in holds no native buffers, so there is nothing to free.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private volatile bool done;

        public byte[] data { get; private set; }

        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }

        public bool isDone
        {
            get { return done; }
        }

        internal virtual void Receive(byte[] received)
        {
            data = received;
            done = true;
        }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The image's size is read from its PNG header; its pixels are not drawn by the stand-in.
        /// </summary>
        internal override void Receive(byte[] received)
        {
            // Bytes 16 to 23 are taken as width and height whatever the data is, while Unity's
            // DownloadHandlerTexture decodes the image and fails on data it cannot read.
            if (received.Length >= 24)
            {
                texture = new Texture2D
                {
                    name = "downloaded",
                    width = (received[16] << 24) | (received[17] << 16) | (received[18] << 8) | received[19],
                    height = (received[20] << 24) | (received[21] << 16) | (received[22] << 8) | received[23]
                };
            }
            base.Receive(received);
        }
    }

    public class UnityWebRequest
    {
        private readonly string method;
        private readonly byte[] body;
        private volatile bool done;

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, byte[] body)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.body = body;
        }

        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }

        public bool isDone
        {
            get { return done; }
        }

        public static UnityWebRequest Post(string url, WWWForm form)
        {
            return new UnityWebRequest(url, "POST", new DownloadHandler(), form.data);
        }

        /// <summary>
        /// A request that fails before its answer comes leaves its download handler unfinished.
        /// </summary>
        public void Send()
        {
            Web.Send(method, url, body, (data, error, networkError) =>
            {
                this.error = error;
                isNetworkError = networkError;
                if (!networkError)
                {
                    downloadHandler.Receive(data);
                }
                done = true;
            });
        }

        /// <summary>
        /// The stand-in holds no native buffers, so there is nothing to free.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null);
        }
    }
}
