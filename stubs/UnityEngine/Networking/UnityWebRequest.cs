// Stand-in for the Unity engine's web requests (UnityEngine.Networking): fetches http(s) and
// file:// URLs for real, in the background; the operation Send returns is done when the
// download is.
using System;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private Task task;
        private string failure;

        public UnityWebRequest(string url)
        {
            this.url = url;
            // This stub always creates a download handler. In Unity this constructor attaches
            // none, and only helpers such as Get add one.
            downloadHandler = new DownloadHandler();
        }

        public string url { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public bool isDone
        {
            get { return task != null && task.IsCompleted; }
        }

        public bool isError
        {
            get { return error != null; }
        }

        public string error
        {
            get { return isDone ? failure : null; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public AsyncOperation Send()
        {
            if (task == null)
            {
                task = Task.Run(delegate
                {
                    byte[] data = WWW.Download(url, null, out failure);
                    downloadHandler.data = data ?? new byte[0];
                });
            }
            return new AsyncOperation(() => task.IsCompleted);
        }

        public void Dispose()
        {
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }
}
