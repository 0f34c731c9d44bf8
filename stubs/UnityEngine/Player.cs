// Stand-in for Unity's engine: the player, which holds the scene and runs its frames for the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Player
{
    /// <summary>
    /// Handed in by the host: builds the scene with the given build index.
    /// </summary>
    public static Action<int> builder;

    internal static List<GameObject> roots = new List<GameObject>();
    internal static List<Object> dying = new List<Object>();
    internal static int buildIndex, pendingLoad = -1;

    /// <summary>
    /// Destroys the scene's objects now, then builds the scene and calls Awake on it.
    /// </summary>
    public static void Load(int index)
    {
        foreach (GameObject root in roots.ToArray())
        {
            Object.Kill(root);
        }
        dying.Clear();
        pendingLoad = -1;
        buildIndex = index;
        builder(index);
        Array.ForEach(Object.FindObjectsOfType<MonoBehaviour>(), b => b.Send("Awake"));
    }

    /// <summary>
    /// Takes a new object out of the scene: a prefab.
    /// </summary>
    public static GameObject Asset(GameObject go)
    {
        roots.Remove(go);
        return go;
    }

    /// <summary>
    /// Start for the behaviours not started yet, Update for the enabled ones, then the destroys,
    /// then a pending load; the keys are cleared.
    /// </summary>
    public static void Frame()
    {
        MonoBehaviour[] scene = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (MonoBehaviour b in scene.Where(b => !b.started && !b.Waiting))
        {
            b.started = true;
            b.Send("Start");
        }
        foreach (MonoBehaviour b in scene.Where(b => b.enabled && !b.Waiting))
        {
            b.Send("Update");
        }
        dying.ForEach(Object.Kill);
        dying.Clear();
        Input.down.Clear();
        Input.held.Clear();
        if (pendingLoad >= 0)
        {
            Load(pendingLoad);
        }
    }
}
