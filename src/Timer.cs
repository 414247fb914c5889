using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action later as a coroutine on its owner, so the action is dropped when the owner is
/// destroyed or deactivated first.
/// </summary>
public static class Timer
{
    /// <summary>After delay seconds of game time (scaled by Time.timeScale).</summary>
    public static void Schedule(float delay, Action action, MonoBehaviour owner)
    {
        owner.StartCoroutine(RunAfter(new WaitForSeconds(delay), action));
    }

    /// <summary>After delay seconds of real time, so it also runs while the game is paused.</summary>
    public static void ScheduleRealtime(float delay, Action action, MonoBehaviour owner)
    {
        owner.StartCoroutine(RunAfter(new WaitForSecondsRealtime(delay), action));
    }

    /// <summary>At the end of the current frame.</summary>
    public static void ScheduleEndOfFrame(Action action, MonoBehaviour owner)
    {
        owner.StartCoroutine(RunAfter(new WaitForEndOfFrame(), action));
    }

    private static IEnumerator RunAfter(object wait, Action action)
    {
        yield return wait;
        action();
    }
}
