/*
 * Shows one loading dialog with a title and a progress strip that slides across a bar without end.
 * The instance is kept in a static field, so StartLoading and EndLoading always act on the same
 * dialog. StartLoading opens it through DialogUtil by name. Show measures the bar and strip and
 * sets the title, and Update then moves the strip a little each frame. EndLoading either destroys
 * the dialog at once or asks it to close, and in both cases it clears the static field so a later
 * StartLoading can open a new one.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class LevelTransitionContext : DialogContext
{
    public string Title { get; set; }

    public LevelTransitionContext() : base(null)
    {
    }
}

public class LevelTransitionDialog : Dialog<LevelTransitionContext>
{
    /// <summary>
    /// The dialog that is open now, or null when none is. StartLoading returns early while this is
    /// set, so repeated calls never open a second dialog.
    /// </summary>
    private static LevelTransitionDialog loadingPanel;

    /// <summary>
    /// How fast the strip moves, in UI units per second. At 500 units and 60 frames per second, the
    /// strip moves about 8.3 units each frame.
    /// </summary>
    public float speed = 500f;

    public GameObject progressBar;
    public GameObject progress;
    public Text title;
    private float progressBarWidth;
    private float progressWidth;
    private RectTransform progressTransform;
    private float progressPosX;
    private float progressAnimWidth;
    /// <summary>
    /// Real time at which Show ran. PlayGoneAnim uses the time passed since then as its delay.
    /// </summary>
    private float transitionStartTime;

    public static void StartLoading(string title)
    {
        if (loadingPanel != null)
        {
            return;
        }
        loadingPanel = (LevelTransitionDialog)DialogUtil.ShowDialogWithContext("LevelTransitionDialog",
            new LevelTransitionContext() { Title = title });
    }

    public static void EndLoading(bool atOnce = false)
    {
        if (loadingPanel != null)
        {
            if (atOnce)
            {
                Destroy(loadingPanel.gameObject);
                loadingPanel = null;
            }
            else
            {
                loadingPanel.Close(() =>
                {
                });
                // The field is cleared as soon as Close is requested, not when closing ends, so
                // StartLoading may open a new dialog while the old one is still closing.
                loadingPanel = null;
            }
        }
    }

    /// <summary>
    /// Always returns true and does nothing else with the back event.
    /// </summary>
    protected override bool HandleBackEvent()
    {
        return true;
    }

    public override void Show()
    {
        base.Show();
        transitionStartTime = Time.realtimeSinceStartup;
        progressBarWidth = progressBar.GetComponent<RectTransform>().sizeDelta.x;
        progressTransform = progress.GetComponent<RectTransform>();
        // The strip counts as three times its real width, which makes the path it travels longer.
        progressWidth = progressTransform.sizeDelta.x * 3;
        progressAnimWidth = GetProgressAnimWidth();
        // The strip starts at minus the travel half-width, so it begins past the bar's left side.
        progressPosX = -progressAnimWidth;
        title.text = dialogContext.Title;
    }

    private void Update()
    {
        progressPosX += speed * Time.deltaTime;
        // Example: a bar 600 wide and a strip 100 wide give a travel half-width of 300 + 150 =
        // 450. The strip runs from -450 to 450 and then jumps back to -450; at speed 500 one pass
        // takes 1.8 s.
        if (progressPosX > progressAnimWidth)
        {
            progressPosX = -progressAnimWidth;
        }
        // Only x changes; the strip keeps its anchored y.
        progressTransform.anchoredPosition = new Vector2(progressPosX, progressTransform.anchoredPosition.y);
    }

    private float GetProgressAnimWidth()
    {
        return progressBarWidth / 2 + progressWidth / 2;
    }

    public void PlayGoneAnim(Action onComplete)
    {
        // The fade waits as long again as the dialog has already been shown. A dialog shown for 2
        // seconds fades after 2 more seconds.
        float delayTime = Time.realtimeSinceStartup - transitionStartTime;
        float duration = 0.5f;
        if (delayTime > 0)
        {
            Timer.Schedule(delayTime, () =>
            {
                // Fades the title out and slides it to x 1100 in two thirds of the duration, about
                // 0.33 s, while the bar's group fades out over the full 0.5 s. onComplete runs
                // once the whole sequence ends.
                Sequence s = DOTween.Sequence().Append(title.DOFade(0, duration))
                    .Join(title.GetComponent<RectTransform>().DOAnchorPosX(1100, duration / 1.5f).SetEase(Ease.InOutFlash))
                    .Join(progressBar.DoGroupFade(0, duration))
                    .OnComplete(() =>
                    {
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    });
            }, this);
        }
        else
        {
            // The same sequence as the delayed branch, started right away.
            Sequence s = DOTween.Sequence().Append(title.DOFade(0, duration))
                .Join(title.GetComponent<RectTransform>().DOAnchorPosX(1100, duration / 1.5f).SetEase(Ease.InOutFlash))
                .Join(progressBar.DoGroupFade(0, duration))
                .OnComplete(() =>
                {
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
        }
    }
}
