/*
 * Builds the level list for the chapter chosen through SceneNavigator. Awake captures the chapter
 * order, and Start loads that chapter's info, sets the title, progress bar and optional truth
 * entry, and creates one LevelCell per level. Cell taps go through OnClickEvent. In score mode it
 * spends energy before opening the level and uses isClick to ignore further taps. The back button
 * and the back event both return to the chapter list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelsController : BaseController
{
    public Transform contentTransform;
    public LevelCell cellPrefab;
    public Text titleText;
    List<LevelCell> cells;
    int chapter;
    ChapterInfo chapterInfo;
    [SerializeField] EnergyGroup energyGroup;
    [SerializeField] Button coinGroupBtn;
    [SerializeField] Button energyGroupBtn;

    [SerializeField]
    RectTransform scrollView;
    [SerializeField] ChapterProgressBar chapterProgressBar;

    [Header("Truth")]
    [SerializeField] GameObject truthGroup;
    [SerializeField] Text truthTitle;
    /// <summary>
    /// Takes ConsumeEnergy's result. Once true, later cell taps return early.
    /// </summary>
    bool isClick;

    protected override void Awake()
    {
        base.Awake();
        // Read in Awake so chapter is ready before Start looks up the chapter info.
        chapter = SceneNavigator.ChapterOrder;
    }

    void Start()
    {
        chapterInfo = LevelManager.Instance.GetChapter(chapter);
        chapterProgressBar.Init(chapter);
        titleText.text = chapterInfo.Title;
        // The truth entry needs three things: mini-game mode for this chapter, a non-empty
        // PuzzleDialog name, and PassedChapter at least this chapter. For example, chapter 3 shows
        // it once PassedChapter is 3 or more.
        if (TestHelper.ShouldMiniGameMode(chapter) && !string.IsNullOrEmpty(chapterInfo.PuzzleDialog)
            && LevelManager.Instance.PassedChapter >= chapter)
        {
            truthGroup.SetActive(true);
            truthTitle.text = chapterInfo.Question;
        }
        else
            truthGroup.SetActive(false);

        LoadLevelCells();

        EnergyGroup energyGroup = energyGroupBtn.GetComponent<EnergyGroup>();
        if (energyGroup != null)
        {
            energyGroup.SetLogTag("List_head_live");
        }
        CoinGroup coinGroup = coinGroupBtn.GetComponent<CoinGroup>();
        if (coinGroup != null)
        {
            coinGroup.SetLogTag("List_head_coin");
        }

        InitView();

    }

    private void InitView()
    {
        // Outside score mode the progress bar is hidden and the scroll view's top edge is set 225
        // units below its upper anchor.
        if (!TestHelper.ShouldScoreMode())
        {
            chapterProgressBar.gameObject.SetActive(false);
            scrollView.offsetMax = new Vector2(scrollView.offsetMax.x, -225);
        }
    }

    void LoadLevelCells()
    {
        cells = new List<LevelCell>();
        var levelInfos = chapterInfo.LevelList;
        foreach (var info in levelInfos)
        {
            var cell = Instantiate<LevelCell>(cellPrefab, contentTransform);
            // The lambda captures this iteration's cell and info, so each tap reports its own cell
            // and level order.
            cell.SetLevelInfo(chapter, info, () => OnClickEvent(cell, info.Order));
            cells.Add(cell);
        }
    }

    void OnClickEvent(LevelCell cell, int level)
    {
        if (isClick)
            return;
        SoundManager.ClickSound();
        if (TestHelper.ShouldScoreMode())
        {
            // The energy callback opens the level, and a true return blocks any further taps.
            isClick = energyGroup.ConsumeEnergy(cell.transform.position, () => 
            {
                GotoLevel(level);
            }, false);
        }
        else
        {
            GotoLevel(level);
        }
    }

    void GotoLevel(int level)
    {
        SceneNavigator.GotoLevel(chapter, level);
    }

    protected override bool HandleBackEvent()
    {
        OnBackClicked();
        return true;
    }

    public void OnBackClicked()
    {
        SoundManager.ClickSound();
        SceneNavigator.GotoChapterList();
        FirebaseAnalyticsUtil.recordUserBehavior("List_head_back");
    }

    public void OnTruthClicked()
    {
        // Opens the dialog named by the chapter's PuzzleDialog, with the chapter order as context.
        DialogUtil.ShowDialogWithContext(chapterInfo.PuzzleDialog,
           new ChapterPuzzleDialogContext(chapter));
        FirebaseAnalyticsUtil.recordUserBehavior("level_truth_enter_click");
    }
}
