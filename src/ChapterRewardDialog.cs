/*
 * Shows a chapter reward with heart and hint items chosen by the context. Claiming grants what is
 * shown, closes the dialog and then runs the optional OnCloseAction.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChapterRewardDialogContext : DialogContext
{
    public bool IsShowHeart { get; set; }
    public bool IsShowHint { get; set; }

    public System.Action OnCloseAction { get; set; }

    public ChapterRewardDialogContext() : base(null)
    {
    }
}
public class ChapterRewardDialog : Dialog<ChapterRewardDialogContext>
{
    public GameObject hearts;
    public GameObject hints;

    public override void Show()
    {
        base.Show();
        hearts.SetActive(dialogContext.IsShowHeart);
        hints.SetActive(dialogContext.IsShowHint);
    }

    public void OnRewardBtnClick()
    {
        if (dialogContext.IsShowHeart)
        {
            // Adds the full MaxHeartCount whatever the current count is.
            WalletManager.Instance.AddHearts(WalletManager.Instance.MaxHeartCount);
        }
        if (dialogContext.IsShowHint)
        {
            UserStrategy.AddFreeHint(2);
        }
        Close();

        // Runs right after Close is called, not as a close-completion callback.
        if (dialogContext.OnCloseAction != null)
        {
            dialogContext.OnCloseAction();
        }
    }
}
