/*
 * Endlessly grows the object to 1.2 scale over 1.5 s and shrinks it back over 1 s.
 */
using DG.Tweening;
using UnityEngine;

public class ShowAnswerAnim : MonoBehaviour
{

    void Start()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(this.transform.DOScale(1.2f, 1.5f));
        seq.Append(this.transform.DOScale(1f, 1f));
        seq.SetLoops(-1);
    }
}
