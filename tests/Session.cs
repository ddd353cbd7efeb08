using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the player: the scene it builds, its frame loop at 60 frames a second, typed
/// commands, and what it printed.
/// </summary>
public sealed class Session : IDisposable
{
    public readonly GameManager game;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Session(string prefs = null)
    {
        // A fresh prefs file is used for every session, so saved counts start at zero; tests run
        // one at a time because this path, the scene and the console are shared.
        PlayerPrefs.path = prefs ?? Path.GetTempFileName();
        Loop.Reset();
        game = Scene.Build();
        Console.SetOut(output);
        Frames(102);
    }

    public string Output { get { return output.ToString(); } }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Loop.Frame(1f / 60);
            Loop.Show();
        }
    }

    /// <summary>
    /// Runs frames until the condition holds, failing after a minute of game time.
    /// </summary>
    public void Until(Func<bool> condition)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < 3600, "timed out");
            Frames(1);
        }
    }

    public void Press(params string[] labels)
    {
        foreach (string label in labels)
        {
            Loop.Command(label);
            Frames(1);
        }
    }

    /// <summary>
    /// Fight is the first Button of the play canvas, and Bar(0) reads the left player's bar.
    /// </summary>
    public Button Fight { get { return game.playUICanvas.GetComponentsInChildren<Button>()[0]; } }

    public string Label { get { return Fight.GetComponentInChildren<Text>().text; } }

    public string Text(int index) { return game.playUICanvas.GetComponentsInChildren<Text>()[index].text; }

    public float Bar(int index) { return game.playUICanvas.GetComponentsInChildren<Slider>()[index].value; }

    public string Record(GameObject panel) { return panel.GetComponentsInChildren<Text>()[1].text; }

    public T Get<T>(string field)
    {
        // Fields are found by name at run time, so renaming a private GameManager field breaks the
        // tests only when they run.
        return (T)typeof(GameManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
    }

    public void Set(string field, object value)
    {
        typeof(GameManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, value);
    }

    public object Call(string method, params object[] args)
    {
        return typeof(GameManager).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, args);
    }

    public GameObject Clone(string name)
    {
        // Instantiate appends "(Clone)" only to the root, and Last picks the newest clone.
        return GameObject.scene.Last(g => g.name == name + "(Clone)");
    }

    public void Dispose()
    {
        Console.SetOut(console);
        // The console is restored before this check, so a failing check does not leave output
        // captured.
        Assert.DoesNotContain("Exception", Output);
    }
}
