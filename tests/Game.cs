// The test's side of the start: builds the scenes with the start's own builders, plays its actions,
// captures what is printed, and runs the server stand-in when a test needs it.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    readonly TextWriter _console = Console.Out;
    readonly StringWriter _out = new StringWriter();
    readonly WebApplication _server;
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public readonly string ServerUrl;

    /// <summary>With serverArgs, the server stand-in runs on a free loopback port and the game reaches it as its proxy.</summary>
    public Game(params string[] serverArgs)
    {
        Console.SetOut(_out);
        if (serverArgs.Length > 0)
        {
            _server = GameServer.ServerHost.Start(serverArgs);
            ServerUrl = _server.Urls.First();
        }
        Environment.SetEnvironmentVariable("http_proxy", ServerUrl);
    }

    public static Game WithServer(params string[] extra) => new Game(new[] { "0" }.Concat(extra).ToArray());

    public string Output => _out.ToString();

    /// <summary>A new start of the app on the same device: scene 0 with this game's save folder.</summary>
    public void Start()
    {
        Host.Reset();
        IntroPanel._chekingNewContent = false;
        IntroPanel._newContentChecked = false;
        IntroPanel._readyToGotoMainMenu = false;
        TrainingHandler.__locIndex = 0;
        foreach (FieldInfo handler in typeof(Soomla.Store.StoreEvents).GetFields())
            handler.SetValue(null, null);
        Application.persistentDataPath = SaveDir;
        Scenes.Register();
        SceneManager.LoadScene(0);
        Host.Frame();
    }

    public void ToMainMenu()
    {
        Start();
        Host.Wait(5);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    public void StartRun()
    {
        Do("click MainMenu StartGame", "wait 3.5");
        Assert.True(CarController._controlActive);
    }

    public void Do(params string[] actions)
    {
        foreach (string action in actions)
            Actions.Run(action);
    }

    public static string Text(string name) => Host.FindAny(name).GetComponent<Text>().text;

    public static bool Shown(string name) => Host.FindAny(name).activeInHierarchy;

    public static GameData Data => GameController._instance_.__gameData__;

    public static CarController Car => GameController._instance_.__current_car.GetComponent<CarController>();

    /// <summary>A post straight to the server stand-in, as another player's game would send it.</summary>
    public string Post(string path, params (string, string)[] fields)
    {
        using var client = new HttpClient(new HttpClientHandler { UseProxy = false });
        var form = new FormUrlEncodedContent(fields.Select(f => new System.Collections.Generic.KeyValuePair<string, string>(f.Item1, f.Item2)));
        return client.PostAsync(ServerUrl + "/" + path, form).Result.Content.ReadAsStringAsync().Result;
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        Environment.SetEnvironmentVariable("http_proxy", null);
        if (_server != null)
        {
            _server.StopAsync().Wait();
            ((IDisposable)_server).Dispose();
        }
        Host.Reset();
        if (Directory.Exists(SaveDir))
            Directory.Delete(SaveDir, true);
    }
}
