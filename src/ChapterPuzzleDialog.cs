/*
 * Shows a chapter's "find the truth" screen: a grid of clue slots, answer option buttons and
 * puzzle contents. Show reads the chapter data and the saved state (whether the answer is revealed
 * and which option was picked), then builds the clues, wires the options and initialises the
 * puzzle contents. Both picking an option and solving a puzzle content go through ShowResult,
 * which saves only the first answer for the chapter and then fades in the "next" panel. The close
 * and back paths branch on the same saved state.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChapterPuzzleDialog : Dialog<ChapterPuzzleDialogContext>
{
    public ChapterPuzzleContent[] puzzleContents;

    public ChapterPuzzleOption[] optionBtns;

    /// <summary>
    /// Width and height, in UI units, given to every clue image that is instantiated.
    /// </summary>
    protected const float CLUE_IMG_SIZE = 120f;

    public Button closeBtn;

    public WinDialogNewClue[] clues;

    public GameObject imagePrefab;

    /// <summary>
    /// Images created for collected clues, read back by UpdateClueView when it swaps sprites.
    /// </summary>
    private List<Image> clueImgList;

    public CanvasGroup nextCanvasGroup;

    public Button nextCanvasGroupBtn;

    public Text titleText;

    public Text guideText;

    protected ChapterInfo chapterInfo;

    protected List<Clue> clueList;

    /// <summary>
    /// True when the chapter's answer is revealed; this disables the option buttons and shows the
    /// correct one.
    /// </summary>
    protected bool isShowAnswer;

    protected bool isSelectedAnswer;

    /// <summary>
    /// Filled from the saved record in Show; it is only used when isSelectedAnswer is true.
    /// </summary>
    protected int selectedAnswer = -1;

    public override void Show()
    {
        base.Show();
        // The list has to exist before ShowClue, because MarkClueCollected adds to it.
        clueImgList = new List<Image>();
        nextCanvasGroup.gameObject.SetActive(false);
        nextCanvasGroup.alpha = 0f;
        // The "next" panel starts invisible and ignores clicks, and it is only re-enabled once a
        // fade-in finishes.
        nextCanvasGroupBtn.enabled = false;
        chapterInfo = LevelManager.Instance.GetChapter(dialogContext.Chapter);
        var question = chapterInfo.Question;
        // An empty or null chapter question falls back to the fixed title.
        titleText.text = string.IsNullOrEmpty(question) ? "Find the truth" : question;
        guideText.text = chapterInfo.GameGuide;
        isShowAnswer = ClueRecodeManager.IsShowAnswer(dialogContext.Chapter);
        isSelectedAnswer = ClueRecodeManager.GetAnswer(dialogContext.Chapter, out selectedAnswer);
        closeBtn.gameObject.SetActive(true);
        // The guide is only shown while the chapter has neither a revealed answer nor a saved
        // choice.
        guideText.gameObject.SetActive(!isShowAnswer && !isSelectedAnswer);
        ShowClue();
        TryShowOptions();
        InitPuzzleContent();
    }

    private void ShowResult(int chapter, int answer)
    {
        int selectedAnswer;
        // Only the first answer is kept: if one is already saved, nothing is stored, no panel
        // appears and no event is logged.
        if (ClueRecodeManager.GetAnswer(chapter, out selectedAnswer))
        {
            return;
        }
        MonoSingleton<ClueRecodeManager>.Instance.SaveAnswerRecode(chapter, answer);
        // The panel appears after a 0.37 second delay, and its button becomes clickable only after
        // the 0.5 second fade ends.
        Timer.Schedule(0.37f, delegate
        {
            nextCanvasGroup.gameObject.SetActive(true);
            nextCanvasGroup.DOFade(1f, 0.5f).OnComplete(delegate
            {
                nextCanvasGroupBtn.enabled = true;
            });
        }, this);
        FirebaseAnalyticsUtil.recordUserBehavior("truth_check_finish");
    }

    private void InitPuzzleContent()
    {
        for (int i = 0; i < puzzleContents.Length; i++)
        {
            puzzleContents[i].Init(delegate
            {
                // A solved puzzle content is always recorded as answer 0.
                ShowResult(dialogContext.Chapter, 0);
            }, isSelectedAnswer, isShowAnswer);
        }
    }

    private void TryShowOptions()
    {
        for (int i = 0; i < optionBtns.Length; i++)
        {
            ChapterPuzzleOption tempOption = optionBtns[i];
            // Once the answer is revealed, all option buttons are disabled and the revealed one is
            // marked; otherwise a saved choice gets its mark back.
            tempOption.optionBtn.enabled = !isShowAnswer;
            if (isShowAnswer && chapterInfo.AnswerIndex == i)
            {
                tempOption.ShowAnswer();
            }
            else if (isSelectedAnswer && selectedAnswer == i)
            {
                tempOption.ShowMark();
            }
            // Copies the loop index so that each click handler records its own option rather than
            // the final value of i.
            int answer = i;
            tempOption.optionBtn.onClick.AddListener(delegate
            {
                for (int j = 0; j < optionBtns.Length; j++)
                {
                    // The first click disables every option, so only one choice can be made from
                    // this dialog.
                    optionBtns[j].optionBtn.enabled = false;
                }
                tempOption.ShowMark();
                ShowResult(dialogContext.Chapter, answer);
            });
        }
    }

    /// <summary>
    /// Fills the clue slots in level order, skipping levels that are not clues and clues flagged as
    /// answers. If the chapter is passed, every clue is shown as collected. Otherwise a clue counts
    /// as collected only when its level's Order is at or below the passed level. Slots past the
    /// last clue are hidden. The clues array must hold at least as many slots as there are such
    /// clues.
    /// </summary>
    private void ShowClue()
    {
        clueList = new List<Clue>();
        int cIndex = 0;
        for (int j = 0; j < chapterInfo.LevelList.Length; j++)
        {
            LevelInfo level = chapterInfo.LevelList[j];
            if (!level.IsClue)
            {
                continue;
            }
            if (dialogContext.Chapter <= LevelManager.Instance.PassedChapter)
            {
                for (int k = 0; k < level.Clues.Length; k++)
                {
                    Clue clue = level.Clues[k];
                    if (!clue.IsAnswer)
                    {
                        clueList.Add(clue);
                        MarkClueCollected(clue, cIndex);
                        cIndex++;
                    }
                }
                continue;
            }
            for (int l = 0; l < level.Clues.Length; l++)
            {
                Clue clue = level.Clues[l];
                if (!clue.IsAnswer)
                {
                    clueList.Add(clue);
                    if (level.Order <= LevelManager.Instance.PassedLevel)
                    {
                        MarkClueCollected(clue, cIndex);
                    }
                    else
                    {
                        MarkClueCollected(clue, cIndex, isCollected: false);
                    }
                    cIndex++;
                }
            }
        }
        for (int i = cIndex; i < clues.Length; i++)
        {
            clues[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A collected clue gets an image, a refreshed view and a click handler that opens its puzzle
    /// dialog. An uncollected clue gets a translucent black silhouette of its sprite, and its slot
    /// is hidden.
    /// </summary>
    private void MarkClueCollected(Clue clue, int index, bool isCollected = true)
    {
        if (isCollected)
        {

            var clueObj = UnityEngine.Object.Instantiate(imagePrefab, clues[index].clueParent);
            clueObj.GetComponent<RectTransform>().sizeDelta = new Vector2(CLUE_IMG_SIZE, CLUE_IMG_SIZE);
            var img = clueObj.GetComponent<Image>();
            img.preserveAspect = true;
            clueImgList.Add(img);
            UpdateClueView(clue, index);
            clues[index].enabled = true;
            clues[index].SetClickEvent(delegate
            {
                FirebaseAnalyticsUtil.recordUserBehavior("truth_clue_check");
                Action finishCallback = null;
                // The finish callback is only supplied while the clue is unanalysed; on completion
                // it marks the clue analysed, saves it and refreshes the slot.
                if (!ClueRecodeManager.IsClueAnalysed(clue))
                {
                    finishCallback = delegate
                    {
                        clue.SetAnalyse(true);
                        MonoSingleton<ClueRecodeManager>.Instance.SaveClueRecode(clue);
                        UpdateClueView(clue, index);
                    };
                }
                DialogUtil.ShowDialogWithContext(clue.PuzzleDialog, new MiniGameDialogContext
                {
                    isMatched = ClueRecodeManager.IsClueAnalysed(clue),
                    Clue = clue,
                    finishCallback = finishCallback
                });
            });
        }
        else
        {
            var clueObj = UnityEngine.Object.Instantiate(imagePrefab, clues[index].clueParent);
            clueObj.GetComponent<RectTransform>().sizeDelta = new Vector2(CLUE_IMG_SIZE, CLUE_IMG_SIZE);
            var img = clueObj.GetComponent<Image>();
            img.preserveAspect = true;
            img.sprite = clue.GetSprite();
            // Pure black at 0.6 alpha turns the sprite into a dark silhouette.
            img.color = new Color(0f, 0f, 0f, 0.6f);
            clues[index].Hide();
        }
    }

    private void UpdateClueView(Clue clue, int index)
    {
        bool isAnalysed = ClueRecodeManager.IsClueAnalysed(clue);
        // Clues whose puzzle dialog is "ImportantClueDialog" are always drawn as checked, whatever
        // their analysed state.
        if ("ImportantClueDialog".Equals(clue.PuzzleDialog))
        {
            clues[index].UpdateClueView(true);
            clueImgList[index].sprite = clue.GetSprite(forceChecked: true);
        }
        else
        {
            clues[index].UpdateClueView(isAnalysed);
            clueImgList[index].sprite = clue.GetSprite();
        }
        // Lets the caller mirror each slot refresh, passing the clue and its slot index.
        dialogContext.UpdateClueView?.Invoke(clue, index);
    }

    public void OnNextLevelClicked()
    {
        dialogContext.OnClose?.Invoke();
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("truth_close_wait");
    }

    public void OnCloseClicked()
    {
        // Clicks are ignored while the "next" panel is visible, so that panel's own button is the
        // only way out.
        if (nextCanvasGroup.gameObject.activeInHierarchy)
        {
            return;
        }
        // With both a revealed answer and a saved choice, the dialog closes. With only a saved
        // choice, the "next" panel is shown instead. With no choice, the dialog closes and the
        // unanswered case is logged.
        if (isShowAnswer && isSelectedAnswer)
        {
            dialogContext.OnClose?.Invoke();
            Close();
            FirebaseAnalyticsUtil.recordUserBehavior("truth_close_answer");
        }
        else if (isSelectedAnswer)
        {
            nextCanvasGroup.gameObject.SetActive(true);
            nextCanvasGroup.DOFade(1f, 0.5f).OnComplete(delegate
            {
                nextCanvasGroupBtn.enabled = true;
            });
        }
        else
        {
            dialogContext.OnClose?.Invoke();
            Close();
            FirebaseAnalyticsUtil.recordUserBehavior("truth_close_unanswer");
        }
    }

    protected override bool HandleBackEvent()
    {
        OnCloseClicked();
        // Returning true marks the back event as handled after routing it through the same logic
        // as the close button.
        return true;
    }
}
