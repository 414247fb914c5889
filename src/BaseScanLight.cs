/*
 * Sweeps a scan-light rect sideways across a mask rect on an endless DOTween loop, with a pause
 * either before or after each pass; ClueScanLight also pulses the mask twice after each pass.
 * OnEnable measures both rects, puts the light at its start point and builds a new sequence.
 * OnDisable kills that sequence, so the effect starts again from the left each time the object is
 * enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BaseScanLight : MonoBehaviour
{
    [SerializeField] private float time = 0.6f;
    [SerializeField] private float interval = 2;
    /// <summary>
    /// When true the pause comes before the sweep, otherwise after it; the pause length is the same
    /// either way.
    /// </summary>
    [SerializeField] private bool isFirstInterval;
    [SerializeField] private RectTransform maskRect;
    [SerializeField] private RectTransform scanRect;

    private float originY;
    
    private Sequence _sequence;
    
    void OnEnable()
    {
        // The sweep keeps the light's current Y and moves it only along X.
        originY = scanRect.anchoredPosition.y;
        float maskWidth = (maskRect.sizeDelta.x);
        float scanLightWidth = scanRect.sizeDelta.x;
        // Start and end lie half of (mask width + light width) from the centre. With a 300-wide
        // mask and a 100-wide light that is x = -200 and x = 200, which puts the light just past
        // the mask edges at both ends when both rects share a centre.
        var scanStartPos = new Vector2(-(maskWidth + scanLightWidth) / 2, originY);
        var scanEndPos = new Vector2((maskWidth + scanLightWidth) / 2, originY);
        scanRect.anchoredPosition = scanStartPos;
        
        // Killing any earlier sequence first means only one sequence drives the rect if OnEnable
        // runs again.
        _sequence?.Kill();
        _sequence = DOTween.Sequence();
        // Puts the light back at the start point at the top of every loop, so during a leading
        // pause it waits off to the side.
        _sequence.AppendCallback(() => { scanRect.anchoredPosition = scanStartPos; });
        if(isFirstInterval)
            _sequence.AppendInterval(interval);
        _sequence.Append(scanRect.DOAnchorPos(scanEndPos, time));
        if (!isFirstInterval)
            _sequence.AppendInterval(interval);
        _sequence.SetLoops(-1, LoopType.Restart);
    }

    void OnDisable()
    {
        _sequence?.Kill();
    }
}

public class ClueScanLight : MonoBehaviour
{
    [SerializeField] private float time = 0.6f;
    [SerializeField] private float interval = 2;
    [SerializeField] private bool isFirstInterval;
    [SerializeField] private RectTransform maskRect;
    [SerializeField] private RectTransform scanRect;

    private float originY;
    
    private Sequence _sequence;
    
    void OnEnable()
    {
        originY = scanRect.anchoredPosition.y;
        // Resets the mask scale because disabling mid-pulse kills the sequence and can leave the
        // mask enlarged.
        maskRect.localScale = Vector3.one;
        float maskWidth = (maskRect.sizeDelta.x);
        float scanLightWidth = scanRect.sizeDelta.x;
        var scanStartPos = new Vector2(-(maskWidth + scanLightWidth) / 2, originY);
        var scanEndPos = new Vector2((maskWidth + scanLightWidth) / 2, originY);
        scanRect.anchoredPosition = scanStartPos;
        
        _sequence?.Kill();
        _sequence = DOTween.Sequence();
        _sequence.AppendCallback(() => { scanRect.anchoredPosition = scanStartPos; });
        if(isFirstInterval)
            _sequence.AppendInterval(interval);
        _sequence.Append(scanRect.DOAnchorPos(scanEndPos, time));
        // Two pulses to 1.1 and back, 0.5 s each, follow the sweep; with default values one loop
        // lasts 0.6 + 1.0 + 2 = 3.6 s.
        _sequence.Append(maskRect.DOScale(1.1f, 0.2f));
        _sequence.Append(maskRect.DOScale(1f, 0.2f));
        _sequence.AppendInterval(0.1f);
        _sequence.Append(maskRect.DOScale(1.1f, 0.2f));
        _sequence.Append(maskRect.DOScale(1f, 0.2f));
        _sequence.AppendInterval(0.1f);
        if (!isFirstInterval)
            _sequence.AppendInterval(interval);
        _sequence.SetLoops(-1, LoopType.Restart);
    }

    void OnDisable()
    {
        _sequence?.Kill();
    }
}
