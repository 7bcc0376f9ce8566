using System;
using System.Collections.Generic;
using UnityEngine;

// The engine stand-in keeps one scene and records draws in static lists, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds objects the way a Unity scene holds them and destroys them afterwards, so tests that find
/// objects by name or tag, or read the recorded draws, do not see each other's.
/// </summary>
sealed class Scene : IDisposable
{
    private readonly List<GameObject> mObjects = new List<GameObject>();

    public GameObject Add(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.parent = parent;
        mObjects.Add(go);
        return go;
    }

    /// <summary>
    /// Sends an engine message to every object of the scene.
    /// </summary>
    public void Send(string message)
    {
        foreach (var go in mObjects.ToArray())
        {
            if (go != null)
                go.SendMessage(message);
        }
    }

    public void Dispose()
    {
        foreach (var go in mObjects)
            UnityEngine.Object.DestroyImmediate(go);
        GL.drawnVertices.Clear();
        Gizmos.drawnWireCubes.Clear();
    }
}
