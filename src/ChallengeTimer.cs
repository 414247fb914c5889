/*
 * Elapsed seconds pile up in timeCount on each unpaused frame, and UpdateTimer turns them into the
 * rounded seconds text, ChallengeTimeLeftEvent and two clock pointer angles. The limit comes from
 * ChallengeTimeLimitEvent, and the timer pauses itself on ChallengeFailEvent, including the one it
 * raises itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts a challenge round down from timeLimit and raises ChallengeFailEvent when it
/// runs out.
/// </summary>
public class ChallengeTimer : MonoBehaviour
{
    [SerializeField] private Text title;
    [SerializeField] private Image clock;
    [SerializeField] private Image clockPointer;
    [SerializeField] private RotationPivot clockPointerPivot;
    [SerializeField] private RotationPivot clockPointerPivotMin;
    public Text digitTime;

    private float timeLimit = 20f;

    private int timeState;

    private bool isPaused;
    private float timeCount;
    private float timeCountingInterval;

    void Awake()
    {
		GameEvents.ChallengeFailEvent.AddListener(Pause);
		GameEvents.ChallengeTimeLimitEvent.AddListener(SetTimeLimit);
    }

    private void OnDestroy()
    {
        GameEvents.ChallengeFailEvent.RemoveListener(Pause);
        GameEvents.ChallengeTimeLimitEvent.RemoveListener(SetTimeLimit);
    }

    private void SetTimeLimit (float value)
    {
        timeLimit = value;
    }

    void Update()
    {
        // Paused time is not counted, so Resume continues from the same elapsed value.
        if (isPaused)
        {
            return;
        }
        timeCount += Time.deltaTime;
        if (timeCount < timeCountingInterval)
        {
            return;
        }
        UpdateTimer();
    }

    public void OnTimeOut()
    {
        // This object's own Pause listener catches the event, so counting stops after the timeout.
        GameEvents.ChallengeFailEvent.Invoke();
    }

    public void TimeLeft()
    {
        // The text rounds (5.4 left shows 5) while the event clamps negative values to 0.
        float timeLeft = timeLimit - timeCount;
        digitTime.text = Mathf.RoundToInt(timeLeft).ToString();
        GameEvents.ChallengeTimeLeftEvent.Invoke(timeLeft > 0 ? timeLeft : 0);
    }

    public void Reset()
    {
        timeCount = 0;
    }

    public void Pause()
    {
        isPaused = true;
    }

    public void Resume()
    {
        isPaused = false;
    }


    public void AddTime(float time, Action onComplete)
    {
        // The extra seconds are given back by lowering timeCount, and only when the animation
        // completes.
        AddTimeAnim.Show (
            transform, 2, 
            () =>
            {
                timeCount -= time;
                TimeLeft();
                
                if (onComplete != null)
                    onComplete();
            }
        ).ShowInit (
            clock.transform.position + Vector3.up * 3, 1);
    }

    public void UpdateTimer()
    {
        if (isPaused)
        {
            return;
        }
        // timeLeftRatio is the fraction of time left, e.g. 5 s elapsed of 20 s gives 0.75.
        float timeLeftRatio = 1f - timeCount / timeLimit;
        if (timeLeftRatio <= 0f)
        {
            digitTime.text = 0.ToString();
            OnTimeOut();
        }
        else
        {
            TimeLeft();

            // timeLeftRatio * timeLimit is the seconds left, so under a minute the angle is 360
            // per second left, otherwise 360 per minute left: 90 s left gives 540 degrees.
            if (timeLimit - timeCount < 60)
            {
                clockPointerPivot.SetRotation(Quaternion.Euler(0, 0, 360 * timeLeftRatio * timeLimit));
            }
            else
            {
                clockPointerPivot.SetRotation(Quaternion.Euler(0, 0, 360 * timeLeftRatio * timeLimit / 60f));
            }
            // The minute pointer sweeps from 360 degrees at the start to 0 at timeout.
            clockPointerPivotMin.SetRotation(Quaternion.Euler(0, 0, 360 * timeLeftRatio));
        }
    }

    public void SetTitle(string value)
    {
        title.text = value;
    }

}
