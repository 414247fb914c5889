/*
 * Level selection cell that shows a level's number, star progress, mission icon and locked state,
 * and runs a callback when clicked. SetLevelInfo must run first: it stores the chapter, level and
 * click callback that InitScoreMode, ShowMissionIcon and OnClick read.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelCell : MonoBehaviour
{    
    public GameObject iconObj;
    public Image icon;
    public Text levelText;
    public Button cellButton;
    public GameObject lockedMask;
    public Image finishImg;
    public Sprite unCollectSprite;
    public GameObject starGroup;
    public Image[] stars;

    private int chapter;
    private LevelInfo levelInfo;
    private Action onClickEvent;

    public void SetLevelInfo(int chapter, LevelInfo levelInfo, Action onClickEvent)
    {
        this.chapter = chapter;
        this.levelInfo = levelInfo;
        this.onClickEvent = onClickEvent;

        int collectCount =
            ChapterProgressManager.Instance.GetLevelCollectGoalCount(chapter, levelInfo.Order);
        // Stars at indices from the collected count upward get the uncollected sprite. For
        // example, with 1 goal collected and 3 stars, stars 1 and 2 change. Lower indices keep the
        // sprite they already have.
        for (int i = collectCount; i < stars.Length; i++)
        {
            stars[i].sprite = unCollectSprite;
        }

        levelText.text = String.Format("{0}", levelInfo.Order);

        bool isLocked = true;
        int passedChapter = LevelManager.Instance.PassedChapter;
        int passedLevel = LevelManager.Instance.PassedLevel;

        // Every chapter up to the passed chapter is open. In the next chapter, levels up to
        // passedLevel + 1 are open. For example, with passedChapter 2 and passedLevel 3, chapter 3
        // opens levels 1 to 4 and locks level 5, and chapter 4 is fully locked.
        if (chapter <= passedChapter)
        {
            isLocked = false;
        }
        else if (chapter == passedChapter + 1)
        {
            if (levelInfo.Order <= passedLevel)
                isLocked = false;
            else if (levelInfo.Order == passedLevel + 1)
                isLocked = false;
        }
        
        cellButton.interactable = !isLocked;
        lockedMask.SetActive(isLocked);
        ShowMissionIcon(isLocked);
        InitScoreMode(isLocked);
    }

    private void InitScoreMode(bool isLocked)
    {
        // Stars are visible only in score mode and only on unlocked cells.
        if (TestHelper.ShouldScoreMode())
        {
            starGroup.gameObject.SetActive(!isLocked);
            if (!isLocked)
            {
                starGroup.gameObject.SetActive(true);
                int collectCount =
                    ChapterProgressManager.Instance.GetLevelCollectGoalCount(chapter, levelInfo.Order);
                for (int i = collectCount; i < stars.Length; i++)
                {
                    stars[i].sprite = unCollectSprite;
                }
            }
        }
        else
        {
            starGroup.gameObject.SetActive(false);
        }
    }

    private void ShowMissionIcon(bool isLocked)
    {
        MissionType type = this.levelInfo.MissionType;
        if (type == MissionType.None)
        {
            this.iconObj.gameObject.SetActive(false);
            return;
        }
        this.iconObj.gameObject.SetActive(true);
        // iconList is indexed by the enum value minus one, so its order must match MissionType
        // after None.
        this.icon.sprite = StoryAssetsManager.Instance.iconList[(int)type - 1];
        this.icon.SetNativeSize();
    }

    public void OnClick()
    {
        // Calls the callback stored by SetLevelInfo, then records the analytics event.
        onClickEvent();
        FirebaseAnalyticsUtil.recordUserBehavior("List_click");
    }
   
}
