/*
 * Slides a guide panel up from below its parent on show and back down on dismissal. isClick starts
 * true and becomes false only when the show animation completes, so clicks during the slide-in are
 * ignored. The first click after that plays the exit slide and destroys the object.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class FlexibleGuide : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private RectTransform rectTransform;

    private float duration = 0.5f;

    private bool isClick = true;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isClick)
        {
            isClick = true;
            PlayGoneAnim(() => Destroy(gameObject));
        }
    }

    public void PlayComeOverAnimation()
    {
        var position = rectTransform.anchoredPosition;
        // The panel starts half its height below the anchor line and eases back to where it was
        // placed.
        rectTransform.anchoredPosition = new Vector2(position.x, -rectTransform.rect.height / 2f);
        rectTransform
            .DOAnchorPosY(position.y, duration)
            .SetEase(Ease.OutBack)
            .OnComplete(() => { isClick = false; });
    }

    /// <summary>
    /// Only slides the panel out; the caller's callback decides whether it is destroyed.
    /// </summary>
    public virtual void PlayGoneAnim(Action onComplete)
    {
        var currentPosition = rectTransform.anchoredPosition;
        currentPosition = new Vector2(currentPosition.x, -rectTransform.rect.height / 2f);
        rectTransform
            .DOAnchorPosY(currentPosition.y, duration)
            .SetEase(Ease.InBack)
            .OnComplete(() => { onComplete?.Invoke(); });
    }
}
