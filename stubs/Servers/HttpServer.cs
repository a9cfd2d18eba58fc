// Stand-in for the game's HTTP server (a game's server): keeps players in memory and answers HttpManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// GET startup?id, POST auth {id,name,outfit,rating,mastery}, POST score {id,name,score},
// GET leaderboards?id&normal=0|1&overall=0|1. Days start at 07:00 UTC, weeks on Sunday 07:00 UTC.
public static class HttpServer
{
    class Player
    {
        public string id, name = "", outfit = "[]";
        public int rating, mastery, daily, best;
        public bool rated, scored;
        public DateTime dailyAt, ratedAt;
    }

    static readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    static readonly string duelIp = Environment.GetEnvironmentVariable("DUEL_IP") ?? "localhost";

    public static IDisposable Start(int port)
    {
        // A server starts with no players.
        lock (players) players.Clear();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        });
        return listener;
    }

    static void Handle(HttpListenerContext ctx)
    {
        int status = 200;
        string text;
        try
        {
            var q = ctx.Request.QueryString;
            JObject body = null;
            if (ctx.Request.HttpMethod == "POST")
                body = JObject.Parse(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd());
            string id = body != null ? (string)body["id"] : q["id"];
            if (string.IsNullOrEmpty(id)) throw new ArgumentException("no id");
            lock (players)
                text = Answer(ctx.Request.Url.AbsolutePath.Trim('/'), id, q, body);
            if (text == null) { status = 404; text = "not found"; }
        }
        catch (Exception e) { status = 400; text = e.Message; }
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json";
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    static string Answer(string path, string id, System.Collections.Specialized.NameValueCollection q, JObject body)
    {
        DateTime now = DateTime.UtcNow, day = now.AddHours(-7).Date.AddHours(7), week = day.AddDays(-(int)now.AddHours(-7).DayOfWeek);
        players.TryGetValue(id, out Player p);
        if (path == "startup")
            return JsonConvert.SerializeObject(new { dailyHighScore = p != null && p.dailyAt >= day ? p.daily : 0, rating = p?.rating ?? 0, duelIp, playerName = p?.name ?? "" });
        if (path == "auth" || path == "score")
        {
            if (p == null) players[id] = p = new Player { id = id };
            p.name = (string)body["name"] ?? p.name;
            if (path == "auth")
            {
                p.outfit = (string)body["outfit"] ?? p.outfit;
                p.rating = (int)body["rating"];
                p.mastery = (int)body["mastery"];
                p.rated = true;
                p.ratedAt = now;
            }
            else
            {
                int score = (int)body["score"];
                p.daily = p.dailyAt >= day ? Math.Max(p.daily, score) : score;
                p.dailyAt = now;
                p.best = p.scored ? Math.Max(p.best, score) : score;
                p.scored = true;
            }
            return "{}";
        }
        if (path != "leaderboards") return null;
        bool normal = q["normal"] == "1", overall = q["overall"] == "1";
        Func<Player, int> by = normal ? (overall ? x => x.best : x => x.daily) : x => x.rating;
        List<Player> list = players.Values
            .Where(x => normal ? (overall ? x.scored : x.scored && x.dailyAt >= day) : (overall ? x.rated : x.rated && x.ratedAt >= week))
            .OrderByDescending(by).ThenBy(x => x.id, StringComparer.Ordinal).ToList();
        // At most 99 rows: the top, or a window that holds the asking player when placed lower.
        int me = list.FindIndex(x => x.id == id), start = me < 99 ? 0 : Math.Min(me - 49, list.Count - 99);
        return JsonConvert.SerializeObject(list.Skip(start).Take(99).Select((x, i) => new
        {
            playerId = x.id, playerName = x.name, rating = x.rating.ToString(), dailyHighScore = by(x).ToString(),
            itemsList = x.outfit, multiplier = x.mastery.ToString(), ranking = start + i + 1, totalCount = list.Count,
            playedDuelThisWeek = x.rated && x.ratedAt >= week ? 1 : 0
        }));
    }
}
