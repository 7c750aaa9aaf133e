using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh data folder, the server stand-in on 127.0.0.1, and the game started
/// and played by typed commands as the example host runs it.
/// </summary>
public abstract class GameTest : IDisposable
{
    static Process server;
    protected static int port;
    protected static readonly HttpClient http = new HttpClient();
    protected readonly string dataPath;
    /// <summary>
    /// What the game logged during this test (Debug.Log writes to standard error).
    /// </summary>
    protected static StringWriter log;
    readonly TextWriter errors = Console.Error;

    protected GameTest()
    {
        StartServer();
        dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("GAME_ONLINE", null);
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
        Environment.SetEnvironmentVariable("GAME_INSTALLED_APPS", null);
        Environment.SetEnvironmentVariable("GAME_USER_ID", "tester-" + Guid.NewGuid().ToString("N"));
        Console.SetError(log = new StringWriter());
        EngineHost.Reset();
        // As a new program: the tables load again and no handler of an earlier test's objects is left.
        CharacterStats.isLoad = SkillDataStats.isLoad = EnemyStats.isLoad = RespawnData.isLoad = WeaponData.isLoad = RewardStats.isLoad = false;
        RespawnData.dataWaves.Clear();
        HeartData.OnValueChangeDelegate = null;
        MoneyData.OnValueChangeDelegate = null;
        LifeData.OnValueChangeDelegate = null;
        Social.Reported.Clear();
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Console.SetError(errors);
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }

    /// <summary>
    /// Starts the game at the splash; with toWorld, waits until the world map is up.
    /// </summary>
    protected string Start(bool toWorld = true)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { Program.Start(); }
        finally { Console.SetOut(console); }
        return output + (toWorld ? Play("wait 4") : "");
    }

    /// <summary>
    /// Types the commands one by one and returns what the host printed.
    /// </summary>
    protected static string Play(params string[] lines)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string line in lines) Program.Command(line);
        }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// Asks the server stand-in, as a check from outside the game.
    /// </summary>
    protected static string Server(string method, string path, string body = null)
    {
        HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), "http://127.0.0.1:" + port + path);
        if (body != null) request.Content = new StringContent(body);
        return http.Send(request).Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Waits until the game's request reached the server (it runs on its own thread): until the
    /// stored userdata holds field, or field with this value when one is given.
    /// </summary>
    protected static string ServerUserData(string field, object value = null)
    {
        string uid = Environment.GetEnvironmentVariable("GAME_USER_ID");
        string want = "\"" + field + "\"" + (value == null ? "" : ":" + System.Text.Json.JsonSerializer.Serialize(value));
        for (int i = 0; i < 50; i++)
        {
            string data = Server("GET", "/userdata?uid=" + uid);
            if (data.Contains(want)) return data;
            Play("wait 0.1");
        }
        return Server("GET", "/userdata?uid=" + uid);
    }

    /// <summary>
    /// Saves the cleared-wave count as the game stores it.
    /// </summary>
    protected static void Stage(int cleared)
    {
        PlayerPrefs.SetString("stage".Encryption(), cleared.ToString().Encryption());
    }

    /// <summary>
    /// Plays on until cond holds: a server's answer comes in real time, not in game time.
    /// </summary>
    protected static bool Until(Func<bool> cond)
    {
        for (int i = 0; i < 100 && !cond(); i++)
        {
            Thread.Sleep(10);
            Play("wait 0.1");
        }
        return cond();
    }

    static void StartServer()
    {
        if (server != null) return;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = Process.Start(new ProcessStartInfo("dotnet", "GameServer.dll " + port + " testlogkey")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        });
        server.StandardOutput.ReadLine();
        new Thread(() => { while (server.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
    }
}
