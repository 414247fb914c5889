/*
 * Fills a hint circle over 1 s, fades it out over the next second, stops the particles 2 s later
 * and destroys the object after 2 more, 6 s in all.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AutoHintAnim : MonoBehaviour
{
    public Image circleImage;
    public ParticleSystem particleSystem;

    Sequence sequence;

    void Start()
    {
        circleImage.fillAmount = 0;
        ShortcutExtensions46.DOFillAmount(circleImage, 1, 1);

        sequence?.Kill();
        sequence = DOTween.Sequence();
        sequence.AppendInterval(1);
        sequence.Append(circleImage.DOFade(0, 1));
        sequence.AppendInterval(2);
        sequence.AppendCallback(() => { particleSystem.Stop(); });
        sequence.AppendInterval(2);
        sequence.OnComplete(() => { Destroy(gameObject); });
    }

    void OnDestroy()
    {
        sequence?.Kill();
    }
}
