/*
 * Fills a scrollable list with one cell per chapter, showing each chapter's story cover and
 * highlighting the current chapter. In retention test mode, a chapter unlocked just before this
 * screen opened starts locked and plays its unlock animation a second later. It also tags the
 * header coin and energy groups for logging, and back returns to the home screen.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChaptersController : BaseController
{
    public Transform contentTransform;

    public Sprite highlightedFrame;

    public ChapterCell cellPrefab;

    public Button coinGroupButton;
    public Button energyGroupButton;

    private List<ChapterCell> cells;
    private void Start()
    {
        LoadCells();
        EnergyGroup energyGroup = energyGroupButton.GetComponent<EnergyGroup>();
        if (energyGroup != null)
        {
            energyGroup.SetLogTag("Chapter_head_live");
        }
        CoinGroup coinGroup = coinGroupButton.GetComponent<CoinGroup>();
        if (coinGroup != null)
        {
            coinGroup.SetLogTag("Chapter_head_coin");
        }
    }

    private void LoadCells() {
        cells = new List<ChapterCell>();
        // Chapters are numbered from 1, so the cell at index i shows chapter i+1.
        for (int i = 0; i < LevelManager.Instance.ChapterCount; i++)
        {
            ChapterCell cell = Instantiate(cellPrefab, contentTransform);
            int chapter = i+1;
            ChapterInfo info = LevelManager.Instance.GetChapter(chapter);
            // A chapter with no info still gets a cell, but without a cover or info.
            if(info != null) {
                Texture2D tex = MonoSingleton<StoryAssetsManager>.Instance.GetStoryCover(info.StoryId);
                cell.SetChapterInfo(info, tex);
            }
            if (chapter == LevelManager.Instance.CurrentChapter) {
                cell.SetChapterFrame(highlightedFrame);
            }
            cells.Add(cell);
        }
        if (SceneNavigator.ChapterUnlockedJustNow && UserStrategy.IsRetentionTestMode()) {
            // Indexing by the passed-chapter count picks the next chapter, since cell index i is
            // chapter i+1; after 2 passed chapters, index 2 holds chapter 3.
            ChapterCell newlyUnlockedCell = cells[LevelManager.Instance.PassedChapter];
            newlyUnlockedCell.Lock();
            Timer.Schedule(1,() =>
            {
                newlyUnlockedCell.PlayUnlockAnimation();
            }, this);
        }
    }

    protected override bool HandleBackEvent()
    {
        OnBackClicked();
        return true;
    }

    public void OnBackClicked()
    {
        SoundManager.ClickSound();
        SceneNavigator.GoHome();
        FirebaseAnalyticsUtil.recordUserBehavior("Chapter_head_back");
    }
}
