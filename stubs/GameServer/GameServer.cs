// Stand-in for the game's server: a small local HTTP server (guest players, tokens, sync, account linking,
// purchases checked with Store.IsCompleted, leaderboard); players are kept in <dataFolder>/server.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityStandIn
{
    public static class GameServer
    {
        private sealed class Player
        {
            public int Id;
            public string Nickname, AccessToken, RefreshToken, DeviceId, DeviceOs, OsigPlayerId;
            public long Score, Floos = 0;
            public DateTime TokenIssuedAt;
            public List<string> Items = new List<string>(), IdCodes = new List<string>();
        }

        private sealed class Fail : Exception
        {
            public readonly int Status, Sub;

            public Fail(int status, int sub, string message) : base(message)
            {
                Status = status;
                Sub = sub;
            }
        }

        private static readonly object Gate = new object();
        private static List<Player> players;
        private static HttpListener listener;
        private static Thread worker;
        private static string file;
        private static TimeSpan lifetime;

        public static string Start(string dataFolder, TimeSpan tokenLifetime)
        {
            Stop();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Directory.CreateDirectory(dataFolder);
            lock (Gate)
            {
                file = Path.Combine(dataFolder, "server.json");
                lifetime = tokenLifetime;
                players = (File.Exists(file) ? JsonConvert.DeserializeObject<List<Player>>(File.ReadAllText(file)) : null)
                    ?? new List<Player>();
            }
            var l = listener = new HttpListener();
            l.Prefixes.Add(url + "/");
            l.Start();
            worker = new Thread(() => Loop(l)) { IsBackground = true };
            worker.Start();
            return url;
        }

        public static void Stop()
        {
            listener?.Close();
            listener = null;
            worker?.Join(2000);
            worker = null;
        }

        private static void Loop(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); } catch (Exception) { return; }
                try { Handle(ctx); } catch (Exception) { }
                finally { try { ctx.Response.Close(); } catch (Exception) { } }
            }
        }

        private static void Handle(HttpListenerContext ctx)
        {
            JObject answer;
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                int at = path.IndexOf("/v1/", StringComparison.Ordinal);
                string route = at < 0 ? "" : path.Substring(at + 3);
                JObject req;
                try
                {
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    req = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                }
                catch (JsonException)
                {
                    throw new Fail(400, 0, "Unparsable body");
                }
                lock (Gate)
                {
                    answer = Route(route, req, ctx.Request);
                }
            }
            catch (Exception e)
            {
                var f = e as Fail ?? new Fail(500, 0, e.Message);
                ctx.Response.StatusCode = f.Status;
                answer = new JObject { ["error"] = new JObject { ["code"] = f.Status } };
                if (f.Sub != 0)
                {
                    answer["error"]["subCode"] = f.Sub;
                }
                answer["error"]["description"] = f.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static JObject Route(string route, JObject req, HttpListenerRequest http)
        {
            if (route == "/player/register")
            {
                int id = players.Count == 0 ? 1 : players.Max(x => x.Id) + 1;
                players.Add(new Player { Id = id, Nickname = "Guest" + (players.Count + 1) });
                return Tokens(players[players.Count - 1], null);
            }
            if (route == "/player/refresh_token")
            {
                string token = Str(req, "refresh_Token");
                return Tokens(players.FirstOrDefault(x => x.RefreshToken == token)
                    ?? throw new Fail(401, 401005, "Unknown refresh token"), new JObject());
            }
            string auth = http.Headers["Authorization"] ?? "";
            Player me = players.FirstOrDefault(x => auth.Length > 0 && x.AccessToken == auth)
                ?? throw new Fail(401, 401004, "Unknown access token");
            if (DateTime.UtcNow - me.TokenIssuedAt > lifetime)
            {
                throw new Fail(401, 401003, "Access token expired");
            }
            switch (route)
            {
                case "/player":
                    return Answer(View(me), null);
                case "/player/sync":
                    JToken score = req["score"];
                    me.Score = score?.Type == JTokenType.Integer ? (long)score : throw new Fail(400, 0, "Bad score");
                    break;
                case "/player/nickname":
                    me.Nickname = Str(req, "nickname");
                    break;
                case "/player/setup_device":
                    me.DeviceId = Str(req, "device_id");
                    me.DeviceOs = (string)(req["device_os"] as JValue);
                    me.OsigPlayerId = (string)(req["osigPlayerId"] as JValue);
                    break;
                case "/player/connect":
                    string code = Str(req, "id_code");
                    Player owner = players.FirstOrDefault(x => x.IdCodes.Contains(code)) ?? me;
                    var value = new JObject { ["player"] = new JObject { ["nickname"] = owner.Nickname, ["merged"] = owner == me } };
                    if (owner != me)
                    {
                        return Tokens(owner, value);
                    }
                    if (!me.IdCodes.Contains(code))
                    {
                        me.IdCodes.Add(code);
                        Save();
                    }
                    return Answer(value, new JObject { ["label"] = "Connection" });
                case "/item/buy":
                    string name = Str(req, "name");
                    if (!Store.IsCompleted(Str(req["receipt"] as JObject, "purchaseToken")))
                    {
                        throw new Fail(400, 0, "Purchase not completed: " + name);
                    }
                    if (!me.Items.Contains(name))
                    {
                        me.Items.Add(name);
                    }
                    break;
                case "/leaderboard":
                    int index = int.Parse(http.QueryString["page_index"]), size = int.Parse(http.QueryString["page_size"]);
                    var page = players.OrderByDescending(x => x.Score).ThenBy(x => x.Id).Skip(index * size).Take(size);
                    var data = new JObject
                    {
                        ["pageIndex"] = index, ["pageSize"] = size, ["totalItems"] = players.Count,
                        ["totalPages"] = (players.Count + size - 1) / size,
                        ["items"] = new JArray(page.Select(x => new JObject { ["nickname"] = x.Nickname, ["score"] = x.Score }))
                    };
                    return new JObject { ["error"] = new JObject { ["code"] = 0 }, ["data"] = data, ["task"] = new JObject() };
                default:
                    throw new Fail(404, 0, "Unknown path " + route);
            }
            Save();
            return Answer(View(me), null);
        }

        private static string Str(JObject o, string key)
        {
            string s = o?[key]?.Type == JTokenType.String ? (string)o[key] : null;
            return string.IsNullOrWhiteSpace(s) ? throw new Fail(400, 0, "Bad " + key) : s;
        }

        private static JObject Tokens(Player p, JObject value)
        {
            p.AccessToken = Guid.NewGuid().ToString("N");
            p.RefreshToken = Guid.NewGuid().ToString("N");
            p.TokenIssuedAt = DateTime.UtcNow;
            Save();
            value = value ?? View(p);
            value.AddFirst(new JProperty("refreshToken", p.RefreshToken));
            value.AddFirst(new JProperty("accessToken", p.AccessToken));
            return Answer(value, null);
        }

        private static JObject View(Player p)
        {
            var items = new JArray(p.Items.Select(x => new JObject { ["name"] = x }));
            return new JObject { ["nickname"] = p.Nickname, ["floos"] = p.Floos, ["score"] = p.Score, ["items"] = items };
        }

        private static JObject Answer(JObject value, JObject task)
        {
            var data = new JObject { ["value"] = value };
            return new JObject { ["error"] = new JObject { ["code"] = 0 }, ["data"] = data, ["task"] = task ?? new JObject() };
        }

        private static void Save()
        {
            File.WriteAllText(file + ".tmp", JsonConvert.SerializeObject(players, Formatting.Indented));
            File.Move(file + ".tmp", file, true);
        }
    }
}
