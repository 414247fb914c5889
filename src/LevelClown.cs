/*
 * Fades the clown in while its face squashes back and forth, then slides it sideways. At the end
 * it runs the callback and destroys the performer.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class LevelClown : MonoBehaviour
{
    [SerializeField]
    private RectTransform face;

    [SerializeField]
    private CanvasGroup clown;

    public Sequence SinisterSmile(SpecialEventPerformer performer, Action onComplete = null)
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(clown.DOFade(1, 0.5f))
             .Join(face.DOScale(new Vector2(1.15f, 0.8f), 0.15f).SetLoops(12, LoopType.Yoyo))
             .Append(clown.GetComponent<RectTransform>().DOAnchorPosX(50f, 0.35f))
             .OnComplete(() =>
             {
                 onComplete?.Invoke();
                 Destroy(performer.gameObject);
             });
        return sequence;
    }
}
