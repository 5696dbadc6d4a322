using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene with its own prefs folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Engine.Reset();
        Application.persistentDataPath = folder;
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// A component whose fields are set before its Awake, as a scene sets them.
    /// </summary>
    protected static T Made<T>(Action<T> fill) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        fill(component);
        go.SetActive(true);
        return component;
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }
}
