using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the start's scene and runs host commands, keeping what the game prints.</summary>
public class Scene : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Scene(string mode = "TDM", bool clearPrefs = true)
    {
        if (clearPrefs) PlayerPrefs.DeleteAll();
        Console.SetOut(output);
        GameScene.Build(mode);
    }

    public string Printed { get { return output.ToString(); } }

    public Scene Run(params string[] commands)
    {
        foreach (string c in commands) Program.Execute(c);
        return this;
    }

    public static T Get<T>(string name)
    {
        return GameObject.FindAny(name).GetComponent<T>();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }
}
