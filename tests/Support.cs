using System;
using System.IO;
using System.Net.Http;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One server stand-in on the game's own ports, shared by every test.</summary>
public sealed class ServerFixture : IDisposable
{
    public static Server.GameServer server;

    public ServerFixture()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
        // GAME_TEST_HOST picks another loopback address, so two test runs can share the machine.
        Scenes.serverHost = Environment.GetEnvironmentVariable("GAME_TEST_HOST") ?? "127.0.0.1";
        server = Server.GameServer.Start(Scenes.serverHost);
    }

    public void Dispose() { server.Stop(); }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<ServerFixture> { }

/// <summary>Runs the game as a player would, through the start's own scene set-up.</summary>
public static class Play
{
    static readonly HttpClient http = new HttpClient();
    static int users;

    public static string User;

    public static string NewUser() { return "user" + Environment.ProcessId + "x" + users++; }

    /// <summary>Creates an account on the server stand-in, as the register form does.</summary>
    public static void Register(string user, string password)
    {
        var answer = http.GetStringAsync("http://" + Scenes.serverHost + ":6661/?cmd=login&type=su&vers=1.0&username=" + user + "&password=" + password).Result;
        Assert.Contains("|", answer);
    }

    /// <summary>Starts the game fresh and runs it to the log-in screen.</summary>
    public static LoginManager Boot()
    {
        Host.Reset();
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => LoginManager.main != null, 30), Scenes.Screen());
        return LoginManager.main;
    }

    public static void LogIn(string user, string password)
    {
        Scenes.Type("username", user);
        Scenes.Type("password", password);
        LoginManager.main.clickedLogin();
    }

    /// <summary>Boots, logs a new player in and runs until the data is loaded and the next scene is up.</summary>
    public static void ToOpening()
    {
        var user = User = NewUser();
        Register(user, "secret");
        Boot();
        LogIn(user, "secret");
        Assert.True(Host.RunUntil(() => Scene == "Opening", 30), Scenes.Screen());
    }

    public static string Scene { get { return SceneManager.GetActiveScene().name; } }
}
