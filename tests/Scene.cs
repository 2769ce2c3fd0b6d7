/*
 * Each Scene wipes saved preferences, sends console output into a buffer and builds the game scene
 * for a mode. It then feeds host commands to Program.Execute, and Printed exposes everything
 * printed so far. Joined and Boarded chain commands into common starting states, and Dispose
 * restores the real console writer. Tests run one at a time because the console, static game state
 * and the Host hook are shared.
 */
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

    public Scene(string mode = "TDM")
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
        GameScene.Build(mode);
    }

    public string Printed { get { return output.ToString(); } }

    public Scene Run(params string[] commands)
    {
        foreach (string c in commands) Program.Execute(c);
        return this;
    }

    public static Scene Joined(string mode = "TDM")
    {
        return new Scene(mode).Run("wait 0.1", "click RoomNGUI_Controller act_DeltaJoin", "wait 3.1");
    }

    public static Scene Boarded(string place)
    {
        return Joined().Run("place Player1 " + place, "wait 0.1", "key K", "wait 1.1");
    }

    /// <summary>Runs frames while the other client that owns <paramref name="to"/> writes the state of <paramref name="from"/>.</summary>
    public static void Sync(GameObject from, GameObject to, float seconds)
    {
        // The current hook is kept so the added copy runs after it, and it is put back once the
        // frames finish so later frames are untouched.
        Action exchange = Host.beforeFixedUpdate;
        Host.beforeFixedUpdate = () =>
        {
            exchange();
            PhotonStream stream = new PhotonStream(true);
            from.GetComponent<PhotonView>().Serialize(stream);
            to.GetComponent<PhotonView>().Serialize(stream.Reader());
        };
        Program.Frames(seconds);
        Host.beforeFixedUpdate = exchange;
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
