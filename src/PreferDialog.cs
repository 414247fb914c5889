/*
 * Asks for a like or dislike on the context's level id and reports it through FeedbackUtils. A
 * like closes the dialog and shows a thank-you tip; a dislike closes it and then opens
 * FeedbackDialog for the same level. Like and the close button go through the Close override,
 * which resumes the game, while dislike uses the callback overload, so no resume event fires here.
 */
using UnityEngine;
using UnityEngine.Events;

public class PreferDialogContext : DialogContext {
    public PreferDialogContext(string levelId) {
        this.LevelId = levelId;
    }

    public string LevelId { get; set; }
}

public class PreferDialog : Dialog<PreferDialogContext> {


    public void OnLikeClick() {
        FeedbackUtils.Like(dialogContext.LevelId);
        Close();
        TipController.instance.ShowTip("Thank you for your feedback!");
    }

    public void OnDislikeClick() {
        FeedbackUtils.Dislike(dialogContext.LevelId);
        Close(() => {
            DialogUtil.ShowDialogWithContext<FeedbackDialogContext>("FeedbackDialog", new FeedbackDialogContext(dialogContext.LevelId));
        });
    }

    public void OnCloseClick() {
        Close();
    }

    public override void Close() {
        base.Close(() => {
            GameEvents.GameResumeEvent.Invoke();
        });
    }
}
