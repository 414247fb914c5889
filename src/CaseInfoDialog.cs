/*
 * Shows a chapter case file, either as an opening briefing or as a closed case. Show primes the
 * "passed" stamp in Init, then fills in the chapter title and clue slots, and calls back into
 * OnShowAnimEnd when the show animation finishes. OnShowAnimEnd pops in the stamp for a closed
 * case and starts an endless blink on the continue button. On continue, a closed case hands the
 * chapter over to WinDialog, while an opening briefing resumes the game. The back action leaves
 * for the level list.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CaseInfoDialogContext : DialogContext
{
    public int Chapter { get; private set; }
    public bool IsStart { get; private set; }
    public float PlayDelay { get; private set; }
    public InHouseAdLargeImg InHouseAdLargeImg { get; private set; }

    /// <summary>
    /// The shorter constructors leave PlayDelay at 0 and InHouseAdLargeImg null, so the dialog
    /// plays without a delay and WinDialog later receives no in-house ad.
    /// </summary>
    public CaseInfoDialogContext(int chapter, bool isStart) : base(null)
    {
        Chapter = chapter;
        IsStart = isStart;
    }
    
    public CaseInfoDialogContext(int chapter, bool isStart, float playDelay) : base(null)
    {
        Chapter = chapter;
        IsStart = isStart;
        PlayDelay = playDelay;
    }

    public CaseInfoDialogContext(int chapter, bool isStart, float playDelay, InHouseAdLargeImg inHouseAdLargeImg) : base(null)
    {
        Chapter = chapter;
        IsStart = isStart;
        PlayDelay = playDelay;
        InHouseAdLargeImg = inHouseAdLargeImg;
    }
}

public class CaseInfoDialog : Dialog<CaseInfoDialogContext>
{
	
    [SerializeField]
    public Image topBanner;
    
    [SerializeField]
    public Image fileCover;

    [SerializeField]
    public Text tile;

    [SerializeField]
    public GameObject mission;

    [SerializeField]
    public Text caseClosed;

    [SerializeField]
    public Image passed;

    [SerializeField]
    public Button continueButton;
    
    [SerializeField]
    public Sprite doneBackgroundSprite;

    [SerializeField]
    public Image[] cluesImages;
    
    [SerializeField]
    public Sprite[] clueEmptySprites;

    /// <summary>
    /// Set in SetContent and read again in OnContinueClick, where its Id and level count are passed
    /// to WinDialog.
    /// </summary>
    private ChapterInfo chapterInfo;

    /// <summary>
    /// Always builds the full four-argument context, so callers of this helper always choose a
    /// delay and an ad, even if the ad is null.
    /// </summary>
    public static void Show(int chapter, bool isStart, float delay, InHouseAdLargeImg inHouseAdLargeImg)
    {
        CaseInfoDialogContext context = new CaseInfoDialogContext(chapter, isStart, delay, inHouseAdLargeImg);
        DialogUtil.ShowDialogWithContext("CaseInfoDialog", context, null);
    }
    
    public override void Show()
    {
        // Init runs before SetContent, so for a closed case the stamp is already transparent at
        // triple scale when OnShowAnimEnd shrinks and fades it in.
        base.Show(OnShowAnimEnd, dialogContext.PlayDelay);
        Init();
        SetContent();
    }

    void SetContent()
    {
        if (dialogContext.IsStart)
        {
            mission.SetActive(true);
            caseClosed.gameObject.SetActive(false);
            topBanner.gameObject.SetActive(false);
        }
        else
        {
            mission.SetActive(false);
            caseClosed.gameObject.SetActive(true);
            topBanner.gameObject.SetActive(true);
            fileCover.sprite = doneBackgroundSprite;
            // The timer is tied to this dialog and switches the stamp object on 2 seconds after
            // SetContent runs.
            Timer.Schedule(2f, ()=>
            {
                passed.gameObject.SetActive(true);
            }, this);
        }
        
        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);
        if (chapterInfo != null)
        {
            tile.text = chapterInfo.Title.ToUpper();
            // The slot index runs across all levels, so clues fill the slots in level order. For
            // example, three levels with 2 clues each and 8 slots fill slots 0 to 5.
            int cluesIndex = 0;
            for (int i = 0; i < chapterInfo.LevelList.Length; i++)
            {
                LevelInfo item = chapterInfo.LevelList[i];
                // The loop stops at the last slot even if clues remain, so extra clues are dropped
                // rather than overflowing the array.
                for (int j = 0; j < item.Clues.Length && cluesIndex < cluesImages.Length ; ++cluesIndex, ++j)
                {
                    cluesImages[cluesIndex].sprite = item.Clues[j].GetSprite();
                    // Only the opening briefing tints each clue, through UnityUtil.SetColor with
                    // black and 0.67, so clues look not yet found; a closed case shows them
                    // untinted.
                    if (dialogContext.IsStart)
                    {
                        UnityUtil.SetColor(cluesImages[cluesIndex], Color.black, 0.67f);
                    }
                }
            }
            // 不够则补齐，动态修改线索上下尺寸大小
            if (cluesIndex < cluesImages.Length)
            {
                // Every unused slot gets the empty sprite for its mode: index 0 for a briefing and
                // 1 for a closed case. Its size is increased by 70 by 50 on top of its current
                // size rather than set to a fixed value. In the example above, slots 6 and 7 grow
                // this way.
                for (int i = cluesIndex; i < cluesImages.Length; i++)
                {
                    cluesImages[i].sprite = dialogContext.IsStart ? clueEmptySprites[0] : clueEmptySprites[1];
                    // 根据其高宽进行上下调整
                    cluesImages[i].GetComponent<RectTransform>().sizeDelta += new Vector2(70f, 50f);
                }
            }
        }
    }

    public void Init()
    {
        // A briefing only makes the background opaque. A closed case makes the stamp active but
        // invisible at scale 3, ready for the pop-in.
        if (dialogContext.IsStart)
        {
            UnityUtil.SetAlpha(background, 1f);
        }
        else
        {
            passed.gameObject.SetActive(true);
            UnityUtil.SetAlpha(passed, 0f);
            passed.transform.localScale = new Vector2(3f, 3f);            
        }
    }

    void OnShowAnimEnd()
    {
        if (!dialogContext.IsStart)
        {
            // The stamp's scale drops from 3 to 1 over 0.1 seconds, while its fade to full alpha,
            // joined to run at the same time, completes in 0.01 seconds.
            Sequence s = DOTween.Sequence();
            s.Append(passed.transform.DOScale(1f, 0.1f).SetEase(Ease.OutBack));
            s.Join(passed.DOFade(1f, 0.01f).SetEase(Ease.OutBack));
        }
        BlinkContinueButton();
    }

    void BlinkContinueButton()
    {
        // One cycle fades in for 1 second, holds 0.2, fades down to 0.1 alpha for 1 second and
        // holds 0.2, so it lasts 2.4 seconds. It repeats without end on unscaled time, so it keeps
        // running even if the time scale is 0.
        CanvasGroup group = continueButton.GetComponent<CanvasGroup>();
        Sequence s = DOTween.Sequence();
        s.Append(group.DOFade(1f, 1f));
        s.AppendInterval(0.2f);
        s.Append(group.DOFade(0.1f, 1f));
        s.AppendInterval(0.2f);
        s.SetLoops(-1);
        s.SetUpdate(true);
    }

    public void OnContinueClick()
    {
        // The follow-up action runs only after the close finishes. A closed case opens WinDialog
        // and logs "Chapter_finish"; the early return keeps it from also resuming the game.
        Close(()=>
        {
            if(!dialogContext.IsStart)
            {
                DialogUtil.ShowDialogWithContext("WinDialog", new WinDialogContext(chapterInfo.Id, chapterInfo.LevelList.Length, null, true, false, dialogContext.InHouseAdLargeImg, null));
                FirebaseAnalyticsUtil.recordUserBehavior("Chapter_finish");
                return;
            }
            GameEvents.GameResumeEvent.Invoke();
            FirebaseAnalyticsUtil.recordUserBehavior("Chapter_contine");
        });
    }

    /// <summary>
    /// The back key does the same as the level-list button and reports true.
    /// </summary>
    protected override bool HandleBackEvent()
    {
        OnLevelListClicked();
        return true;
    }

    public void OnLevelListClicked()
    {
        SceneNavigator.GotoLevelList();
        SoundManager.ClickSound();
    }
}
