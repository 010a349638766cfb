// Stand-in for Unity's WWW and WWWForm: a real HTTP request (System.Net.Http) on a background task; a coroutine yields until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value));
        }

        public byte[] data => Encoding.UTF8.GetBytes(fields.ToString());
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        long received;
        long total = -1;
        byte[] body;
        string failure;
        // As in Unity, a yield on the request resumes on a later frame, never in the frame that made it.
        readonly int startFrame = Time.frameCount;

        public WWW(string url) : this(url, (byte[])null) { }

        public WWW(string url, WWWForm form) : this(url, form.data) { }

        // GET without post data, otherwise POST of the bytes as a url-encoded form.
        public WWW(string url, byte[] postData)
        {
            Task.Run(() => Fetch(url, postData));
        }

        async Task Fetch(string url, byte[] postData)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                using HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
                total = response.Content.Headers.ContentLength ?? -1;
                using Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token);
                var buffer = new MemoryStream();
                var chunk = new byte[8192];
                int n;
                while ((n = await stream.ReadAsync(chunk, cancel.Token)) > 0)
                {
                    buffer.Write(chunk, 0, n);
                    Interlocked.Add(ref received, n);
                }
                body = buffer.ToArray();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e is OperationCanceledException ? "Aborted" : e.Message;
                body = new byte[0];
            }
            done = true;
        }

        public override bool keepWaiting => !done || Time.frameCount == startFrame;

        public bool isDone => done;

        public string error => done ? failure : null;

        public byte[] bytes => done ? body : new byte[0];

        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture => Texture2D.FromPng(bytes);

        public float progress
        {
            get
            {
                if (done) return 1f;
                long t = total;
                return t > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / t) : 0f;
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}

// The game names these namespaces in usings only; a marker type makes them exist in this assembly.
namespace UnityEngine.Networking
{
    /// <summary>
    /// Unity's UnityEngine.Networking holds real types such as UnityWebRequest; in this stub the
    /// namespace holds only this empty internal class.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's UnityEngine.SocialPlatforms holds types such as ISocialPlatform; here it holds only
    /// this empty internal class.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
