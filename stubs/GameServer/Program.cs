// Stand-in for the game's servers: user data ("zio"), login and notices ("galsafen"), scores and the in-app log.
// Usage: GameServer <port> [logKey] [scoreSecretKey, encrypted as in ScoreManager.secretKey] [state.json]
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

static class Program
{
    static JsonObject state;
    static string stateFile, logKey, scoreKey;

    static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        logKey = args.Length > 1 ? args[1] : "";
        scoreKey = args.Length > 2 ? args[2] : "";
        stateFile = args.Length > 3 ? args[3] : null;
        state = stateFile != null && File.Exists(stateFile) ? (JsonObject)JsonNode.Parse(File.ReadAllText(stateFile)) : new JsonObject();
        foreach (string k in new[] { "users", "scores" }) state[k] ??= new JsonObject();
        foreach (string k in new[] { "notices", "logs" }) state[k] ??= new JsonArray();

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("listening on 127.0.0.1:" + port);
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            HttpListenerRequest req = ctx.Request;
            string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            int status = 200;
            string answer;
            try { answer = Handle(req.HttpMethod + " " + req.Url.AbsolutePath, body, req.QueryString, ref status); }
            catch (Exception e) { status = 400; answer = "error: " + e.Message; }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = answer.StartsWith("{") ? "application/json" : "text/plain; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
            string shown = new string(answer.Select(c => char.IsControl(c) ? '?' : c).ToArray());
            Console.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery + " -> " + status + " " + (shown.Length > 160 ? shown.Substring(0, 160) + "..." : shown));
        }
    }

    static string Handle(string route, string body, NameValueCollection query, ref int status)
    {
        JsonObject users = (JsonObject)state["users"], scores = (JsonObject)state["scores"];
        NameValueCollection form = HttpUtility.ParseQueryString(body);
        switch (route)
        {
            case "POST /zio":
            case "POST /galsafen":
                JsonObject packet = (JsonObject)JsonNode.Parse(body);
                string cmd = (string)packet["cmd"], uid = (string)packet["uid"];
                bool zio = route == "POST /zio";
                JsonObject fields = zio ? packet["userdata"] as JsonObject
                    : new JsonObject { ["Property"] = packet["Property"]?.DeepClone(), ["Ver"] = packet["Ver"]?.DeepClone() };
                if (cmd != (zio ? "userdata" : "login") || string.IsNullOrEmpty(uid) || fields == null)
                {
                    status = 400;
                    return "{\"result\":\"error\"}";
                }
                JsonObject user = users[uid] as JsonObject ?? new JsonObject();
                users[uid] = user;
                foreach (var kv in fields.ToList()) user[kv.Key] = kv.Value?.DeepClone();
                Save();
                JsonObject answer = new JsonObject { ["result"] = "ok", ["userdata"] = user.DeepClone() };
                JsonArray notices = (JsonArray)state["notices"];
                if (!zio && notices.Count > 0) answer["notice"] = notices.DeepClone();
                return answer.ToJsonString();
            case "POST /notice":
                ((JsonArray)state["notices"]).Add(body);
                Save();
                return "ok";
            case "GET /userdata":
                JsonNode stored = users[query["uid"] ?? ""];
                if (stored == null) status = 404;
                return stored?.ToJsonString() ?? "{}";
            case "POST /score/post":
                string name = form["name"].Descryption(), score = form["score"];
                if (form["hash"]?.Descryption() != Md5(name + score.Descryption() + scoreKey.Descryption()))
                {
                    status = 403;
                    return "bad hash";
                }
                string kept = (string)scores[name];
                bool best = kept == null || long.Parse(score.Descryption()) > long.Parse(kept.Descryption());
                if (best) { scores[name] = score; Save(); }
                return best ? "true" : "false";
            case "POST /score/get":
                return (string)scores[form["name"].Descryption()] ?? "";
            case "POST /log":
                if (form["hash"] != Md5(form["productId"] + form["orderId"] + logKey)) return "fail";
                JsonObject entry = new JsonObject();
                foreach (string k in new[] { "productId", "orderId", "signature", "market" }) entry[k] = form[k];
                ((JsonArray)state["logs"]).Add(entry);
                Save();
                return "done";
        }
        status = 404;
        return "not found";
    }

    static string Md5(string s) => Convert.ToHexStringLower(MD5.HashData(Encoding.ASCII.GetBytes(s)));

    static void Save()
    {
        if (stateFile != null) File.WriteAllText(stateFile, state.ToJsonString());
    }
}
