/*
 * Plays a star celebration. PlayParticle fires the big particle burst with one expanding, fading
 * frame, waits a second and then hands over to PlayBreatheAnimation. That method loops a star
 * pulse, a small particle burst and a frame that grows, fades and turns. Both sequences are stored
 * so that Clear, which also runs on destroy, can stop the particles, kill the sequences and hide
 * the frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WinStarAnim : MonoBehaviour
{
    [SerializeField]private Image star;
    [SerializeField]private Image starFrame;
    [SerializeField]private ParticleSystem particle;
    [SerializeField]private ParticleSystem bigParticle;

    private Sequence mainSequence;
    private Sequence particleSequence;

    public void PlayBreatheAnimation()
    {
        // PlayParticle calls this from a sequence callback, so this check returns quietly if the
        // object has already been destroyed.
        if (!gameObject)
            return;
        
        Vector3 originalScale = star.transform.localScale;
        float time = 3f;
        // The star grows 10% and then settles back with OutBack at overshoot 10, which gives a
        // strong bounce past its original scale.
        mainSequence = DOTween.Sequence()
            .Append(star.transform.DOScale(originalScale * 1.1f, 0.5f).SetEase(Ease.OutCubic))
            .Append( star.transform.DOScale(originalScale, 0.2f).SetEase(Ease.OutBack, 10))
            .AppendCallback(() =>
            {
                particle.Play();
                // Each loop resets the frame to full alpha, to the star's rotation and to unit
                // scale. It then grows the frame to 1.5, fades it and turns it toward 10 degrees
                // on Z over 3 s, so one loop lasts 0.5 + 0.2 + 3 = 3.7 s.
                UnityUtil.SetAlpha(starFrame,1f);
                starFrame.transform.rotation = star.transform.rotation;
                starFrame.transform.localScale = Vector3.one;
            })
            .Append(
                starFrame.transform.DOScale(Vector3.one * 1.5f, time).SetEase(Ease.OutCubic)
            )
            .Join(
                starFrame.DOFade(0, time).SetEase(Ease.OutCubic)
            )
            .Join(
                starFrame.transform.DORotate(Vector3.forward * 10, time).SetEase(Ease.OutCubic)
            ).SetLoops(-1, LoopType.Restart);
    }

    private void OnDestroy()
    {
        Clear();
    }

    public void PlayParticle()
    {
        float time = 3f;
        particleSequence = DOTween.Sequence()
            .AppendCallback(() =>
            {
                bigParticle.Play();
                UnityUtil.SetAlpha(starFrame,1f);
                starFrame.transform.rotation = star.transform.rotation;
                starFrame.transform.localScale = Vector3.one;
            })
            .Append(
                starFrame.transform.DOScale(Vector3.one * 1.5f, time).SetEase(Ease.OutCubic)
            )
            .Join(
                starFrame.DOFade(0, time).SetEase(Ease.OutCubic)
            )
            .AppendInterval(1)
            .AppendCallback(PlayBreatheAnimation);
    }

    public void Clear()
    {
        particle.Stop();
        particle.Clear();
        bigParticle.Stop();
        bigParticle.Clear();
        // Kill(false) stops the sequences where they are, without jumping them to their end
        // values.
        mainSequence?.Kill(false);
        particleSequence?.Kill(false);
        transform.DOKill(false);
        starFrame.gameObject.SetActive(false);
    }
}
