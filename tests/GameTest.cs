/*
 * Sets up and tears down each xUnit game test. The constructor resets the engine, clears
 * PlayerPrefs, captures console output and starts the program, and Dispose resets the engine again
 * and puts standard output back. The tests call static helpers that run command strings, find
 * scene objects and read the sound pool. Parallel runs are turned off because the engine, prefs
 * and console are shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, from a clean engine and no save.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        // Clearing all prefs makes each boot build a new save instead of loading one left by an
        // earlier test.
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
        Program.Start();
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }

    protected static void Run(params string[] commands)
    {
        foreach (var c in commands) Program.Execute(c);
    }

    protected static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>The SoundManager's pooled audio sources.</summary>
    protected static AudioSource[] Sources()
    {
        var t = SoundManager.instance.transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<AudioSource>()).ToArray();
    }

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
