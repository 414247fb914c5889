/*
 * Makes a Transform blink endlessly: it is hidden after one interval and shown after another, so
 * one cycle takes 1.6 seconds at the default. Kill the returned sequence to stop it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class TweenUtil
{
    public static Sequence DoFlare(this Transform tran, float interval = 0.8f)
    {
        var seq = DOTween.Sequence();
        seq.AppendInterval(interval);
        seq.AppendCallback(() => { tran.gameObject.SetActive(false); });
        seq.AppendInterval(interval);
        seq.AppendCallback(() => { tran.gameObject.SetActive(true); });
        seq.SetLoops(-1);
        return seq;
    }
}
