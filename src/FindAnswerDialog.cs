/*
 * Shows a chapter's question under "CHAPTER n". View opens the chapter's puzzle dialog, whose name
 * comes from chapterInfo.PuzzleDialog, and passes OnClose on to it. Closing runs OnClose after the
 * close.
 */
using UnityEngine;
using UnityEngine.UI;

public class FindAnswerDialogContext : DialogContext
{
    public int Chapter;
    public System.Action OnClose;
    public FindAnswerDialogContext() : base(null)
    {
    }
}
public class FindAnswerDialog : Dialog<FindAnswerDialogContext>
{
    public Text title;
    public Text question;
    private ChapterInfo chapterInfo;
    public static void ShowDialog(int chapter, System.Action onClose)
    {
        DialogUtil.ShowDialogWithContext("FindAnswerDialog",
            new FindAnswerDialogContext
            {
                Chapter = chapter,
                OnClose = onClose
            });
    }

    public override void Show()
    {
        base.Show();
        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);
        title.text = $"CHAPTER {dialogContext.Chapter}";
        question.text = chapterInfo.Question;

        FirebaseAnalyticsUtil.recordUserBehavior("find_truth_show");
    }

    public void OnViewClicked()
    {
        // OnClose is not run here; the puzzle dialog receives it instead.
        this.Close();
        DialogUtil.ShowDialogWithContext(chapterInfo.PuzzleDialog,
            new ChapterPuzzleDialogContext(dialogContext.Chapter, dialogContext.OnClose));
        FirebaseAnalyticsUtil.recordUserBehavior("find_truth_view");
    }

    public void OnCloseClicked()
    {
        Close(dialogContext.OnClose);

        FirebaseAnalyticsUtil.recordUserBehavior("find_truth_close");
    }

    protected override bool HandleBackEvent()
    {
        // Back behaves like the close button, including running OnClose.
        OnCloseClicked();
        return true;
    }
}
