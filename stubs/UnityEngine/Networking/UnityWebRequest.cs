// Stand-in for Unity's UnityWebRequest: real HTTP through one HttpClient on a background task; the result shows on the main thread at the next frame.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient();

        private byte[] _body;
        private long _received;
        private long _total = -1;
        internal string CachePath;
        private UnityWebRequestAsyncOperation _operation;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandler() };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandler(), _body = formData.data };
        }

        public float downloadProgress
        {
            get
            {
                if (isDone)
                {
                    return 1f;
                }
                long total = _total;
                return total > 0 ? (float)((double)System.Threading.Interlocked.Read(ref _received) / total) : 0f;
            }
        }

        /// <summary>
        /// A second call starts another fetch, unlike Unity, which throws InvalidOperationException
        /// when a request is sent twice.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            _operation = new UnityWebRequestAsyncOperation(this);
            Task.Run(Fetch);
            return _operation;
        }

        private async Task Fetch()
        {
            byte[] data = null;
            long code = 0;
            string reason = null;
            string failure = null;
            try
            {
                if (CachePath != null && File.Exists(CachePath))
                {
                    data = File.ReadAllBytes(CachePath);
                    code = 200;
                }
                else
                {
                    HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
                    if (_body != null)
                    {
                        message.Content = new ByteArrayContent(_body);
                        message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage response = await s_client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead))
                    {
                        code = (long)response.StatusCode;
                        reason = response.ReasonPhrase;
                        _total = response.Content.Headers.ContentLength ?? -1;
                        MemoryStream memory = new MemoryStream();
                        using (Stream stream = await response.Content.ReadAsStreamAsync())
                        {
                            byte[] buffer = new byte[65536];
                            int n;
                            while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                memory.Write(buffer, 0, n);
                                System.Threading.Interlocked.Add(ref _received, n);
                            }
                        }
                        data = memory.ToArray();
                    }
                    if (CachePath != null && code < 400)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(CachePath));
                        File.WriteAllBytes(CachePath, data);
                    }
                }
            }
            catch (Exception e)
            {
                failure = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            Player.Post(() =>
            {
                responseCode = code;
                if (failure != null)
                {
                    isNetworkError = true;
                    error = failure;
                }
                else
                {
                    if (downloadHandler != null)
                    {
                        downloadHandler.data = data;
                    }
                    if (code >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + code + " " + reason;
                    }
                }
                isDone = true;
                _operation.RaiseCompleted();
            });
        }

        /// <summary>
        /// Does nothing, so a sent request still finishes and raises completed, unlike Unity's
        /// Dispose, which releases the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
