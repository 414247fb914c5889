/*
 * Plays the night event. The clouds slide apart by their own widths while the moon drops, then
 * everything holds for 0.8 seconds. All three then ease back to anchored position zero. nextStep
 * fires after the return, and onComplete fires when the sequence ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NightPerformer : SpecialEventPerformer
{
    [SerializeField] 
    private RectTransform moon;
    [SerializeField] 
    private RectTransform cloud_top;
    [SerializeField] 
    private RectTransform cloud_down;

    public void Play(System.Action nextStep, System.Action onComplete)
    {
        levelClown.SinisterSmile(this);

        var duration = 0.6f;
        var size = ScreenHeight();
        
        mainTween = DOTween.Sequence();
        mainTween.Append(cloud_top.DOAnchorPosX(cloud_top.sizeDelta.x, duration).SetEase(Ease.OutBack));
        mainTween.Join(cloud_down.DOAnchorPosX(-cloud_down.sizeDelta.x, duration).SetEase(Ease.OutBack));
        // The moon's target is half the computed screen height below its anchor, raised by 200.
        mainTween.Join(moon.DOAnchorPosY(-size/2 + 200, duration).SetEase(Ease.OutBack));
        mainTween.AppendInterval(0.8f);
        mainTween.Append(cloud_top.DOAnchorPosX(0, duration).SetEase(Ease.InBack));
        mainTween.Join(cloud_down.DOAnchorPosX(0, duration).SetEase(Ease.InBack));
        mainTween.Join(moon.DOAnchorPosY(0, duration).SetEase(Ease.InBack));
        mainTween.AppendCallback(nextStep.Invoke);
        mainTween.OnComplete(() =>
        {
            onComplete?.Invoke();
        });
    }

    private float ScreenHeight()
    {
        // Scales a 1080-unit reference width by the height/width ratio. For example, a 1920×1080
        // landscape screen gives 1080 × 0.5625 = 607.5.
        float aspectRatio = Screen.height * 1f / Screen.width;
        return 1080f * aspectRatio;
    }
}
