/*
 * Pulses a hint circle and then removes the hint. After a 1 s delay the circle fades in and out
 * for five 0.8 s legs. The particles stop at 3 s, and the object destroys itself at 6 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AreaHintAnim : MonoBehaviour
{
    public Image circleImage;
    public ParticleSystem particleSystem;

    Sequence sequence;

    void Start()
    {
        sequence?.Kill();

        var fadeTween = circleImage.DOFade(0, 0.8f);
        fadeTween.SetLoops(5, LoopType.Yoyo);
        fadeTween.SetDelay(1);


        sequence = DOTween.Sequence();
        sequence.AppendInterval(3);
        sequence.AppendCallback(() => { particleSystem.Stop(); });
        sequence.AppendInterval(3);
        sequence.OnComplete(() => { Destroy(gameObject); });
    }

    void OnDestroy()
    {
        sequence?.Kill();
    }
}
