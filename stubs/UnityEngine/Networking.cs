// Stand-in for Unity's UnityEngine.Networking: UnityWebRequest GET over HttpClient, loopback hosts only.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        internal Task<string> task;

        public override bool isDone
        {
            get
            {
                // The text or error is copied only when isDone is read after the task ends; Unity
                // fills them without any polling.
                if (task != null && task.IsCompleted && !done)
                {
                    done = true;
                    if (task.IsCompletedSuccessfully)
                    {
                        request.downloadHandler.text = task.Result;
                    }
                    else
                    {
                        // An HTTP error status also ends up here, since GetStringAsync throws on
                        // it, while Unity reports that case through isHttpError.
                        request.isNetworkError = true;
                        request.error = task.Exception.GetBaseException().Message;
                    }
                }
                return done;
            }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly string url;

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public bool isNetworkError { get; internal set; }

        public string error { get; internal set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        /// <summary>Only loopback hosts are reached; any other host fails at once, as with no outside network.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation { request = this };
            Uri uri;
            IPAddress address;
            bool loopback = Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.IsLoopback || (IPAddress.TryParse(uri.Host, out address) && IPAddress.IsLoopback(address)));
            if (loopback)
            {
                operation.task = client.GetStringAsync(uri);
            }
            else
            {
                isNetworkError = true;
                error = "Cannot resolve destination host";
                operation.done = true;
            }
            return operation;
        }

        public void Dispose()
        {
        }
    }
}
