// Stand-in for the Unity engine (not Unity's code): web requests done for real with
// System.Net.Http. A request completes at the start of the next frame, which
// waits for its answer, so runs stay repeatable.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public MultipartFormDataSection(string name, string data) { sectionName = name; sectionData = Encoding.UTF8.GetBytes(data ?? ""); }
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName => null;
        public string contentType => null;
    }

    public class MultipartFormFileSection : IMultipartFormSection
    {
        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            sectionName = name; sectionData = data; this.fileName = fileName; this.contentType = contentType;
        }
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public string fileName { get; }
        public string contentType { get; }
    }

    public class DownloadHandler
    {
        internal byte[] bytes_ = new byte[0];
        public byte[] data => bytes_;
        public string text => Encoding.UTF8.GetString(bytes_);
        public bool isDone { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                return t.LoadImage(bytes_) ? t : null;
            }
        }
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public class UploadHandler
    {
        internal byte[] payload;
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { Success = 1, ConnectionError, ProtocolError }
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        static readonly HttpClient client = new HttpClient();

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        internal HttpContent content;

        public UnityWebRequest() { }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Post(string uri, WWWForm form) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null) { content = form.Content() };
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            var form = new MultipartFormDataContent();
            foreach (var s in multipartFormSections)
            {
                var part = new ByteArrayContent(s.sectionData);
                if (s.fileName != null)
                {
                    if (s.contentType != null) part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(s.contentType);
                    form.Add(part, s.sectionName, s.fileName);
                }
                else form.Add(part, s.sectionName);
            }
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null) { content = form };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            downloadHandler ??= new DownloadHandlerBuffer();
            var task = Send();
            Engine.Post(() =>
            {
                var (code, body, err) = task.GetAwaiter().GetResult();
                responseCode = code;
                downloadHandler.bytes_ = body;
                downloadHandler.isDone = true;
                error = err;
                result = err == null ? Result.Success : code == 0 ? Result.ConnectionError : Result.ProtocolError;
                isDone = true;
                op.Complete();
            });
            return op;
        }

        async Task<(long, byte[], string)> Send()
        {
            try
            {
                if (url.StartsWith("file://"))
                    return (200, File.ReadAllBytes(url.Substring(7)), null);
                var req = new HttpRequestMessage(new System.Net.Http.HttpMethod(method), url);
                if (uploadHandler?.payload != null)
                {
                    req.Content = new ByteArrayContent(uploadHandler.payload);
                    if (uploadHandler.contentType != null)
                        req.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse(uploadHandler.contentType);
                }
                else if (content != null) req.Content = content;
                // A timeout of 0 means 30 seconds here; in Unity, 0 means no timeout.
                using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30));
                using var resp = await client.SendAsync(req, cts.Token);
                var body = await resp.Content.ReadAsByteArrayAsync();
                var code = (long)resp.StatusCode;
                return (code, body, code >= 400 ? $"HTTP/1.1 {code} {resp.ReasonPhrase}" : null);
            }
            catch (Exception e)
            {
                return (0, new byte[0], e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host");
            }
        }

        /// <summary>
        /// Does nothing, unlike Unity, where Dispose frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string name, byte[] data, string file, string type)> fields = new List<(string, byte[], string, string)>();
        public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        internal HttpContent Content()
        {
            if (fields.All(f => f.file == null))
                return new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, Encoding.UTF8.GetString(f.data))));
            var form = new MultipartFormDataContent();
            foreach (var f in fields)
                if (f.file != null) form.Add(new ByteArrayContent(f.data), f.name, f.file); else form.Add(new ByteArrayContent(f.data), f.name);
            return form;
        }
    }

    [Obsolete("Use UnityWebRequest")]
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        public WWW(string url)
        {
            request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null);
            request.SendWebRequest();
        }
        public override bool keepWaiting => !request.isDone;
        public byte[] bytes => request.downloadHandler.data;
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }
        public void Dispose() { }
    }
}
