/*
 * Runs the same sweep-and-pulse loop as ClueScanLight. On enable the light is placed at the left
 * start point. A sequence then sweeps it across the mask, pulses the mask twice and pauses,
 * repeating until the object is disabled.
 */
using UnityEngine;
using DG.Tweening;

public class ScanLight : MonoBehaviour
{
    [SerializeField] private bool isFirstInterval;
    [SerializeField] private RectTransform maskRect;
    [SerializeField] private RectTransform scanRect;
    [SerializeField] private float time=0.6f;
    [SerializeField] private float interval=2f;
    Sequence _sequence;
    void OnEnable()
    {
        maskRect.localScale = Vector3.one;
        var maskWidth = maskRect.sizeDelta.x;
        var scanWidth = scanRect.sizeDelta.x;
        // Unlike the other scan lights, Y is forced to 0 here instead of keeping the light's
        // current height.
        var scanStartPos = new Vector2(-(maskWidth + scanWidth) / 2f, 0f);
        var scanDstPos = new Vector2((maskWidth + scanWidth) / 2f, 0f);
        scanRect.anchoredPosition = scanStartPos;
        _sequence?.Kill();
        _sequence = DOTween.Sequence();
        _sequence.AppendCallback(() =>
        {
            scanRect.anchoredPosition = scanStartPos;
        });
        if(isFirstInterval)_sequence.AppendInterval(interval);
        _sequence.Append(scanRect.DOAnchorPos(scanDstPos, time));
        _sequence.Append(maskRect.DOScale(1.1f, 0.2f));
        _sequence.Append(maskRect.DOScale(1f, 0.2f));
        _sequence.AppendInterval(0.1f);
        _sequence.Append(maskRect.DOScale(1.1f, 0.2f));
        _sequence.Append(maskRect.DOScale(1f, 0.2f));
        _sequence.AppendInterval(0.1f);
        if (!isFirstInterval) _sequence.AppendInterval(interval);
        // Only a loop count is given, so the loop type is DOTween's default.
        _sequence.SetLoops(-1);
    }
    private void OnDisable()
    {
        _sequence?.Kill();
    }
}
