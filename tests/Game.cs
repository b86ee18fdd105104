using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One game for a test, played through the start's host: the scripts' statics cleared as at a
/// program start, a new scene and a new PlayerPrefs file.
/// </summary>
public sealed class Game : IDisposable
{
    readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    public FarmHost host;

    public Game()
    {
        Start();
    }

    /// <summary>A farm past the four tutorials, with the daily gift already given, then edited.</summary>
    public static Game Playing(Action edit = null)
    {
        Game game = new Game();
        game.Restart(() =>
        {
            foreach (string tut in new[] { "tut1", "tut2", "tut3", "tut4" })
            {
                PlayerPrefs.SetInt(tut, 1);
            }
            PlayerPrefs.SetInt("currentDay", 5);
            edit?.Invoke();
        });
        return game;
    }

    void Start()
    {
        foreach (Type type in typeof(GameController).Assembly.GetTypes().Where(t => t.Namespace == null && !t.IsGenericTypeDefinition))
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
            type.TypeInitializer?.Invoke(null, null);
        }
        host = new FarmHost(file);
    }

    /// <summary>Quits (everything saves), lets the test edit PlayerPrefs, and starts again.</summary>
    public void Restart(Action edit = null)
    {
        host.Run("quit");
        edit?.Invoke();
        PlayerPrefs.Save();
        Start();
    }

    public string Do(params string[] lines) => string.Concat(lines.Select(host.Run));

    public string State() => host.Run("state");

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>Runs the timer saved under a key out, as if its time had passed.</summary>
    public static void Expire(string key) => DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(-1), key);

    public void Dispose()
    {
        Assert.Empty(Engine.errors);
        File.Delete(file);
    }
}
