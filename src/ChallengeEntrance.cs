using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class ChallengeEntrance
{
    private GameObject obj;
    private MonoBehaviour mono;
    private List<PhotoFeedModel> feedModels;
    private static ChallengeEntrance challengeEntrance;

    /// <summary>
    /// A single shared instance is reused, so each Enter replaces the obj and mono kept from the
    /// last call.
    /// </summary>
    public static void Enter(GameObject obj,MonoBehaviour mono)
    {
        if(challengeEntrance == null){
            challengeEntrance = new ChallengeEntrance(); 
        }
        challengeEntrance.ChallengeEnter(obj ,mono);
    }


    public void ChallengeEnter(GameObject obj, MonoBehaviour mono)
    {
        this.obj = obj;
        this.mono = mono;
        ApiDailyChallenge api = new ApiDailyChallenge(obj);
        api.OnError = OnError;
        api.OnSuccess = OnSuccess;
        api.OnCacheRestore = (content) =>
        {
            OnCacheRestore(content);
        };
        // Both a cache restore and a later success call LoadInfo, and each call resets progress
        // and starts a new round of loads.
        api.Request(1, false);
        
        LevelTransitionDialog.StartLoading("Loading Level…");
    }

    private void OnError(string error)
    {
        SearchFailureDialog.ShowDialog();
        LevelTransitionDialog.EndLoading(true);
    }

    private void OnSuccess(string success)
    {
        LoadInfo(success);
    }

    private void OnCacheRestore(string cache)
    {
        LoadInfo(cache);
    }

    private void LoadInfo(string info)
    {
        JSONNode root = JSONNode.Parse(info);
        var lists = root["data"]["lists"];
        Debug.Log(JSONNode.Parse(info)["data"]["levelId"]);
        feedModels = PhotoFeedModel.CreateModelList(lists);

        // An empty or missing list goes down the same error path, showing the failure dialog and
        // ending the loading screen.
        if(feedModels == null || feedModels.Count == 0)
        {
            OnError("Photo List Is Null");
            return;
        }

        // Clearing resets progress before any load is started, so the completion count applies
        // only to this list.
        Clear();

        var round = feedModels;
        for (int i = feedModels.Count - 1; i >= 0; i--)
        {
            LoadPlayInfo load = new LoadPlayInfo(obj, mono);
            load.LoadInfo(feedModels[i].LevelID, () =>
            {
                // A load of an earlier round, still running, counts for nothing in this one.
                if (round == feedModels) OnCompleted();
            },()=>{
                OnFail();
            });
        }
    }

    private void Clear()
    {
        OnlineGameManager.Instance.LevelResClear();
        progress = 0;
    }

    private int progress;

    private void OnCompleted()
    {
        progress++;
        // One call arrives per picture, two a level: the scene changes only when every level has
        // loaded; if one fails, progress never reaches the count and the player stays here.
        if (progress == feedModels.Count * 2)
        {
            OnlineGameManager.Instance.SetOnlineType(OnlineType.ChallengeLevel);
            SceneNavigator.GotoPhotoBattle();
        }
    }

    /// <summary>
    /// Like OnError, this ends the loading screen, so the player can leave or try again.
    /// </summary>
    private void OnFail(){
        SearchFailureDialog.ShowDialog();
        LevelTransitionDialog.EndLoading(true);
    }
}
