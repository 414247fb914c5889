/*
 * Runs named countdowns every frame. StartCountDown stores a CountDownTimer under a key and
 * replaces any running one. Update polls every timer, and a timer that reaches zero is removed
 * from the table.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CountDownCenter : MonoBehaviour
{
    public static CountDownCenter DefaultCenter { get; private set; }

    private Dictionary<string, CountDownTimer> countdownDic;

    void Awake()
    {
        DefaultCenter = this;
        countdownDic = new Dictionary<string, CountDownTimer>();
    }

    void Update()
    {
        if (countdownDic == null || countdownDic.Count == 0) return;
        // Keys are copied first because the end callback removes entries from the dictionary while
        // it is being walked.
        foreach (var key in countdownDic.Keys.ToList())
        {
            countdownDic[key].NotifyObserver(() =>
            {
                countdownDic.Remove(key);
            });
        }
    }

    public void StartCountDown(int seconds, string key, System.Action<int> callback)
    {
        countdownDic[key] = new CountDownTimer(seconds, callback);
    }

    public void StopCountDown(string key)
    {
        if (countdownDic.ContainsKey(key))
        {
            countdownDic.Remove(key);
        }
    }
}
