/*
 * Draws a cross by filling the right stroke and then the left, 0.1 s each, holds it for 0.2 s and
 * then destroys the GameObject.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MarkWrong : MonoBehaviour
{
    [SerializeField] private Image left;
    [SerializeField] private Image right;
    
    private Sequence mainTween;

    void Start()
    {
        float time = 0.1f;
        
        mainTween = DOTween.Sequence();
        mainTween.Append(right.DOFillAmount(1, time));
        mainTween.Append(left.DOFillAmount(1, time));
        mainTween.AppendInterval(0.2f);
        mainTween.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
