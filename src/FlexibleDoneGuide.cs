/*
 * Adds to FlexibleGuide an arrow that bobs 30 units down and back forever, with the tween killed
 * when the object is destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class FlexibleDoneGuide : FlexibleGuide
{
    [SerializeField]
    private RectTransform arrow;

    private Tween tween;

    private void Start()
    {
        tween = arrow
            .DOAnchorPosY(arrow.anchoredPosition.y - 30, 1)
            .SetEase(Ease.OutSine)
            .SetLoops(-1, LoopType.Yoyo);
    }

    private void OnDestroy()
    {
        tween?.Kill();
    }
}
