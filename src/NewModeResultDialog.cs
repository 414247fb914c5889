/*
 * Shows the end-of-level result for the new mode, configured from a context that carries the level
 * info, the win flag and whether this is the first failure. Show zeroes the alpha of five buttons,
 * adjusts the panel on a 3:4 screen, and picks the win or fail layout. Buttons fade and scale in,
 * either after a typed message or, on a first failure, straight away after btnDelay. The handlers
 * return to the chapter list, restart the hidden level or open the answer dialog, and each logs a
 * Firebase event. Reg.isNewModePlayFirstFail is set on leaving and cleared on retrying after a
 * loss.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewModeResultDialogContext : DialogContext
{
    public NewModeLevelInfo LevelInfo { get; private set; }
    public bool IsWin { get; private set; }
    /// <summary>
    /// True selects the reduced fail layout: large retry and cancel only, with no message or answer
    /// button.
    /// </summary>
    public bool IsFirstFailure { get; private set; }

    public NewModeResultDialogContext(NewModeLevelInfo levelInfo, bool isWin, bool isFirstFailure)
    : base(null)
    {
        this.LevelInfo = levelInfo;
        IsWin = isWin;
        IsFirstFailure = isFirstFailure;
    }
}

public class NewModeResultDialog : Dialog<NewModeResultDialogContext>
{
    /// <summary>
    /// Seconds before the buttons fade in on a first failure; the other paths animate with no delay
    /// once the message has finished.
    /// </summary>
    private float btnDelay = 0.6f;

    public Button topRetryBtn;
    public Button retryBtn;
    public Button largeRetryBtn;
    public Button continueBtn;
    public Button answerBtn;
    public Button cancleBtn;

    private NewModeLevelInfo levelInfo;
    private GameObject answerPrefab;

    public Text titleText;
    public Text messageText;
    public Image messageContainer;
    public Image panelImage;
    public Sprite correctPanelSprite;
    public Sprite wrongPanelSprite;

    public override void Show()
    {
        base.Show();
        CustomUtil.SetGroupAlpha(retryBtn.gameObject, 0);
        CustomUtil.SetGroupAlpha(continueBtn.gameObject, 0);
        CustomUtil.SetGroupAlpha(answerBtn.gameObject, 0);
        CustomUtil.SetGroupAlpha(cancleBtn.gameObject, 0);
        CustomUtil.SetGroupAlpha(largeRetryBtn.gameObject, 0);

        float ratio = (float)Screen.width / Screen.height;
        // This is an exact float comparison, so only screens whose width divided by height is
        // exactly 0.75 get the raised panel at 90% scale. For example, 768×1024 gives 0.75.
        if (ratio == 0.75f)
        {
            panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(panel.GetComponent<RectTransform>().anchoredPosition.x, 180f);
            panel.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }


        // With no context, levelInfo keeps whatever it held from an earlier Show.
        if (dialogContext != null)
        {
            levelInfo = dialogContext.LevelInfo;
        }
        // The answer prefab is fetched now, so OnAnswerClick can pass it to the answer dialog.
        answerPrefab = StoryAssetsManager.Instance.GetAnswerPrefab(levelInfo.Id);

        if (dialogContext.IsWin)
        {
            ShowWinUI();
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_win_show");

        }
        else
        {
            ShowFailUI();
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_fail_show");
        }
    }

    //显示胜利界面动画
    private void ShowWinUI()
    {
        //按钮启用
        answerBtn.gameObject.SetActive(true);
        continueBtn.gameObject.SetActive(true);
        topRetryBtn.gameObject.SetActive(true);

        retryBtn.gameObject.SetActive(false);
        largeRetryBtn.gameObject.SetActive(false);
        cancleBtn.gameObject.SetActive(false);

        titleText.text = "CORRECT ANSWER";
        panelImage.sprite = correctPanelSprite;

        ShowMessageAnim();
    }

    //显示失败界面动画
    private void ShowFailUI()
    {
        Debug.LogError("ShowFailUI IsFirstFailure:" + dialogContext.IsFirstFailure);
        titleText.text = "WRONG ANSWER";
        continueBtn.gameObject.SetActive(false);
        topRetryBtn.gameObject.SetActive(false);
        cancleBtn.gameObject.SetActive(true);
        panelImage.sprite = wrongPanelSprite;
        // On a first failure only large retry and cancel appear; on a later failure, answer, small
        // retry, cancel and the message appear. Example: IsFirstFailure true gives answerBtn off,
        // largeRetryBtn on, retryBtn off and the message hidden.
        answerBtn.gameObject.SetActive(dialogContext.IsFirstFailure != true);
        largeRetryBtn.gameObject.SetActive(dialogContext.IsFirstFailure);
        retryBtn.gameObject.SetActive(!dialogContext.IsFirstFailure);
        messageContainer.gameObject.SetActive(!dialogContext.IsFirstFailure);

        if (dialogContext.IsFirstFailure)
        {
            // Cancel was made active above, but Show set its alpha to zero, so it only becomes
            // visible through this fade.
            PlayFadeAndScaleAnim(largeRetryBtn.gameObject, btnDelay);
            PlayFadeAndScaleAnim(cancleBtn.gameObject, btnDelay);
        }
        else
        {
            ShowMessageAnim();
        }
    }

    //文字打印动画
    private void ShowMessageAnim()
    {
        Sequence seq = DOTween.Sequence();
        // DOText types this fixed message over 2.5 seconds with rich text enabled, and the buttons
        // animate only after it completes.
        seq.Append(messageText.DOText("Next Hiddent Level in next chapter", 2.5f, true));
        seq.OnComplete(() =>
        {
            ShowButtomAnim();
        });

    }

    //按钮动画
    private void ShowButtomAnim()
    {
        if (dialogContext.IsWin)
        {
            PlayFadeAndScaleAnim(answerBtn.gameObject, 0);
            PlayFadeAndScaleAnim(continueBtn.gameObject, 0);
        }
        else
        {
            // A first failure needs nothing here, because ShowFailUI already animated its buttons
            // directly.
            if (!dialogContext.IsFirstFailure)
            {
                PlayFadeAndScaleAnim(retryBtn.gameObject, 0);
                PlayFadeAndScaleAnim(answerBtn.gameObject, 0);
                PlayFadeAndScaleAnim(cancleBtn.gameObject, 0);
            }
        }

    }

    //按钮淡入动画
    private void PlayFadeAndScaleAnim(GameObject button, float delay)
    {
        //UI初始化
        button.transform.localScale = Vector3.zero;
        // Fade and scale run together in one sequence, and SetUpdate(true) runs it on unscaled
        // time, so it still plays while Time.timeScale is 0.
        Sequence alphaSeq = DOTween.Sequence();
        Tweener fadeTween = CustomUtil.DoGroupFade(button.gameObject, 1, 0.5f).SetDelay(delay);
        Tweener scaleTween = button.transform.DOScale(1, 0.5f).SetDelay(delay);
        alphaSeq.Join(fadeTween);
        alphaSeq.Join(scaleTween);
        alphaSeq.SetUpdate(true);
    }

    /**********************Event handle**************************/

    protected override bool HandleBackEvent()
    {
        // The back action behaves like leaving for the next level, and the event is reported as
        // handled.
        OnNextLevel();
        return true;
    }

    public void OnBackBtnClicked()
    {
        OnNextLevel();
        if (dialogContext.IsWin)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_win_back");

        }
        else
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_fail_back");
        }
    }

    public void OnContinueClicked()
    {
        OnNextLevel();
        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_win_continue");
    }

    public void OnTopRetryBtnClicked()
    {
        OnRetry();
        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_win_retry");
    }

    public void OnNextLevel()
    {
        SoundManager.ClickSound();
        SceneNavigator.GotoChapterList(true);
        // Leaving always ends with the flag true, whether the level was won or lost.
        if (!Reg.isNewModePlayFirstFail)
        {
            Reg.isNewModePlayFirstFail = true;
        }
        LevelManager.Instance.RecordNewModeLevel();
        Close();
    }

    //重新挑战
    public void OnRertyBtnClicked()
    {
        OnRetry();
        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_fail_retry");
    }

    //放弃挑战
    public void OnGiveupBtnClicked()
    {
        OnNextLevel();
        FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_fail_giveup");
    }

    /**********************Base Logic************************/
    public void OnRetry()
    {
        SoundManager.ClickSound();
        SceneNavigator.GotoHiddenLevel();
        if (dialogContext != null)
        {
            // Only a retry after a loss clears the flag; OnNextLevel sets it back to true.
            if (!dialogContext.IsWin && Reg.isNewModePlayFirstFail)
            {
                Reg.isNewModePlayFirstFail = false;
            }
        }
        Close();
    }
    //查看答案
    public void OnAnswerClick()
    {
        SoundManager.ClickSound();

        // Uses the levelInfo and answerPrefab cached by Show, so Show must have run first.
        NewModeAnswerDialogContext context = new NewModeAnswerDialogContext(levelInfo, answerPrefab);
        DialogUtil.ShowDialogWithContext<NewModeAnswerDialogContext>("NewModeAnswerDialog", context, null);
        if (dialogContext.IsWin)
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_win_answer");

        }
        else
        {
            FirebaseAnalyticsUtil.recordUserBehavior("Fd4_level_fail_answer");
        }
    } 
}
