/*
 * Drives a Text label that shows the time until the next energy point in minutes and seconds. It
 * listens to energy changes and countdown ticks from GameEvents, blanks the label when hearts are
 * full, and removes both listeners on destroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class EnergyCountDown : MonoBehaviour
{
    private Text text;
    private void Start()
    {
        text = GetComponent<Text>();
        GameEvents.EnergyChangeEvent.AddListener(UpdateEnergyCount);
        GameEvents.EnergyCountDownChangeEvent.AddListener(UpdateEnergyCountDown);
        UpdateEnergyCount(WalletManager.Instance.Hearts);
    }

    private void OnDestroy()
    {
        GameEvents.EnergyChangeEvent.RemoveListener(UpdateEnergyCount);
        GameEvents.EnergyCountDownChangeEvent.RemoveListener(UpdateEnergyCountDown);
    }

    /// <summary>
    /// Only the full case writes here; otherwise the label keeps whatever the countdown last set.
    /// </summary>
    private void UpdateEnergyCount(int energy)
    {
        if (WalletManager.Instance.IsHeartsFull())
        {
            text.text = "";
        }
    }

    private void UpdateEnergyCountDown(int seconds)
    {
        if (seconds > 0)
        {
            // 125 seconds shows as NEXT IN 02:05.
            text.text = string.Format("NEXT IN {0:00}:{1:00}", seconds / 60, seconds % 60);
        }
        else
        {
            text.text = "";
        }
    }
}
