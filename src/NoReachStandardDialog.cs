/*
 * Shows a dialog with the current chapter's progress bar when the chapter has not met its
 * standard. Closing it, by button or back key, plays a click and goes to the level list; returning
 * true marks the back event as handled.
 */
using UnityEngine;

public class NoReachStandardDialogContext : DialogContext
{
    public NoReachStandardDialogContext() : base(null)
    {
    }
}

public class NoReachStandardDialog : Dialog<NoReachStandardDialogContext>
{
    [SerializeField]
    private ChapterProgressBar chapterProgressBar;
    public static void ShowDialog()
    {
        DialogUtil.ShowDialogWithContext<NoReachStandardDialogContext>("NoReachStandardDialog", new NoReachStandardDialogContext(), null);
    }

    public override void Show()
    {
        base.Show();
        chapterProgressBar.Init(LevelManager.Instance.CurrentChapter);
    }

    public void OnCloseClick()
    {
        SoundManager.ClickSound();
        SceneNavigator.GotoLevelList();
    }

    protected override bool HandleBackEvent()
    {
        OnCloseClick();
        return true;
    }
}
