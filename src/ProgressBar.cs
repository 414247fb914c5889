/*
 * Resizes a progress image along one axis between a minimum and maximum size, optionally tweened,
 * and runs a callback when done.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ProgressPlusData
{
    public float value;
    public bool isWithAnimation;
    public float duration = 1f;
    public Action onComplete;
}

public class ProgressBar : MonoBehaviour
{
    [SerializeField] private RectTransform progressImg;
    public float progressMinSize;
    public float progressMaxSize;

    private Sequence progressTween;

    public void SetValue(ProgressPlusData data)
    {
        // The value is a fraction. For example, min 20, max 220 and value 0.5 give 120. Values
        // outside 0 to 1 are not clamped.
        var sizeDelta = (this.progressMaxSize - this.progressMinSize) * data.value;
        Vector2 size;
        // A pivot higher in y than in x, such as (0, 0.5), changes the width. Otherwise the height
        // changes.
        if (this.progressImg.pivot.y > this.progressImg.pivot.x)
        {
            size = new Vector2(sizeDelta + this.progressMinSize, progressImg.sizeDelta.y);
        }
        else
        {
            size = new Vector2(progressImg.sizeDelta.x, sizeDelta + this.progressMinSize);
        }
        // Finishing the previous tween with callbacks fires its onComplete before the new one
        // starts.
        this.progressTween?.Complete(true);
        this.progressTween = DOTween.Sequence();
        this.progressTween.Append(
            this.progressImg.DOSizeDelta(size, data.isWithAnimation ? data.duration : 0));

        this.progressTween.OnComplete(() =>
        {
            data.onComplete?.Invoke();
        });
    }
}
