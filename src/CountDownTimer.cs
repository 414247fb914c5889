/*
 * Counts down to a server timestamp and calls its callback each time the whole number of remaining
 * seconds drops, ending with 0.
 */
using System;
using Utils;

public class CountDownTimer
{
    public int TargetTimestamp { get; private set; }
    public System.Action<int> Callback { get; private set; }

    private int calledSeconds;

    public CountDownTimer(int seconds, Action<int> callback)
    {
        TargetTimestamp = TimeUtil.GetCurrentServerUnixTimeStamp() + seconds;
        Callback = callback;
        // Set one above seconds so the first poll fires: for 3 seconds this is 4, and polls report
        // 3, 2, 1, 0.
        calledSeconds = seconds + 1;
    }

    public void NotifyObserver(Action endCallback)
    {
        int currentSeconds = TargetTimestamp - TimeUtil.GetCurrentServerUnixTimeStamp();
        if (currentSeconds < calledSeconds)
        {
            calledSeconds = currentSeconds;
            if (calledSeconds < 0) calledSeconds = 0;
            // The end callback runs before the final Callback(0).
            if (calledSeconds == 0 && endCallback != null) endCallback();
            if (Callback != null)
                Callback?.Invoke(calledSeconds);
        }
    }
}
