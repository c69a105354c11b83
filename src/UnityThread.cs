using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs work on the main thread: actions queued from any thread with executeInUpdate run in the
/// next Update of the one instance, which initUnityThread keeps alive across scenes.
/// </summary>
public class UnityThread : MonoBehaviour
{
    static UnityThread instance;

    static List<Action> actions = new List<Action>();

    /// <summary>
    /// Makes the instance once, on its own GameObject kept with DontDestroyOnLoad.
    /// </summary>
    public static void initUnityThread()
    {
        if (instance != null)
        {
            return;
        }
        GameObject go = new GameObject("UnityThread");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<UnityThread>();
    }

    public static void executeInUpdate(Action action)
    {
        lock (actions)
        {
            actions.Add(action);
        }
    }

    /// <summary>
    /// Takes the queued actions out under the lock and runs them outside it, so an action may
    /// queue another one (it runs on the next frame).
    /// </summary>
    void Update()
    {
        Action[] toRun;
        lock (actions)
        {
            toRun = actions.ToArray();
            actions.Clear();
        }
        foreach (Action action in toRun)
        {
            action();
        }
    }
}
