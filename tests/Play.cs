using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the example: its own backend stand-in on a free port, its own prefs file, the console
/// captured, and a scene of the example loaded on the phone stand-in.
/// </summary>
public sealed class Play : IDisposable
{
    private static readonly HttpClient http = new HttpClient();

    private readonly Backend backend;
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter synchronizedOutput;
    private readonly TextWriter console = Console.Out;
    private readonly CultureInfo culture = CultureInfo.CurrentCulture;
    private readonly string dataPath = Path.GetTempFileName();
    private readonly string prefsPath = Path.GetTempFileName();
    private readonly string server;

    /// <summary>
    /// settings: pairs of a setting of the data file and the value the backend uses instead.
    /// </summary>
    public Play(params (string name, string value)[] settings)
    {
        string data = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"));
        foreach ((string name, string value) in settings)
        {
            data = System.Text.RegularExpressions.Regex.Replace(data, "\"" + name + "\": [^,\\n]+", "\"" + name + "\": " + value);
        }
        File.WriteAllText(dataPath, data);
        File.Delete(prefsPath);

        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        backend = new Backend(dataPath);
        backend.Start(port);
        server = "http://127.0.0.1:" + port;

        string local = "=127.0.0.1:" + port;
        Environment.SetEnvironmentVariable("WEB_HOSTS", "game-api.example" + local + ",game-server.example:3003" + local + ",maps.googleapis.com" + local);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsPath);
        synchronizedOutput = TextWriter.Synchronized(output);
        Console.SetOut(synchronizedOutput);
        Device.Reset();
    }

    public string Log
    {
        // the backend's thread prints while a test reads: read under the writer's own lock
        get { lock (synchronizedOutput) { return output.ToString(); } }
    }

    public string PrefsFile
    {
        get { return File.Exists(prefsPath) ? File.ReadAllText(prefsPath) : string.Empty; }
    }

    public GameObject Load(string scene)
    {
        Device.Reset();
        return Scenes.Load(scene);
    }

    /// <summary>
    /// The game scene of a player the backend already knows, as after registering.
    /// </summary>
    public string LoadRegistered(string name = "Alice")
    {
        string id = NewPlayer(name, active: false);
        PlayerPrefs.SetString("userId", id);
        PlayerPrefs.SetString("userName", name);
        PlayerPrefs.Save();
        Load("game");
        Connect();
        return id;
    }

    /// <summary>
    /// Runs frames that take no time until the scene's connection check has answered, so that no
    /// timer of the scene runs out before.
    /// </summary>
    public void Connect()
    {
        Until(() => GameLoop.Instance.CheckConnectionHandler.HasConnection, 0);
    }

    public void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Device.Execute(command);
        }
    }

    public void Frames(int count, float frameTime = 1f / 30)
    {
        for (int i = 0; i < count; i++)
        {
            Device.Frame(frameTime);
            Thread.Sleep(2);
        }
    }

    /// <summary>
    /// Runs frames until the condition holds, failing after the given real seconds.
    /// </summary>
    public void Until(Func<bool> condition, float frameTime = 1f / 30)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out; log:\n" + Log);
            Frames(1, frameTime);
        }
    }

    public void UntilLogged(string text)
    {
        Until(() => Log.Contains(text));
    }

    public static GameObject Find(string path)
    {
        return Device.Find(path);
    }

    public static T Get<T>(string path)
    {
        return Device.Find(path).GetComponent<T>();
    }

    public static bool Open(string path)
    {
        GameObject go = Device.Find(path);
        return go != null && go.activeInHierarchy;
    }

    /// <summary>
    /// A request to the backend as another phone sends it.
    /// </summary>
    public string Post(string path, params (string name, string value)[] fields)
    {
        FormUrlEncodedContent form = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
        return http.PostAsync(server + path, form).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Another phone's player: created, at the given place, active unless told, and in the given role.
    /// </summary>
    public string NewPlayer(string name, float latitude = Scenes.OriginLatitude, float longitude = Scenes.OriginLongitude, int role = 0, bool active = true)
    {
        string id = Post("/CreateNewUser", ("user", "{\"userName\": \"" + name + "\",\"gender\": 0}"), ("mockGPS", "{}")).Trim('"');
        MovePlayer(id, latitude, longitude);
        Post("/SetUserState", ("userId", id), ("state", active ? "true" : "false"));
        Post("/SetUserRole", ("userId", id), ("role", role.ToString()));
        return id;
    }

    /// <summary>
    /// Sends the named host's requests made meanwhile to a port that holds them for some frames and then drops them unanswered.
    /// </summary>
    public void DropRequests(string host, Action meanwhile)
    {
        TcpListener hold = new TcpListener(IPAddress.Loopback, 0);
        hold.Start();
        string hosts = Environment.GetEnvironmentVariable("WEB_HOSTS");
        Environment.SetEnvironmentVariable("WEB_HOSTS", host + "=127.0.0.1:" + ((IPEndPoint)hold.LocalEndpoint).Port);
        meanwhile();
        Until(() => hold.Pending());
        Environment.SetEnvironmentVariable("WEB_HOSTS", hosts);
        Frames(3);
        hold.Stop();
    }

    /// <summary>
    /// The phone's locale writes decimals with a comma and groups thousands with a dot, until the run ends.
    /// </summary>
    public void DecimalComma()
    {
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
    }

    public void MovePlayer(string id, float latitude, float longitude)
    {
        string at = FormattableString.Invariant($"{{\"latitude\": {latitude},\"longitude\": {longitude},\"timestamp\": 1}}");
        Post("/AddGPSLocation", ("userId", id), ("gps", at));
    }

    public void Dispose()
    {
        Device.Reset();
        backend.Stop();
        Console.SetOut(console);
        CultureInfo.CurrentCulture = culture;
        File.Delete(dataPath);
        File.Delete(prefsPath);
    }
}
