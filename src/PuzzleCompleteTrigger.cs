/*
 * Keeps a multicast callback that any component can join or leave; NotifyComplete calls every
 * registered action and does nothing when none is registered.
 */
using System;
using UnityEngine;

public class PuzzleCompleteTrigger : MonoBehaviour
{
    private Action completeAction;

    public void RegisterCompleteCallback(Action action)
    {
        completeAction += action;
    }

    public void UnregisterCompleteCallback(Action action)
    {
        completeAction -= action;
    }

    public void NotifyComplete()
    {
        completeAction?.Invoke();
    }
}
