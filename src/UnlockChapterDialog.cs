/*
 * Offers the next chapter to the player. ShowDialog packs the caller's two callbacks into a
 * context and opens the dialog, and Show fills the chapter cell for the chapter after
 * PassedChapter. The play button and Close then hand control back through those callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UnlockChapterDialogContext : DialogContext
{
    public Action gotoLevelListEvent;
    public Action onCloseEvent;

    public UnlockChapterDialogContext() : base(null)
    {
    }
}

public class UnlockChapterDialog : Dialog<UnlockChapterDialogContext>
{
    [SerializeField] private ChapterCell chapterCell;

    public static void ShowDialog(Action gotoLevelListEvent, Action onCloseEvent)
    {
        var context = new UnlockChapterDialogContext();
        context.gotoLevelListEvent = gotoLevelListEvent;
        context.onCloseEvent = onCloseEvent;
        DialogUtil.ShowDialogWithContext<UnlockChapterDialogContext>("UnlockChapterDialog", context, null);
    }

    public override void Show()
    {
        base.Show();
        int nextChapterId = LevelManager.Instance.PassedChapter + 1;
        var info = LevelManager.Instance.GetChapter(nextChapterId);
        // If there is no such chapter, the cell keeps whatever it showed before.
        if (info != null)
        {
            Texture2D storyCover =
                MonoSingleton<StoryAssetsManager>.Instance.GetStoryCover(info.StoryId);
            chapterCell.SetChapterInfo(info, storyCover);
        }
    }

    public void GoPlayClickEvent()
    {
        // The play button only fires the callback; closing is left to the caller.
        if (dialogContext.gotoLevelListEvent != null)
        {
            dialogContext.gotoLevelListEvent();
        }
    }

    public override void Close()
    {
        // Runs whenever this dialog closes through Close, before the base class closes it.
        if (dialogContext.onCloseEvent != null)
        {
            dialogContext.onCloseEvent();
        }

        base.Close();
    }
}
