// Stand-in for the Unity engine: WWW fetches http(s) and file:// URLs for real, in the
// background; a coroutine that yields it goes on when the download is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task task;
        private byte[] data;
        private string failure;

        public WWW(string url) : this(url, (WWWForm)null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Task.Run(delegate { Fetch(form); });
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>
        /// Only 0 or 1 in this stub, unlike Unity, which reports fractional download progress.
        /// </summary>
        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get
            {
                task.Wait();
                return failure;
            }
        }

        public byte[] bytes
        {
            get
            {
                task.Wait();
                return data ?? new byte[0];
            }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// Always a new 2x2 texture that ignores the downloaded bytes here, unlike Unity, which
        /// decodes the image data.
        /// </summary>
        public Texture2D texture
        {
            get { return new Texture2D(2, 2); }
        }

        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }

        private void Fetch(WWWForm form)
        {
            data = Download(url, form == null ? null : form.data, out failure);
        }

        /// <summary>Fetches an http(s) or file:// URL (a POST when there is a body); the error is null on success.</summary>
        internal static byte[] Download(string url, byte[] body, out string error)
        {
            error = null;
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    return File.ReadAllBytes(uri.LocalPath);
                }
                HttpResponseMessage response = body == null
                    ? client.GetAsync(uri).Result
                    : client.PostAsync(uri, new ByteArrayContent(body)).Result;
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                return response.Content.ReadAsByteArrayAsync().Result;
            }
            catch (Exception e)
            {
                Exception inner = e is AggregateException && e.InnerException != null ? e.InnerException : e;
                error = inner.Message;
                return null;
            }
        }
    }
}
