using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the engine afresh, with the host's scenes, and drives it with the host's commands.
/// </summary>
public abstract class Play
{
    protected readonly StringWriter Output = new StringWriter();

    protected Play()
    {
        Console.SetOut(Output);
        Engine.Reset();
        Scenes.Register();
    }

    protected static void Do(params string[] lines)
    {
        foreach (var line in lines)
            Host.Do(line);
    }

    protected static GameObject Go(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

    protected static T Get<T>(string name) => Go(name).GetComponent<T>();

    /// <summary>
    /// Starts level n from the menu, through the loading scene.
    /// </summary>
    protected static void StartLevel(int button)
    {
        Host.Start();
        Do("frames 1", $"call MenuController SetLevel Level{button}", "call MenuController OpenLevel", "frames 10");
    }
}
