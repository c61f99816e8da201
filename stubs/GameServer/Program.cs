// Stand-in for the game's backend: answers the scripts' HTTP requests on this machine, from memory and data.json.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class Backend
    {
        private class User
        {
            public string Id;
            public string Name;
            public int Gender;
            public double Latitude;
            public double Longitude;
            public double Timestamp;
            public int Role;
            public bool Active;
            public double InfectedTimeStart;
            public double InfectedTimeEnd;
            public double ZombifyTimeStart;
            public double ZombifyTimeEnd;
        }

        private class Poi
        {
            public string Name;
            public string ImageName;
            public double X;
            public double Y;
        }

        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private static readonly byte[] BlankPng = MakePng(64, 64);

        private readonly object _lock = new object();
        private readonly JsonElement _settings;
        private readonly JsonElement _messages;
        private readonly JsonElement _pois;
        private readonly List<User> _users = new List<User>();
        private readonly List<Poi> _addedPois = new List<Poi>();
        private readonly List<JsonElement> _infections = new List<JsonElement>();
        private readonly Dictionary<string, JsonElement> _stats = new Dictionary<string, JsonElement>();
        private HttpListener _listener;

        public Backend(string dataPath)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(dataPath)))
            {
                _settings = doc.RootElement.GetProperty("settings").Clone();
                _messages = doc.RootElement.GetProperty("messages").Clone();
                _pois = doc.RootElement.GetProperty("pois").Clone();
            }
        }

        public void Start(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port.ToString(Inv) + "/");
            _listener.Start();
            HttpListener listener = _listener;
            Thread thread = new Thread(() => Loop(listener));
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
        }

        private void Loop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            int status = 200;
            string contentType = "text/plain; charset=utf-8";
            byte[] body;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                NameValueCollection form = HttpUtility.ParseQueryString(text);
                StringBuilder line = new StringBuilder(context.Request.HttpMethod + " " + path);
                foreach (string key in form.AllKeys)
                {
                    line.Append(" " + key + "=" + form[key]);
                }
                Console.WriteLine(line.ToString());

                // Every static map request gets the same blank white 64 by 64 PNG, whatever the
                // request asks for, where the public static map service draws the map that was
                // requested.
                if (path == "/maps/api/staticmap")
                {
                    contentType = "image/png";
                    body = BlankPng;
                }
                else
                {
                    string answer;
                    lock (_lock)
                    {
                        answer = Handle(path, form, ref status);
                    }
                    body = Encoding.UTF8.GetBytes(answer);
                }
            }
            catch (Exception e)
            {
                bool bad = e is JsonException || e is FormatException || e is OverflowException;
                Console.WriteLine("  error: " + e.Message);
                status = bad ? 400 : 500;
                body = Encoding.UTF8.GetBytes(bad ? "bad request" : "server error");
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to do.
            }
        }

        private string Handle(string path, NameValueCollection form, ref int status)
        {
            double now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
            User user = Find(form["userId"]);
            switch (path)
            {
                case "/":
                    return "ok";
                case "/CreateNewUser":
                    using (JsonDocument doc = JsonDocument.Parse(form["user"] ?? ""))
                    {
                        JsonElement u = doc.RootElement;
                        User created = new User();
                        created.Id = Guid.NewGuid().ToString("N");
                        created.Name = Clean(Str(u, "userName"));
                        created.Gender = (int)Num(u, "gender");
                        created.Latitude = Num(u, "latitude");
                        created.Longitude = Num(u, "longitude");
                        _users.Add(created);
                        return "\"" + created.Id + "\"";
                    }
                case "/AddGPSLocation":
                    if (user == null)
                    {
                        break;
                    }
                    using (JsonDocument doc = JsonDocument.Parse(form["gps"] ?? ""))
                    {
                        user.Latitude = Num(doc.RootElement, "latitude");
                        user.Longitude = Num(doc.RootElement, "longitude");
                        user.Timestamp = Num(doc.RootElement, "timestamp");
                    }
                    return "ok";
                case "/SetUserState":
                    if (user == null)
                    {
                        break;
                    }
                    user.Active = string.Equals(form["state"], "true", StringComparison.OrdinalIgnoreCase);
                    return "ok";
                case "/SetUserRole":
                    if (user == null)
                    {
                        break;
                    }
                    user.Role = int.Parse(form["role"] ?? "", NumberStyles.Integer, Inv);
                    if (user.Role == 2)
                    {
                        double min = Num(_settings, "InfectionTimeMin");
                        double max = Num(_settings, "InfectionTimeMax");
                        user.ZombifyTimeStart = now;
                        user.ZombifyTimeEnd = now + min + Random.Shared.NextDouble() * (max - min);
                    }
                    return "ok";
                case "/AddInfection":
                    using (JsonDocument doc = JsonDocument.Parse(form["infectionData"] ?? ""))
                    {
                        _infections.Add(doc.RootElement.Clone());
                        User infected = Find(Str(doc.RootElement, "userid"));
                        if (infected != null && infected.Role == 0)
                        {
                            infected.InfectedTimeStart = now;
                            infected.InfectedTimeEnd = now + Num(_settings, "InRangeTime");
                        }
                    }
                    return "ok";
                case "/GetNearbyPlayers":
                    List<string> players = new List<string>();
                    foreach (User p in _users)
                    {
                        if (p.Active || p == user)
                        {
                            bool being = now >= p.InfectedTimeStart && now < p.InfectedTimeEnd;
                            players.Add("{\"_id\":\"" + p.Id + "\",\"userName\":\"" + p.Name
                                + "\",\"latitude\":" + Fmt(p.Latitude) + ",\"longitude\":" + Fmt(p.Longitude)
                                + ",\"timestamp\":" + Fmt(p.Timestamp) + ",\"userRole\":" + p.Role.ToString(Inv)
                                + ",\"beingInfected\":" + (being ? "true" : "false")
                                + ",\"infectedTimeStart\":" + Fmt(p.InfectedTimeStart)
                                + ",\"infectedTimeEnd\":" + Fmt(p.InfectedTimeEnd)
                                + ",\"zombifyTimeStart\":" + Fmt(p.ZombifyTimeStart)
                                + ",\"zombifyTimeEnd\":" + Fmt(p.ZombifyTimeEnd) + "}");
                        }
                    }
                    return "[" + string.Join(",", players) + "]";
                case "/GetGlobalData":
                    return JsonSerializer.Serialize(_settings);
                case "/GetMessage":
                    int known = int.Parse(form["messageId"] ?? "0", NumberStyles.Integer, Inv);
                    List<string> messages = new List<string>();
                    foreach (JsonElement m in _messages.EnumerateArray())
                    {
                        int id = (int)Num(m, "messageId");
                        if (id > known)
                        {
                            messages.Add("{\"title\":\"" + Clean(Str(m, "title")) + "\",\"text\":\""
                                + Clean(Str(m, "text")) + "\",\"messageId\":" + id.ToString(Inv) + "}");
                        }
                    }
                    return "[" + string.Join(",", messages) + "]";
                case "/AddPOI":
                    using (JsonDocument doc = JsonDocument.Parse(form["poi"] ?? ""))
                    {
                        Poi poi = new Poi();
                        poi.Name = Clean(Str(doc.RootElement, "name"));
                        poi.ImageName = Clean(Str(doc.RootElement, "imageName"));
                        poi.X = Num(doc.RootElement, "x");
                        poi.Y = Num(doc.RootElement, "y");
                        _addedPois.RemoveAll(old => old.Name == poi.Name);
                        _addedPois.Add(poi);
                    }
                    return "ok";
                case "/GetPOIs":
                    List<string> pois = new List<string>();
                    foreach (JsonElement p in _pois.EnumerateArray())
                    {
                        pois.Add(JsonSerializer.Serialize(p));
                    }
                    foreach (Poi p in _addedPois)
                    {
                        pois.Add("{\"name\":\"" + p.Name + "\",\"imageName\":\"" + p.ImageName
                            + "\",\"x\":" + Fmt(p.X) + ",\"y\":" + Fmt(p.Y) + "}");
                    }
                    return "[" + string.Join(",", pois) + "]";
                case "/SetUserStats":
                    using (JsonDocument doc = JsonDocument.Parse(form["stats"] ?? ""))
                    {
                        _stats[Str(doc.RootElement, "userId")] = doc.RootElement.Clone();
                    }
                    return "ok";
                default:
                    status = 404;
                    return "not found";
            }
            status = 404;
            return "unknown user";
        }

        private User Find(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            return _users.Find(u => u.Id == id);
        }

        private static string Str(JsonElement obj, string name)
        {
            if (obj.ValueKind != JsonValueKind.Object || !obj.TryGetProperty(name, out JsonElement v))
            {
                return "";
            }
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
        }

        private static double Num(JsonElement obj, string name)
        {
            string text = Str(obj, name);
            double value;
            return double.TryParse(text, NumberStyles.Float, Inv, out value) ? value : 0;
        }

        private static string Fmt(double value)
        {
            return value.ToString("R", Inv);
        }

        // The game splits answers by hand, so strings may hold no quotes or JSON braces.
        private static string Clean(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text ?? "")
            {
                if (c != '"' && c != '\\' && c != '{' && c != '}' && !char.IsControl(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private static byte[] MakePng(int width, int height)
        {
            byte[] raw = new byte[height * (1 + width * 3)];
            for (int i = 0; i < raw.Length; i++)
            {
                raw[i] = (i % (1 + width * 3) == 0) ? (byte)0 : (byte)255;
            }
            MemoryStream packed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            byte[] header = new byte[13];
            PutInt(header, 0, width);
            PutInt(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] block = new byte[12 + data.Length];
            PutInt(block, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, block, 4);
            Array.Copy(data, 0, block, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= block[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            PutInt(block, 8 + data.Length, (int)~crc);
            s.Write(block, 0, block.Length);
        }

        private static void PutInt(byte[] b, int at, int value)
        {
            b[at] = (byte)(value >> 24);
            b[at + 1] = (byte)(value >> 16);
            b[at + 2] = (byte)(value >> 8);
            b[at + 3] = (byte)value;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0], NumberStyles.Integer, CultureInfo.InvariantCulture) : 5080;
            Backend backend = new Backend(Path.Combine(AppContext.BaseDirectory, "data.json"));
            backend.Start(port);
            Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
