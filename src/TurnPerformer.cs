/*
 * Plays the turn event. After a 0.4-second pause the arm rotates and grows to 1.3×, then snaps
 * back in 0.08 seconds. The effect image then scales to 5× while fading. nextStep fires, the arm
 * fades out after a 0.1-second delay, and onComplete runs at the end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TurnPerformer : SpecialEventPerformer
{
    [SerializeField]
    private RectTransform arm;
    [SerializeField]
    private Image effect;

    public void Play(System.Action nextStep, System.Action onComplete)
    {
        levelClown.SinisterSmile(this);

        var startDuration = 0.4f;
        var shakeDuration = 0.08f;
        var effectDuration = 0.8f;

        mainTween = DOTween.Sequence();
        mainTween.AppendInterval(startDuration);
        mainTween.Append(arm.DOLocalRotate(new Vector3(0, -30, -30), startDuration));
        mainTween.Join(arm.DOScale(Vector3.one * 1.3f, startDuration));
        mainTween.Append(arm.DOLocalRotate(Vector3.zero, shakeDuration));
        mainTween.Join(arm.DOScale(Vector3.one, shakeDuration));
        mainTween.Append(effect.transform.DOScale(Vector3.one * 5, effectDuration));
        // The fade starts 0.15 seconds later and is 0.15 seconds shorter, so it ends together with
        // the 0.8-second scale.
        mainTween.Join(effect.DOFade(0, effectDuration - 0.15f).SetDelay(0.15f));
        mainTween.AppendCallback(() =>
        {
            nextStep?.Invoke();
        });
        // nextStep runs before this fade, so the next step begins while the arm is still
        // disappearing.
        mainTween.Append(arm.GetComponent<Image>().DOFade(0, startDuration).SetDelay(0.1f));
        mainTween.OnComplete(() =>
        {
            onComplete?.Invoke();
        });
    }
}
