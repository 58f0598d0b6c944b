// Stands in for the Unity engine (UnityEngine.Networking: UnityWebRequest and its handlers): plain stand-in, see README.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>Holds what a request brought back.</summary>
    public class DownloadHandler : IDisposable
    {
        internal byte[] received = new byte[0];

        public byte[] data
        {
            get { return received; }
        }

        /// <summary>
        /// Always decodes as UTF-8 in this stub, while Unity takes the charset from the response's
        /// Content-Type and falls back to UTF-8 only when none is given.
        /// </summary>
        public string text
        {
            get { return Encoding.UTF8.GetString(received); }
        }

        public bool isDone { get; internal set; }

        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Decodes what came back as an image (PNG or JPG).</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D decoded;

        public DownloadHandlerTexture()
        {
        }

        /// <summary>
        /// readable is ignored here; in Unity it decides whether the texture's pixels stay readable
        /// from scripts.
        /// </summary>
        public DownloadHandlerTexture(bool readable)
        {
        }

        public Texture2D texture
        {
            get
            {
                if (decoded == null && received.Length > 0)
                {
                    Texture2D t = new Texture2D(2, 2);
                    if (t.LoadImage(received))
                    {
                        decoded = t;
                    }
                }
                return decoded;
            }
        }

        /// <summary>
        /// Gives null for a handler of another type, and does not check that the request has
        /// finished; Unity throws in both cases.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            DownloadHandlerTexture h = www.downloadHandler as DownloadHandlerTexture;
            return h == null ? null : h.texture;
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    /// <summary>
    /// A real HTTP request (HttpClient on a worker thread); file:// addresses read the file.
    /// isDone turns true when it ends; error is set for a failed connection or an HTTP error status.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private HttpContent body;
        private UnityWebRequestAsyncOperation operation;
        private volatile bool done;
        private volatile string failure;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();

        /// <summary>Seconds before the request is given up (0: no limit).</summary>
        public int timeout { get; set; }

        public long responseCode { get; private set; }

        public bool isDone
        {
            get { return done; }
        }

        public string error
        {
            get { return failure; }
        }

        /// <summary>
        /// Jumps from 0 to 1 when the request ends, unlike Unity, which reports the share received
        /// so far.
        /// </summary>
        public float downloadProgress
        {
            get { return done ? 1f : 0f; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        /// <summary>POST of a form: url-encoded fields, or multipart when it carries files.</summary>
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, "POST");
            r.body = formData.ToContent();
            return r;
        }

        /// <summary>
        /// Accepted at any time here, but only headers set before SendWebRequest reach the request;
        /// Unity throws InvalidOperationException once the request is sent.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the first operation here; Unity throws
            // InvalidOperationException when a request is sent twice.
            if (operation != null)
            {
                return operation;
            }
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            HttpRequestMessage msg = null;
            if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                msg = new HttpRequestMessage(new HttpMethod(method), url);
                msg.Content = body;
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && body != null)
                    {
                        body.Headers.Remove(h.Key);
                        body.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            if (timeout > 0)
            {
                cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            }
            Task.Run(() => Run(msg));
            return operation;
        }

        private async Task Run(HttpRequestMessage msg)
        {
            try
            {
                if (msg == null)
                {
                    string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                    if (File.Exists(path))
                    {
                        downloadHandler.received = File.ReadAllBytes(path);
                        responseCode = 200;
                    }
                    else
                    {
                        failure = "Cannot connect to destination host";
                    }
                }
                else
                {
                    using (HttpResponseMessage resp = await client.SendAsync(msg, cancel.Token).ConfigureAwait(false))
                    {
                        responseCode = (long)resp.StatusCode;
                        downloadHandler.received = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (responseCode >= 400)
                        {
                            failure = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                failure = cancel.IsCancellationRequested && timeout > 0 ? "Request timeout" : "Request aborted";
            }
            catch (Exception e)
            {
                failure = "Cannot connect to destination host (" + e.Message + ")";
            }
            downloadHandler.isDone = true;
            done = true;
            operation.Finish();
        }

        public void Abort()
        {
            cancel.Cancel();
        }

        /// <summary>
        /// Disposes nothing here, not even the download handler, which Unity's Dispose disposes by
        /// default.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            UnityWebRequest r = UnityWebRequest.Get(uri);
            r.downloadHandler = new DownloadHandlerTexture();
            return r;
        }

        /// <summary>
        /// nonReadable is ignored, so every texture stays readable.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable)
        {
            return GetTexture(uri);
        }
    }
}
