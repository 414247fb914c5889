/*
 * Extends the base mini-game dialog so completion hides the regular content and shows the
 * completion view and OK button.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class CMiniGameDialog : MiniGameDialog
{
    [SerializeField] protected GameObject commonObj;
    [SerializeField] protected GameObject completeObj;

    protected override void Complete()
    {
        // Base completion runs first, then the views swap.
        base.Complete();
        commonObj.gameObject.SetActive(false);
        completeObj.gameObject.SetActive(true);
        okBtn.gameObject.SetActive(true);
    }
}
