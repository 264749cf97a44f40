// Stand-in for the maker's cross-promotion ad service, which cannot be had here: an HTTP listener
// on the address the scripts use in dev mode (localhost, port 3000). /v1/ads/request answers
// {"data": ad} with the ads of AdService.json in turn, never the requester's own game;
// /v1/ads/display and /v1/ads/click are taken note of. Each request prints one line.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public static class AdService
{
    static HttpListener _listener;
    static JsonElement[] _ads;
    static int _next;

    public static void Start(int port = 3000)
    {
        if (_listener != null) return;
        using (var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AdService.json"))))
            _ads = doc.RootElement.EnumerateArray().Select(e => e.Clone()).ToArray();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        try
        {
            listener.Start();
        }
        catch (HttpListenerException e)
        {
            Console.WriteLine("[ad-service] cannot listen on port " + port + ": " + e.Message);
            return;
        }
        _listener = listener;
        Task.Run(async () =>
        {
            while (_listener == listener)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { return; }
                Answer(context);
            }
        });
    }

    public static void Stop()
    {
        var listener = _listener;
        _listener = null;
        listener?.Close();
    }

    static void Answer(HttpListenerContext context)
    {
        var path = context.Request.Url.AbsolutePath;
        var query = context.Request.QueryString;
        Console.WriteLine("[ad-service] " + path + " from " + query["current_game_key"] + (query["game_key"] != null ? " for " + query["game_key"] : ""));
        string body;
        int status = 200;
        if (path == "/v1/ads/request")
        {
            var candidates = _ads.Where(a => a.GetProperty("game_key").GetString() != query["current_game_key"]).ToArray();
            if (candidates.Length == 0)
            {
                status = 404;
                body = "{\"error\":\"no ad\"}";
            }
            else
            {
                var ad = candidates[_next++ % candidates.Length];
                body = "{\"data\":" + ad.GetRawText() + "}";
            }
        }
        else if (path == "/v1/ads/display" || path == "/v1/ads/click")
            body = "{\"data\":\"ok\"}";
        else
        {
            status = 404;
            body = "{\"error\":\"not found\"}";
        }
        var bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
