/*
 * Wobbles the object to +12 and then -12 degrees about Z, 0.1 s each, does this twice, and then
 * destroys the GameObject.
 */
using DG.Tweening;
using UnityEngine;

public class ShakeDisappear : MonoBehaviour
{
    void Start()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOLocalRotate(new Vector3(0, 0, 12), 0.1f));
        seq.Append(transform.DOLocalRotate(new Vector3(0, 0, -12), 0.1f));
        seq.SetLoops(2);
        seq.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
