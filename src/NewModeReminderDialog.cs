/*
 * Reminds the player of a new-mode level. It fills the title and picture from the level info in
 * the context, plays a fade-and-shrink animation on a mask image, and logs analytics events on
 * show, play and cancel. Cancel records the level through LevelManager and goes to the chapter
 * list. Play goes to the hidden level. Both then close the dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewModeReminderDialogContext : DialogContext
{
    public NewModeLevelInfo LevelInfo { get; private set; }

    public NewModeReminderDialogContext(NewModeLevelInfo levelInfo) : base(null)
    {
        LevelInfo = levelInfo;
    }
}

public class NewModeReminderDialog : Dialog<NewModeReminderDialogContext>
{
    public Text titleText;
    public RawImage rawImage;
    public Image hiddenLevelMask;

    Sequence tweener;

    public override void Show()
    {
        base.Show();
        titleText.text = dialogContext.LevelInfo.Question;
        rawImage.texture = StoryAssetsManager.Instance.GetQuestionPicture(dialogContext.LevelInfo.Id);
        ShowMaskAnim();

        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_reminder_show");
    }

    private void ShowMaskAnim()
    {
        // Before the mask is switched on, it is made invisible and set to three times its size; a
        // tween of zero length applies the size at once.
        UnityUtil.SetAlpha(hiddenLevelMask, 0);
        hiddenLevelMask.rectTransform.DOScale(3f, 0f);
        hiddenLevelMask.gameObject.SetActive(true);

        tweener = DOTween.Sequence();
        tweener.AppendInterval(1f);
        // From 0.3 s the mask fades in and shrinks to normal size over 1 s, so it ends at 1.3 s.
        tweener.Insert(0.3f, hiddenLevelMask.DOFade(1f, 1f));
        // Insert returns the Sequence, so this SetEase applies to the whole sequence, not just the
        // scale tween.
        tweener.Insert(0.3f, hiddenLevelMask.rectTransform.DOScale(1, 1f)).SetEase(Ease.InCirc);
        // Runs on unscaled time, so it still plays when timeScale is 0.
        tweener.SetUpdate(true);
    }

    protected override float GetBackgroundAlpha()
    {
        return 0.6f;
    }

    public void OnCancleClicked()
    {
        LevelManager.Instance.RecordNewModeLevel();
        SceneNavigator.GotoChapterList(true);
        Close();

        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_reminder_close");
    }

    public void OnPlayClicked()
    {
        SceneNavigator.GotoHiddenLevel();
        Close();

        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_reminder_play");
    }
}
