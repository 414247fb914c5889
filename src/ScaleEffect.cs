/*
 * On Start, sets the object to startValue scale and tweens it once to targetValue over duration
 * with easeType; the defaults pop it from nothing to full size.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleEffect : MonoBehaviour
{
    [SerializeField] private Vector3 startValue = Vector3.zero;
    [SerializeField] private Vector3 targetValue = Vector3.one;
    [SerializeField] private float duration = 1f;
    [SerializeField] private Ease easeType = Ease.OutBack;
    void Start()
    {
        transform.localScale = startValue;
        transform.DOScale(targetValue, duration).SetEase(easeType);
    }
}
