/*
 * Holds one challenge step's scale, time and reward score; InvokeAction runs timerAction, then
 * nextAction, skipping null ones.
 */
using System;
using UnityEngine;

public class ChallengeConfig
{
    public float scale;
    public float time;
    public int rewardScore;
    public Action timerAction;
    public Action nextAction;

    public void InvokeAction()
    {
        if (timerAction != null) timerAction();
        if (nextAction != null) nextAction();
    }
}
