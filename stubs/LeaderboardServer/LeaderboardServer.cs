// Stand-in for the game's leaderboard web service: each player's best score and latest name, served on loopback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

// POST {base}submit  form id, name, score       -> "ok"
// GET  {base}top[?me=id]                         -> "\n" + json without its last '}' + "\n}"
//   json = {"data":[{"stt":1,"name":"...","score":"...","me":false},...]}: the top 10 by best score,
//   plus the asking player's row ("me":true) when it is further down.
// Seed file: [{"id":"...","name":"...","score":123},...]
public class LeaderboardServer
{
    class Player { public string Name; public int Score; }

    readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    readonly HttpListener listener = new HttpListener();
    readonly string basePath;

    public LeaderboardServer(string baseUrl, string seedFile)
    {
        if (!baseUrl.EndsWith("/")) baseUrl += "/";
        var uri = new Uri(baseUrl);
        if (!uri.IsLoopback) throw new ArgumentException("the leaderboard server runs on loopback only: " + baseUrl);
        basePath = uri.AbsolutePath;
        listener.Prefixes.Add(baseUrl);
        if (!string.IsNullOrEmpty(seedFile))
            foreach (var e in JsonDocument.Parse(File.ReadAllText(seedFile)).RootElement.EnumerateArray())
                Submit(e.GetProperty("id").GetString(), e.GetProperty("name").GetString(), e.GetProperty("score").GetInt32());
    }

    public void Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Stop(); }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); } catch (Exception) { return; }
            var req = ctx.Request;
            string op = req.Url.AbsolutePath.StartsWith(basePath) ? req.Url.AbsolutePath.Substring(basePath.Length) : "";
            int status = 200;
            string reply;
            if (op == "submit" && req.HttpMethod == "POST")
            {
                var form = HttpUtility.ParseQueryString(new StreamReader(req.InputStream).ReadToEnd());
                int score;
                if (string.IsNullOrEmpty(form["id"]) || !int.TryParse(form["score"], out score)) { status = 400; reply = "id and score wanted"; }
                else { Submit(form["id"], form["name"] ?? "", score); reply = "ok"; }
            }
            else if (op == "top") reply = Top(req.QueryString["me"]);
            else { status = 404; reply = "not found"; }
            var bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }

    void Submit(string id, string name, int score)
    {
        lock (players)
        {
            Player p;
            if (!players.TryGetValue(id, out p)) players[id] = p = new Player { Score = score };
            p.Name = name;
            p.Score = Math.Max(p.Score, score);
        }
    }

    string Top(string me)
    {
        var rows = new List<object>();
        lock (players)
        {
            var ranked = players.OrderByDescending(kv => kv.Value.Score).ThenBy(kv => kv.Key, StringComparer.Ordinal).ToList();
            for (int i = 0; i < ranked.Count; i++)
            {
                bool isMe = ranked[i].Key == me;
                if (i < 10 || isMe)
                    rows.Add(new { stt = i + 1, name = ranked[i].Value.Name, score = ranked[i].Value.Score.ToString(), me = isMe });
            }
        }
        string json = JsonSerializer.Serialize(new { data = rows }, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        // The client drops the first character and the one before the last, which leaves the JSON.
        return "\n" + json.Substring(0, json.Length - 1) + "\n}";
    }
}
