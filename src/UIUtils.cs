using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions later on the frame loop; a timeout set again under the same name replaces the one
/// still waiting.
/// </summary>
public class UIUtils : MonoBehaviour
{
    private static UIUtils runner;
    private readonly Dictionary<string, Coroutine> timeouts = new Dictionary<string, Coroutine>();

    public static void SetTimeout(Action action, int milliseconds, string name)
    {
        if (runner == null)
        {
            runner = new GameObject("UIUtils").AddComponent<UIUtils>();
        }
        if (runner.timeouts.TryGetValue(name, out Coroutine waiting) && waiting != null)
        {
            runner.StopCoroutine(waiting);
        }
        runner.timeouts[name] = runner.StartCoroutine(Timeout(action, milliseconds / 1000f));
    }

    private static IEnumerator Timeout(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
