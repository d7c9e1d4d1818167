// Stand-in for Unity's engine: UnityWebRequest and its handlers (real HTTP on a background task, observed by the frame loop), AsyncOperation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Only isDone is offered in this stub; Unity's AsyncOperation also reports progress and raises
    /// a completed event when it finishes.
    /// </summary>
    public class AsyncOperation
    {
        bool done;
        public bool isDone { get { return done; } }
        internal void Complete() { done = true; }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler : IDisposable
    {
        internal byte[] body;
        public byte[] data { get { return body; } }
        public string text { get { return body == null ? null : Encoding.UTF8.GetString(body).TrimStart('\uFEFF'); } }
        /// <summary>
        /// Disposing frees nothing in this stub, while Unity's download handler releases its native
        /// buffer.
        /// </summary>
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    /// <summary>Real HTTP through HttpClient; state seen by the game changes only at frame starts.</summary>
    public class UnityWebRequest : IDisposable
    {
        static HttpClient http;
        static List<UnityWebRequest> inFlight;
        static HttpClient client { get { return http ?? (http = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan }); } }
        static List<UnityWebRequest> running { get { return inFlight ?? (inFlight = new List<UnityWebRequest>()); } }

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        CancellationTokenSource cts;
        UnityWebRequestAsyncOperation op;
        // written by the background task
        volatile bool bgDone;
        long bgReceived, bgLength = -1, bgCode;
        string bgError;
        byte[] bgBody;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        /// <summary>Seconds; 0 means none.</summary>
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public float downloadProgress { get; private set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) return op;
            op = new UnityWebRequestAsyncOperation();
            lock (running) running.Add(this);
            // In this stub, a NotReachable reachability makes the request fail at once with its
            // own "no network" error and no HTTP call, whereas Unity does not consult
            // internetReachability when sending.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                bgError = "no network";
                bgDone = true;
            }
            else
            {
                cts = new CancellationTokenSource();
                if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
                Task.Run(() => Fetch(cts.Token));
            }
            return op;
        }

        async Task Fetch(CancellationToken ct)
        {
            try
            {
                using (var msg = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (uploadHandler?.payload != null)
                    {
                        msg.Content = new ByteArrayContent(uploadHandler.payload);
                        string type = headers.TryGetValue("Content-Type", out var ctv) ? ctv : "application/octet-stream";
                        msg.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                    }
                    foreach (var h in headers)
                        if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var resp = await client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, ct))
                    {
                        bgCode = (long)resp.StatusCode;
                        bgLength = resp.Content.Headers.ContentLength ?? -1;
                        var ms = new MemoryStream();
                        using (var s = await resp.Content.ReadAsStreamAsync(ct))
                        {
                            var buf = new byte[16384];
                            int n;
                            while ((n = await s.ReadAsync(buf, 0, buf.Length, ct)) > 0)
                            {
                                ms.Write(buf, 0, n);
                                Interlocked.Add(ref bgReceived, n);
                                EngineLoop.wake.Set();
                            }
                        }
                        bgBody = ms.ToArray();
                        if (bgCode >= 400) bgError = "server answered " + bgCode;
                    }
                }
            }
            catch (OperationCanceledException) { bgError = timeout > 0 && !aborted ? "no answer in " + timeout + " s" : "stopped by Abort"; bgCode = 0; }
            catch (Exception e) { bgError = "no connection: " + e.Message; bgCode = 0; }
            bgDone = true;
            EngineLoop.wake.Set();
        }

        volatile bool aborted;
        public void Abort() { aborted = true; cts?.Cancel(); }

        /// <summary>Copies the background state into what the game sees; called at each frame start.</summary>
        internal static void PublishAll()
        {
            UnityWebRequest[] list;
            lock (running) list = running.ToArray();
            if (list.Length == 0) return;
            if (list.Any(r => !r.bgDone)) EngineLoop.wake.WaitOne(TimeSpan.FromSeconds(Time.FrameTime));
            foreach (var r in list) r.Publish();
        }

        void Publish()
        {
            long got = Interlocked.Read(ref bgReceived);
            downloadProgress = bgDone ? 1f : bgLength > 0 ? Math.Min(1f, got / (float)bgLength) : 0f;
            if (!bgDone) return;
            lock (running) running.Remove(this);
            error = bgError;
            isNetworkError = bgError != null && bgCode == 0;
            isHttpError = bgCode >= 400;
            if (downloadHandler != null) downloadHandler.body = bgBody;
            isDone = true;
            op.Complete();
        }

        internal static void AbortAll()
        {
            lock (running) { foreach (var r in running) r.Abort(); running.Clear(); }
        }

        public void Dispose()
        {
            if (op != null && !bgDone) Abort();
            lock (running) running.Remove(this);
        }
    }
}
