/*
 * Base for puzzle dialogs: subclasses call ShowComplete when solved, which animates the completion
 * image and then closes, and closing runs the context's onClose callback before the base close.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleDialogContext : DialogContext
{
    public Action onClose;

    public PuzzleDialogContext() : base(null)
    {
    }
}

public class PuzzleDialog : Dialog<PuzzleDialogContext>
{
    [SerializeField]
    protected Image completeImage;

    protected override bool HandleBackEvent()
    {
        return true;
    }

    protected void ShowComplete()
    {
        completeImage.gameObject.SetActive(true);
        completeImage.SetAlpha(0);
        completeImage.transform.localScale = new Vector3(1.5f, 1.5f);
        // After a 0.5 s delay the image fades in while shrinking from 1.5 to 1 scale over 0.35 s,
        // holds for 1.2 s, and closes about 2.05 s after the call.
        var seq = DOTween.Sequence();
        seq.SetDelay(0.5f);
        seq.Append(completeImage.DOFade(1, 0.35f));
        seq.Join(completeImage.transform.DOScale(Vector3.one, 0.35f));
        seq.AppendInterval(1.2f);
        seq.AppendCallback(Close);
    }

    public override void Close()
    {
        dialogContext.onClose?.Invoke();
        base.Close();
    }
}
