/*
 * Enters a photo level: loads one level or a list of levels through LoadPlayInfo behind a loading
 * dialog, counts picture completions in donePicCount and calls the caller's onCompleted once every
 * expected picture is in. The feed overload steps to the entry after the current one. Past the end
 * of a Photo list it fetches the next feed page through ApiLevelFeed and opens the photo battle
 * with it, while other list types return to the main scene. A throwaway GameObject hosts the level
 * requests and is destroyed on completion or failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;
public class LoadingPhotoGame
{
    private GameObject gameObject;
    private Action onCompleted;
    private Action onError;
    private MonoBehaviour mono;

    private int donePicCount = 0;
    private PhotoFeedModelList photoFeedModelList;
    private ListType currentListType;

    public void LoadEnter(List<PhotoFeedModel> feedModels, ref PhotoFeedModel feedModel, MonoBehaviour mono, Action onCompleted = null, Action onError = null)
    {
        // IndexOf gives -1 for an entry not in the list, so index becomes 0 and the first entry is
        // loaded.
        var index = feedModels.IndexOf(feedModel) + 1;
        if(index.InBetween(0,feedModels.Count))
        {
            // Written back through ref so the caller tracks the entry now loading.
            feedModel = feedModels[index];
            LoadEnter(feedModel.LevelID, mono, onCompleted, onError);
            return;
        }

        currentListType = OnlineGameManager.Instance.GetCurrentListType();
        if (currentListType == ListType.Photo)
        {
            FeedOutOfBounds(mono, onCompleted, onError);
        }
        else
        {
            SceneNavigator.GotoBattleMain();
        }
    }

    public void LoadEnter(string levelId, MonoBehaviour mono, Action onCompleted = null, Action onError = null)
    {
        this.onCompleted = onCompleted;
        this.onError = onError;
        gameObject = new GameObject();
        LevelTransitionDialog.StartLoading("Loading Level…");
        LoadPlayInfo loadPlayInfo = new LoadPlayInfo(gameObject, mono);
        loadPlayInfo.LoadInfo(levelId, OnLoadCompleted, OnLoadFail);
    }

    public void LoadListEnter(List<string> levelIds, int count,MonoBehaviour mono, Action onCompleted = null, Action onError = null)
    {
        this.onCompleted = onCompleted;
        this.onError = onError;
        gameObject = new GameObject();
        LevelTransitionDialog.StartLoading("Loading Level…");
        LoadPlayInfo loadPlayInfo = new LoadPlayInfo(gameObject, mono);
        loadPlayInfo.LoadInfos(levelIds, () => { OnLoadListCompleted(count); }, OnLoadFail);
    }

    private void OnLoadCompleted()
    {
        donePicCount++;
        // Two callbacks mean both pictures of a single level; the counter resets so the instance
        // can load again.
        if (donePicCount == 2)
        {
            onCompleted?.Invoke();
            donePicCount = 0;
            GameObject.Destroy(gameObject);
        }
    }

    private void OnLoadListCompleted(int count)
    {
        donePicCount++;
        // Two pictures per level: a list of 3 levels completes on the 6th callback.
        if (donePicCount == count*2)
        {
            onCompleted?.Invoke();
            donePicCount = 0;
            GameObject.Destroy(gameObject);
        }
    }


    private void OnLoadFail()
    {
        if (onError != null)
        {
            onError();
        }
        LevelTransitionDialog.EndLoading(true);
        SearchFailureDialog.ShowDialog();
        GameObject.Destroy(gameObject);
    }


    protected virtual void RequestData(bool isForceRequest)
    {
        var api = new ApiLevelFeed(new GameObject());
        api.OnError = OnFeedsError;
        api.OnSuccess = OnFeedsSuccess;
        api.OnCacheRestore = OnFeedsSuccess;

        ListModel listModel = OnlineGameManager.Instance.GetListData();
        int page = listModel.loadedPage;
        // Asks for the next unloaded page: loadedPage 2 of 5 requests page 3, while 5 of 5 goes
        // back to the main scene.
        if (page < listModel.totalPages)
        {
            api.Request(1, page + 1, isForceRequest);
        }
        else
        {
            SceneNavigator.GotoBattleMain();
        }

    }

    private void OnFeedsError(string error)
    {
        onError?.Invoke();
        LevelTransitionDialog.EndLoading(true);
        SearchFailureDialog.ShowDialog();
    }

    /// <summary>
    /// New feed entries are added to the manager even when empty, but play starts only when at
    /// least one entry arrived; else it returns to the main scene.
    /// </summary>
    private void OnFeedsSuccess(string data)
    {
        photoFeedModelList = ApiLevelFeed.ParseResponse(data);
        var photoFeedModels = photoFeedModelList.PhotoFeedModels;
        OnlineGameManager.Instance.AddFeedModels(currentListType, photoFeedModels);
        // Counted here so the next out-of-bounds request asks for the following page.
        OnlineGameManager.Instance.GetListData(currentListType).loadedPage++;
        if (photoFeedModels != null && photoFeedModels.Count > 0)
        {
            SceneNavigator.GotoPhotoBattle(photoFeedModels, photoFeedModels[0], mono, null, onError);
        }
        else
        {
            SceneNavigator.GotoBattleMain();
        }
    }

    private void FeedOutOfBounds(MonoBehaviour mono, Action onCompleted, Action onError)
    {
        // Kept in fields because the feed handlers run later and read them.
        this.mono = mono;
        this.onError = onError;
        this.onCompleted = onCompleted;
        LevelTransitionDialog.StartLoading("Loading Level…");
        RequestData(false);
    }
}
