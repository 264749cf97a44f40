// Stand-in for the engine's web requests (UnityEngine.Networking): a real HTTP GET; an
// unreachable host is a network error.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// An operation handed back once it is done (a request waits for its answer when sent), so
    /// completed runs as soon as it is subscribed to.
    /// </summary>
    public class AsyncOperation
    {
        public event Action<AsyncOperation> completed { add { value(this); } remove { } }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly string _url;
        Task _task;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public bool isDone => _task != null && _task.IsCompleted;

        UnityWebRequest(string url) { _url = url; }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url);

        public AsyncOperation SendWebRequest()
        {
            _task = Task.Run(async () =>
            {
                try
                {
                    using var response = await _client.GetAsync(_url);
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    isHttpError = !response.IsSuccessStatusCode;
                    if (isHttpError) error = "HTTP/1.1 " + (int)response.StatusCode;
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
            });
            // Frames run faster than the wall clock: the answer is waited for, so that a run
            // repeats and the scripts see it done on their next look.
            _task.Wait();
            return new AsyncOperation();
        }

        /// <summary>Lets go of the request and its answer.</summary>
        public void Dispose()
        {
            _task = null;
            downloadHandler.text = null;
        }
    }
}
