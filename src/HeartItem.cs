/*
 * Shows losing a heart: Wrong shakes the heart image side to side with growing amplitude, then
 * hides it and shows the two broken halves. BrokenAnim calls itself from each sequence's
 * OnComplete until shakeCount reaches SHAKE_COUNT_MAX.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeartItem : MonoBehaviour
{
    private const int SHAKE_COUNT_MAX = 5;
    private const float SHAKE_DURATION = 0.03f;
    
    [SerializeField] public Image defaultImg;
    [SerializeField] public Image heartImg;
    [SerializeField] public Image heartBrokenImgLeft;
    [SerializeField] public Image heartBrokenImgRight;
    
    private Vector2 originPosition;
    
    private int shakeCount;

    private void Start()
    {
        originPosition = heartImg.rectTransform.localPosition;
    }

    public void Wrong()
    {
        BrokenAnim(() =>
        {
            HeartBrokenAnim();
        }, 0);
    }
    
    /// <summary>
    /// Each pass adds 2 to the amplitude and moves to +x, 0, -x, 0 at 0.03s per move. Five passes
    /// use amplitudes of 2, 4, 6, 8 and 10 over 0.6s in total, and the sixth call runs onComplete.
    /// </summary>
    private void BrokenAnim(Action onComplete, float shakeX)
    {
        // shakeCount is only ever incremented, so once five shakes have run on this instance, any
        // later Wrong goes straight to the broken halves.
        if (shakeCount >= SHAKE_COUNT_MAX)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }

        shakeCount++;
        shakeX = shakeX + 2;
        var seq = DOTween.Sequence();
        // Moves target absolute local positions, so y is set to 0 and the shake is centred on the
        // origin rather than on the image's starting position.
        seq.Append(heartImg.rectTransform.DOLocalMove(new Vector2(shakeX, 0), SHAKE_DURATION)
            .SetEase(Ease.Flash));
        seq.Append(heartImg.rectTransform.DOLocalMove(new Vector2(0, 0), SHAKE_DURATION)
            .SetEase(Ease.Linear));
        seq.Append(heartImg.rectTransform.DOLocalMove(new Vector2(-shakeX, 0), SHAKE_DURATION)
            .SetEase(Ease.Flash));
        seq.Append(heartImg.rectTransform.DOLocalMove(new Vector2(0, 0), SHAKE_DURATION)
            .SetEase(Ease.Linear));
        seq.OnComplete(() =>
        {     
            BrokenAnim(onComplete, shakeX);
        });
    }

    private void HeartBrokenAnim()
    {
        heartImg.gameObject.SetActive(false);
        heartBrokenImgLeft.gameObject.SetActive(true);
        heartBrokenImgRight.gameObject.SetActive(true);
    }
}
