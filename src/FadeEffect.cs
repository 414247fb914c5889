/*
 * Sets the alpha of the Image on this object to startValue, then fades it to targetValue and back
 * over duration each way, forever.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FadeEffect : MonoBehaviour
{
    [SerializeField] private float startValue;
    [SerializeField] private float targetValue = 1;
    [SerializeField] private float duration = 2f;
    
    void Start()
    {
        Image image = GetComponent<Image>();
        UnityUtil.SetAlpha(image, startValue);
        image.DOFade(targetValue, duration).SetLoops(-1, LoopType.Yoyo);
    }
}
