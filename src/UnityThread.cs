using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions on the main thread: SDK callbacks that may come from another thread queue their
/// work with executeInUpdate, and Update runs it.
/// </summary>
public class UnityThread : MonoBehaviour
{
    private static UnityThread instance;

    private static readonly List<Action> actionQueue = new List<Action>();
    private readonly List<Action> actionCopy = new List<Action>();

    // Makes the holder object once; it survives scene loads.
    public static void initUnityThread(bool visible = false)
    {
        if (instance != null)
        {
            return;
        }
        // visible only matters in the editor's hierarchy
        GameObject obj = new GameObject("UnityThread");
        DontDestroyOnLoad(obj);
        instance = obj.AddComponent<UnityThread>();
    }

    // Safe from any thread.
    public static void executeInUpdate(Action action)
    {
        lock (actionQueue)
        {
            actionQueue.Add(action);
        }
    }

    private void Update()
    {
        // copy under the lock, run outside it, so an action may queue another
        lock (actionQueue)
        {
            if (actionQueue.Count == 0)
            {
                return;
            }
            actionCopy.Clear();
            actionCopy.AddRange(actionQueue);
            actionQueue.Clear();
        }

        for (int i = 0; i < actionCopy.Count; i++)
        {
            actionCopy[i]();
        }
        actionCopy.Clear();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
