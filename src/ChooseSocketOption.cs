/*
 * Shows correctImg when the option is correct and plays a short shake when it is wrong.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChooseSocketOption : ChooseOptionSingle
{
    [SerializeField] 
    private Image correctImg;
    
    public override void Correct()
    {
        base.Correct();
        correctImg.gameObject.SetActive(true);
    }
    
    public override void Wrong()
    {
        base.Wrong();
        var time = 0.1f;
        var seq = DOTween.Sequence();
        // The shake goes to +10° in 0.05 s, swings to -10° and back to +10° in 0.1 s each, then
        // settles at 0 in 0.05 s, 0.3 s in all.
        seq.Append(transform.transform.DORotate(Vector3.forward * 10, time/2));
        seq.Append(transform.transform.DORotate(Vector3.forward * -10, time));
        seq.Append(transform.transform.DORotate(Vector3.forward * 10, time));
        seq.Append(transform.transform.DORotate(Vector3.zero, time/2));
    }

}
