// Stand-in for the game's server (not the real one): the HTTP side. Listens on 127.0.0.1 and
// answers the requests of the game's Api* classes in the shapes their parsers read, every answer
// made from the store: {"code": 0, "msg": "ok", "data": ...}; an unknown level or path is a 404,
// a request it can't read a 400.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        /// <summary>Levels a page of a feed.</summary>
        public const int PageSize = 10;

        /// <summary>Levels in a day's challenge.</summary>
        public const int DailyCount = 3;

        readonly HttpListener listener = new HttpListener();
        readonly Store store;
        readonly Thread thread;
        readonly object gate = new object();

        /// <summary>The base URL the game is pointed at (GAME_SERVER_URL), e.g. "http://127.0.0.1:5080/".</summary>
        public string Url { get; }

        /// <summary>Where each request's line goes (the console program prints them).</summary>
        public Action<string> Log { get; set; }

        Server(int port, string dataDir)
        {
            store = new Store(dataDir);
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        /// <summary>Starts serving the store in dataDir (seeded when new) on 127.0.0.1:port; Dispose stops it.</summary>
        public static Server Start(int port, string dataDir) => new Server(port, dataDir);

        public void Dispose()
        {
            listener.Close();
            thread.Join();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                try
                {
                    lock (gate) Handle(context);
                }
                catch (Exception e) when (e is HttpListenerException || e is IOException)
                {
                    // The client went away.
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            string path = request.Url.AbsolutePath.Trim('/');
            int status;
            byte[] body;
            string type = "application/json";
            try
            {
                var fields = Fields(request, out var files);
                if (path.StartsWith("pictures/"))
                {
                    (status, body, type) = Picture(path.Substring("pictures/".Length));
                }
                else
                {
                    var data = Route(path, fields, files, request.Url.GetLeftPart(UriPartial.Authority) + "/pictures/");
                    (status, body) = (200, Json(0, "ok", data));
                }
            }
            catch (RequestException e)
            {
                (status, body) = (e.Status, Json(e.Status, e.Message, null));
            }
            catch (Exception e) when (!(e is HttpListenerException || e is IOException))
            {
                (status, body) = (500, Json(500, e.Message, null));
            }
            Log?.Invoke($"{request.HttpMethod} {request.Url.PathAndQuery} -> {status}");
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        static byte[] Json(int code, string msg, JsonNode data) =>
            Encoding.UTF8.GetBytes(new JsonObject { ["code"] = code, ["msg"] = msg, ["data"] = data }.ToJsonString());

        class RequestException : Exception
        {
            public readonly int Status;
            public RequestException(int status, string message) : base(message) { Status = status; }
        }

        // ---- the endpoints ----

        JsonNode Route(string path, Dictionary<string, string> fields, Dictionary<string, (string name, byte[] data)> files, string pictures)
        {
            string Field(string key) => fields.TryGetValue(key, out var v) ? v : "";
            switch (path)
            {
                case "user/login": return Login(fields);
                case "user/match":
                    {
                        // Other players to be matched with.
                        int me = Int(Field("userId"), 0);
                        var others = store.Users.Where(u => u.userId != me).ToList();
                        return new JsonObject
                        {
                            ["total"] = others.Count,
                            ["lists"] = new JsonArray(others.Select(u => (JsonNode)new JsonObject
                            {
                                ["userId"] = u.userId, ["userNick"] = u.userNick, ["avatar"] = Avatar(u, pictures),
                            }).ToArray()),
                        };
                    }
                case "level/lists":
                    {
                        // Type 2: the levels the user posted, newest first; else the popular feed.
                        IEnumerable<Level> levels = Field("type") == "2"
                            ? store.Levels.Where(l => l.userId == Int(Field("userId"), 0)).OrderByDescending(l => l.created).ThenByDescending(l => l.levelId)
                            : store.Levels.OrderByDescending(l => l.playCount).ThenByDescending(l => l.likeCount).ThenByDescending(l => l.levelId);
                        return Page(levels.ToList(), Int(Field("page"), 1), pictures);
                    }
                case "level/localLists":
                    {
                        // The levels asked for, in that order, as one page.
                        var levels = Ids(Field("id")).Select(store.FindLevel).Where(l => l != null).ToList();
                        return Page(levels, 1, pictures, Math.Max(1, levels.Count));
                    }
                case "level/dailyLists":
                    {
                        // The day's levels: DailyCount in a row from a place that moves on each day.
                        var all = store.Levels.OrderBy(l => l.levelId).ToList();
                        int day = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400);
                        var daily = Enumerable.Range(0, Math.Min(DailyCount, all.Count)).Select(i => all[(day + i) % all.Count]).ToList();
                        return Page(daily, Int(Field("page"), 1), pictures, DailyCount);
                    }
                case "level/details":
                    return Details(LevelOf(Field("id")), pictures);
                case "level/levelLists":
                    return new JsonObject
                    {
                        ["lists"] = new JsonArray(Ids(Field("id")).Select(store.FindLevel).Where(l => l != null).Select(l => Details(l, pictures)).ToArray()),
                    };
                case "level/upload": return Upload(fields, files);
                case "counter/upload":
                    {
                        var level = LevelOf(Field("id"));
                        int type = Int(Field("type"), 0);
                        if (type != 1 && type != 2) throw new RequestException(400, "counter type must be 1 (like) or 2 (play)");
                        store.Count(level, type);
                        return new JsonObject { ["id"] = level.levelId, ["likeCount"] = level.likeCount, ["playCount"] = level.playCount };
                    }
                default: throw new RequestException(404, "no such path: " + path);
            }
        }

        JsonNode Login(Dictionary<string, string> fields)
        {
            JsonNode body;
            try { body = JsonNode.Parse(fields.TryGetValue("", out var raw) ? raw : ""); }
            catch (JsonException) { body = null; }
            if (!(body is JsonObject b)) throw new RequestException(400, "login takes a JSON body");
            string S(string key) => b[key] is JsonValue v ? v.ToString() : "";
            string uniqId = S("uniqId");
            if (uniqId == "") throw new RequestException(400, "login needs uniqId");
            var user = store.Login(Int(S("authType"), 0), uniqId, (S("firstName") + " " + S("lastName")).Trim(), S("profileUrl"), S("email"));
            return new JsonObject { ["userId"] = user.userId, ["userNick"] = user.userNick, ["profileUrl"] = user.profileUrl };
        }

        JsonNode Upload(Dictionary<string, string> fields, Dictionary<string, (string name, byte[] data)> files)
        {
            if (!files.TryGetValue("file1", out var f1) || !files.TryGetValue("file2", out var f2) || f1.data.Length == 0 || f2.data.Length == 0)
                throw new RequestException(400, "upload needs file1 and file2");
            JsonArray ext;
            try { ext = JsonNode.Parse(fields.TryGetValue("ext", out var e) ? e : "") as JsonArray; }
            catch (JsonException) { ext = null; }
            if (ext == null) throw new RequestException(400, "upload needs ext, the differences as a JSON array");
            int userId = Int(fields.TryGetValue("userId", out var u) ? u : "", 0);
            int status = Int(fields.TryGetValue("status", out var s) ? s : "", 0);
            var level = store.AddLevel(userId, f1.data, PictureExtension(f1.name), f2.data, PictureExtension(f2.name), ext, status,
                DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            return new JsonObject { ["id"] = level.levelId };
        }

        static string PictureExtension(string fileName)
        {
            var ext = Path.GetExtension(fileName ?? "").ToLowerInvariant();
            return ext == ".jpg" || ext == ".jpeg" || ext == ".jpe" ? ".jpg" : ".png";
        }

        (int, byte[], string) Picture(string name)
        {
            var file = Path.Combine(store.PictureDir, Path.GetFileName(name));
            if (name.Contains('/') || !File.Exists(file)) throw new RequestException(404, "no such picture: " + name);
            return (200, File.ReadAllBytes(file), name.EndsWith(".png") ? "image/png" : "image/jpeg");
        }

        Level LevelOf(string id) => store.FindLevel(Int(id, -1)) ?? throw new RequestException(404, "no such level: " + id);

        /// <summary>One page of a feed: pageCount, page, total and the page's lists of {user, level}.</summary>
        JsonNode Page(List<Level> levels, int page, string pictures, int size = PageSize)
        {
            int pageCount = (levels.Count + size - 1) / size;
            page = Math.Clamp(page, 1, pageCount + 1);
            var lists = levels.Skip((page - 1) * size).Take(size).Select(l =>
            {
                var user = store.FindUser(l.userId);
                return (JsonNode)new JsonObject
                {
                    ["user"] = new JsonObject
                    {
                        ["userId"] = l.userId, ["userNick"] = user?.userNick ?? "", ["profileUrl"] = user == null ? "" : Avatar(user, pictures),
                    },
                    ["level"] = new JsonObject
                    {
                        ["levelId"] = l.levelId, ["previewUrl"] = pictures + l.pic1, ["imgUrl1"] = pictures + l.pic1, ["imgUrl2"] = pictures + l.pic2,
                        ["likeCount"] = l.likeCount, ["playCount"] = l.playCount,
                    },
                };
            });
            return new JsonObject { ["pageCount"] = pageCount, ["page"] = page, ["total"] = levels.Count, ["lists"] = new JsonArray(lists.ToArray()) };
        }

        /// <summary>A level to play: its pictures and differences.</summary>
        static JsonNode Details(Level l, string pictures) => new JsonObject
        {
            ["id"] = l.levelId, ["userId"] = l.userId, ["imgUrl1"] = pictures + l.pic1, ["imgUrl2"] = pictures + l.pic2,
            ["ext"] = l.ext.DeepClone(), ["likeCount"] = l.likeCount, ["playCount"] = l.playCount,
        };

        static string Avatar(User u, string pictures) => u.avatar != "" ? pictures + u.avatar : u.profileUrl;

        static IEnumerable<int> Ids(string list) =>
            list.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => Int(s.Trim(), -1)).Where(i => i >= 0);

        static int Int(string s, int fallback) => int.TryParse(s, out var i) ? i : fallback;

        // ---- reading a request ----

        /// <summary>
        /// The query's fields, then the body's: a form, multipart sections (files apart), or any other
        /// body as a whole under the key "".
        /// </summary>
        static Dictionary<string, string> Fields(HttpListenerRequest request, out Dictionary<string, (string name, byte[] data)> files)
        {
            files = new Dictionary<string, (string, byte[])>();
            var fields = new Dictionary<string, string>();
            var query = request.QueryString;
            foreach (string key in query.AllKeys.Where(k => k != null)) fields[key] = query[key];
            if (!request.HasEntityBody) return fields;
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            string contentType = request.ContentType ?? "";
            if (contentType.StartsWith("multipart/form-data"))
            {
                foreach (var part in Multipart(body, contentType))
                {
                    if (part.fileName != null) files[part.name] = (part.fileName, part.data);
                    else fields[part.name] = Encoding.UTF8.GetString(part.data);
                }
            }
            else if (contentType.StartsWith("application/x-www-form-urlencoded"))
            {
                foreach (var pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
                    fields[Decode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Decode(pair.Substring(eq + 1));
                }
            }
            else fields[""] = Encoding.UTF8.GetString(body);
            return fields;
        }

        /// <summary>The sections of a multipart/form-data body: name, file name (null for a plain field), bytes.</summary>
        static IEnumerable<(string name, string fileName, byte[] data)> Multipart(byte[] body, string contentType)
        {
            string boundary = contentType.Split(';').Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("boundary="))?.Substring(9).Trim('"');
            if (string.IsNullOrEmpty(boundary)) throw new RequestException(400, "multipart body without a boundary");
            byte[] marker = Encoding.ASCII.GetBytes("--" + boundary);
            int at = IndexOf(body, marker, 0);
            while (at >= 0)
            {
                int start = at + marker.Length;
                if (start + 2 <= body.Length && body[start] == '-' && body[start + 1] == '-') yield break;
                int headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int next = IndexOf(body, marker, start);
                if (headersEnd < 0 || next < 0) throw new RequestException(400, "multipart body cut short");
                string headers = Encoding.UTF8.GetString(body, start, headersEnd - start);
                int dataStart = headersEnd + 4, dataEnd = next - 2; // the CRLF before the next marker
                var disposition = headers.Split("\r\n").FirstOrDefault(h => h.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase)) ?? "";
                string name = Parameter(disposition, "name"), fileName = Parameter(disposition, "filename");
                yield return (name ?? "", fileName, body.AsSpan(dataStart, Math.Max(0, dataEnd - dataStart)).ToArray());
                at = next;
            }
        }

        static string Parameter(string header, string key)
        {
            foreach (var p in header.Split(';').Select(s => s.Trim()))
                if (p.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase)) return p.Substring(key.Length + 1).Trim('"');
            return null;
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            int i = data.AsSpan(from).IndexOf(pattern);
            return i < 0 ? -1 : from + i;
        }
    }
}
