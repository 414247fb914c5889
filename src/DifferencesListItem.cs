/*
 * Marks a list entry as found. After a delay it pops in an image over the entry, fades the entry's
 * background out and spawns a particle effect. Bingo is the entry point: it waits, then ShowImage
 * sets the sprite and PlayAnim runs the tweens and calls AddEffects.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DifferencesListItem : MonoBehaviour
{
    [SerializeField] private Image bgImg;
    [SerializeField] private Image starImg;
    [SerializeField] private Sprite starSprite;

    private float imgTargetScale = 1f;

    private void Start()
    {
        starImg.gameObject.SetActive(false);
    }

    public void Bingo(Sprite clueSprite, float? delay = null)
    {
        // With no delay given, the reveal waits 1.35s. A null clue sprite falls back to the
        // serialized star sprite.
        float time = delay ?? 1.35f;
        if (clueSprite == null)
            ShowImageDelay(starSprite, time);
        else
            ShowImageDelay(clueSprite, time);
    }

    private void ShowImageDelay(Sprite clueSprite, float delay)
    {
        Timer.Schedule(delay, () =>
        {
            starImg.gameObject.SetActive(true);
            ShowImage(clueSprite);
        }, this);
    }
    
    private void ShowImage(Sprite sprite)
    {
        starImg.sprite = sprite;
        PlayAnim();
    }

    private void PlayAnim()
    {
        // The image starts at zero scale and zero alpha, then grows to imgTargetScale (1) while
        // fading in over 0.5s with a bounce. The background fades out over the same 0.5s.
        starImg.transform.localScale = Vector2.zero;
        var color = starImg.color;
        color.a = 0;
        starImg.color = color;
        var seq = DOTween.Sequence();
        seq.Append(starImg.transform.DOScale(imgTargetScale, 0.5f)
            .SetEase(Ease.OutBounce));
        seq.Join(starImg.DOFade(1, 0.5f)
            .SetEase(Ease.OutBounce));
        seq.Join(bgImg.DOFade(0, 0.5f));
        AddEffects();
    }

    private void AddEffects()
    {
        GameObject particle = Resources.Load<GameObject>("Prefabs/CorrectParticle");
        particle = Instantiate(particle, transform);
        // The particle is parented to this item, and its scale is halved from the prefab's scale.
        particle.transform.localScale = particle.transform.localScale / 2;
    }
}
