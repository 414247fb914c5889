/*
 * On Start, pops the object in from zero scale with a settling wobble.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleEffectUp : MonoBehaviour
{
    void Start()
    {
        transform.localScale = Vector3.zero;
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.OutBack));
        // Each step overshoots less, alternating around 1 (0.97, 1.02, 0.987, ...), and each lasts
        // about two thirds as long as the one before; the whole sequence takes 0.882 s.
        seq.Append(transform.DOScale(Vector3.one * 0.97f, 0.2f));
        seq.Append(transform.DOScale(Vector3.one * 1.02f, 0.135f));
        seq.Append(transform.DOScale(Vector3.one * 0.987f, 0.09f));
        seq.Append(transform.DOScale(Vector3.one * 1.009f, 0.06f));
        seq.Append(transform.DOScale(Vector3.one * 0.994f, 0.04f));
        seq.Append(transform.DOScale(Vector3.one * 1.004f, 0.027f));
        seq.Append(transform.DOScale(Vector3.one * 0.998f, 0.018f));
        seq.Append(transform.DOScale(Vector3.one * 1, 0.012f));
    }
}
