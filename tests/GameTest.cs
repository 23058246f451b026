using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh world, empty PlayerPrefs and a fixed seed, and drives the example's
/// own scenes with the calls that its commands make.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Random.InitState(7);
    }

    /// <summary>Loads a scene of the example; for the round, waits until the bird may flap.</summary>
    protected static void Start(int scene)
    {
        Program.Start(scene);
        if (scene == 0) Engine.Run(1.1);
    }

    protected static void Cmd(string line) => Program.Command(line);
    protected static void Run(double seconds) => Engine.Run(seconds);
    protected static bool Logged(string line) => Engine.Log.Contains(line);
    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static string Text(string name) => Get<Text>(name).text;

    /// <summary>The number that a NumCustom shows in its digit sprites.</summary>
    protected static string Digits(string name)
    {
        Transform t = GameObject.Find(name).transform;
        return string.Concat(Enumerable.Range(0, 9).Select(i => t.GetChild(8 - i).gameObject)
            .Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Image>().sprite.name));
    }

    /// <summary>A private field of a script, read as the game keeps it.</summary>
    protected static T Field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(o);
}
