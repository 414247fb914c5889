/*
 * Static entry points that move between scenes by name through TransitionHelper. The photo-battle
 * and online-battle routes first load level data through a shared LoadingPhotoGame and add the
 * scene transition to the caller's onCompleted, so the scene changes only once loading finishes.
 * The feed list and current feed model stay in static fields between calls. The chapter and level
 * list routes leave their choice in static properties for the next scene to read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneNavigator
{
    public static void GoHome()
    {
        TransitionHelper.Instance.DoTransition("Home");
    }

    public static void GotoChallenge()
    {
        TransitionHelper.Instance.DoTransition("Challenge");
    }

    public static void GotoPhotoEditor()
    {
        TransitionHelper.Instance.DoTransition("PhotoEditor");
    }

    static List<PhotoFeedModel> feedModels;
    public static PhotoFeedModel feedModel;
    public static List<PhotoFeedModel> feedModelGroup;
    static LoadingPhotoGame loadingPhotoGame;

    public static void GotoPhotoBattle(MonoBehaviour mono, System.Action onCompleted = null, System.Action onError = null)
    {
        // With no feed list stored by an earlier call there is nothing to load, so the player goes
        // to BattleMain instead.
        if (feedModels == null || feedModels.Count == 0)
        {
            GotoBattleMain();
            return;
        }

        // Added after the caller's handler, so the multicast onCompleted runs the caller's code
        // before the transition.
        onCompleted += () =>
        {
            TransitionHelper.Instance.DoTransition("PhotoBattle");
        };

        // The loader lives in a static field and goes through CustomUtil.Check before every use,
        // with the result stored back.
        loadingPhotoGame = CustomUtil.Check(loadingPhotoGame);
        // feedModel is passed by ref, so LoadEnter can change the stored current model.
        loadingPhotoGame.LoadEnter(feedModels, ref feedModel, mono, onCompleted, onError);
    }

    public static void GotoPhotoBattle(List<PhotoFeedModel> feedModels, PhotoFeedModel feedModel, MonoBehaviour mono, System.Action onCompleted = null, System.Action onError = null)
    {
        // Stored so the list-only overload can continue from this list later.
        SceneNavigator.feedModels = feedModels;
        SceneNavigator.feedModel = feedModel;
        GotoPhotoBattle(feedModel.LevelID, mono, onCompleted, onError);
    }

    public static void GotoPhotoBattle(string levelId, MonoBehaviour mono, System.Action onCompleted = null, System.Action onError = null) 
    {
        loadingPhotoGame = CustomUtil.Check(loadingPhotoGame);

        onCompleted += () =>
        {
            TransitionHelper.Instance.DoTransition("PhotoBattle");
        };

        loadingPhotoGame.LoadEnter(levelId, mono, onCompleted, onError);
    }

    public static void GotoOnlineBattle(List<PhotoFeedModel> feedModels, PhotoFeedModel feedModel, int count, MonoBehaviour mono, System.Action onCompleted = null, System.Action onError = null)
    {
        SceneNavigator.feedModels = feedModels;

        feedModelGroup = new List<PhotoFeedModel>() { feedModel };
        // The group starts with feedModel and adds random models not yet in it; feedModels must
        // hold enough distinct models to bring the group to count for this loop to end.
        while (feedModelGroup.Count < count)
        {
            var modelIndex = UnityEngine.Random.Range(0, feedModels.Count);
            if (!feedModelGroup.Contains(feedModels[modelIndex]))
                feedModelGroup.Add(feedModels[modelIndex]);
        }

        var levelIds = new List<string>();
        foreach (var item in feedModelGroup)
        {
            levelIds.Add(item.LevelID);
        }

        GotoOnlineBattle(levelIds, count, mono, onCompleted, onError);
    }

    public static void GotoOnlineBattle(List<string> levelIds, int count, MonoBehaviour mono, System.Action onCompleted = null, System.Action onError = null)
    {
        loadingPhotoGame = CustomUtil.Check(loadingPhotoGame);

        onCompleted += () =>
        {
            TransitionHelper.Instance.DoTransition("OnlineBattle");
        };

        loadingPhotoGame.LoadListEnter(levelIds, count, mono, onCompleted, onError);
    }

    public static void GotoPhotoBattle()
    {
        TransitionHelper.Instance.DoTransition("PhotoBattle");
    }

    public static void GotoBattleMain()
    {
        TransitionHelper.Instance.DoTransition("BattleMain");
    }

    public static bool ChapterUnlockedJustNow { get; private set; }

    public static void GotoChapterList(bool newChapterUnlocked = false)
    {
        ChapterUnlockedJustNow = newChapterUnlocked;
        if (LevelManager.Instance.CurrentChapter == 1 && LevelManager.Instance.CurrentLevel == 1)
        {
            //在第一关，不展示chapter解锁动画
            ChapterUnlockedJustNow = false;
        }
        TransitionHelper.Instance.DoTransition("Chapters");
    }

    public static void GotoLevelList()
    {
        GotoLevelList(LevelManager.Instance.CurrentChapter);
    }

    public static int ChapterOrder { get; set; }

    public static void GotoLevelList(int chapterOrder)
    {
        ChapterOrder = chapterOrder;
        TransitionHelper.Instance.DoTransition("Levels");
    }

    public static bool GotoLevel(int chapter, int level)
    {
        // Outside score mode, a player with no hearts and no unlimited hearts gets the energy
        // dialog and the level does not start; score mode skips the heart check.
        if (!TestHelper.ShouldScoreMode() && WalletManager.Instance.Hearts <= 0 && !WalletManager.Instance.IsHeartsInfinite())
        {
            EnergyDialog.ShowDialog();
            return false;
        }
        LevelManager.Instance.SetCurrentLevel(chapter, level);
        // Score mode loads FlexibleGame; otherwise the level runs in Game.
        var sceneName = TestHelper.ShouldScoreMode() ? "FlexibleGame" : "Game";
        // Level 1 uses the plain transition, and other levels use DoTransitionForLevel.
        if (level == 1)
        {
            TransitionHelper.Instance.DoTransition(sceneName);
        }
        else
        {
            TransitionHelper.Instance.DoTransitionForLevel(sceneName);
        }
        return true;
    }

    /// <summary>
    /// 跳转至隐藏关
    /// </summary>
    /// <returns></returns>
    public static bool GotoHiddenLevel()
    {
        TransitionHelper.Instance.DoTransition("NewModeGame");
        return true;
    }

    public static void RetryScene()
    {
        // Reloads the active scene by sending its name back through TransitionHelper.
        TransitionHelper.Instance.DoTransition(SceneManager.GetActiveScene().name);
    }
}
