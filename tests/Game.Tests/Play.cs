// Test helpers: each test gets a fresh engine, its saves in a temporary folder, and the host's own
// command runner to play the player's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    readonly string saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected Host host;

    protected Play()
    {
        Application.persistentDataPath = saves;
        PlayerPrefs.SetInt("ppf_Tut", 1);
        host = new Host();
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
    }

    /// <summary>Plays the commands, one a line; each must be understood.</summary>
    protected void Do(params string[] lines)
    {
        foreach (string line in lines) Assert.True(host.Run(line), line);
    }

    /// <summary>What the game logs while the action runs.</summary>
    protected static string Log(Action a)
    {
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try { a(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    protected static GameObject Obj(string name) => Host.Find(name);
    protected static string Text(string name) => Obj(name).GetComponent<Text>().text;
    protected static bool Shown(string name) => Obj(name).activeInHierarchy;
    protected static int Money => PlayerPrefs.GetInt("ppf_Money");
    protected static Fenlano_Garage_Manager Garage => Host.Get<Fenlano_Garage_Manager>();
    protected static RCC_CarControllerV3 Car => Host.Get<Car_Selection>().currentCar;
    protected static Checkpoint_Resetter CR => Host.Get<Car_Selection>().currentCarCR;

    /// <summary>From the start menu to the main menu.</summary>
    protected void MainMenu() => Do("call Fenlano_Garage_Manager.CloseStartScreen true", "wait 2");

    /// <summary>Chooses the shown car, a mode and a level, and waits until the world has loaded.</summary>
    protected void EnterWorld(string mode, int level = 0)
    {
        MainMenu();
        Do("call Fenlano_Garage_Manager.ChooseCar true", "wait 1", "call Fenlano_Garage_Manager." + mode);
        Do(mode == "StartFreeMode" ? "wait 3" : "wait 1");
        if (mode != "StartFreeMode") Do("call Fenlano_Garage_Manager.PlayLevel " + level, "wait 3");
        Do("wait 0.5");
        Assert.Equal(1, Engine.loadedScene);
    }

    /// <summary>Puts the car at a point, facing +z, as if it had driven there.</summary>
    protected static void Place(float x, float z)
    {
        Car.transform.position = new Vector3(x, 0, z);
        Car.transform.eulerAngles = Vector3.zero;
        Car.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
}
