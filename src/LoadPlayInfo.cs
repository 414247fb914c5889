/*
 * Fetches level data for one id or a list of ids through API objects hosted on the given
 * GameObject, treating fresh and cache-restored replies alike. Each reply is parsed into
 * LevelResConfig objects and registered with OnlineGameManager. Every picture of each level is
 * then requested from LoadAssetManager, so the caller's callbacks are handed over once per
 * picture, not once per level. The callbacks live in fields, so a later Load call on the same
 * instance replaces them.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;



/// <summary>
///     加载图片资源
/// </summary>
public class LoadPlayInfo
{
    private GameObject gameObject;
    private Action onCompleted;
    private Action onFail;
    private MonoBehaviour mono;
    private string levelId;


    private List<string >levelIds;



    public LoadPlayInfo(GameObject obj, MonoBehaviour mono)
    {
        gameObject = obj;
        this.mono = mono;
    }
    public void LoadInfo(string id, Action OnCompleted, Action OnFail)
    {
        levelId = id;
        onCompleted = OnCompleted;
        onFail = OnFail;
        var api = new ApiPlayInfo(gameObject);
        api.OnError = OnError;
        api.OnSuccess = OnSuccess;
        api.OnCacheRestore = OnCacheRestore;

        api.Request(id);
    }

    private void OnSuccess(string data)
    {
        Debug.Log(data);
        // Resolves to the private one-argument overload, which parses the reply; the public
        // overload sends a request.
        LoadInfo(data);
    }

    private void OnError(string error)
    {
        //加载错误
        if (onFail != null)
        {
            onFail();
        }
    }

    private void OnCacheRestore(string data)
    {
        Debug.Log(data);
        LoadInfo(data);
    }

    private void LoadInfo(string data)
    {
        var json = JSONNode.Parse(data);
        var levelResConfig = LevelResConfig.Parse(json["data"]);
        if (levelResConfig == null)
        {
            // A reply that yields no config is handled as a failed request and reaches onFail.
            OnError("OnError");
            return;
        }
        // The id comes from the request, not from the reply.
        levelResConfig.LevelId = levelId;
        OnlineGameManager.Instance.SetLevelResConfig(levelResConfig);
        for (int i = 0; i < levelResConfig.Pictures.Count; i++)
        {
            LoadAssetManager.Instance.RequestPicAsset(levelResConfig, mono, i, onCompleted, onFail);
        }

    }

    public void LoadInfos(List<string> ids, Action OnCompleted, Action OnFail)
    {
        levelIds = ids;
        onCompleted = OnCompleted;
        onFail = OnFail;
        var api = new ApiPlayListInfo(gameObject);
        api.OnError = OnListError;
        api.OnSuccess = OnListSuccess;
        api.OnCacheRestore = OnListCacheRestore;

        api.Request(ids);
    }

    private void OnListSuccess(string data)
    {
        Debug.Log(data);
        LoadListInfo(data);
    }

    private void OnListError(string error)
    {
        //加载错误
        if (onFail != null)
        {
            onFail();
        }
    }

    private void OnListCacheRestore(string data)
    {
        Debug.Log(data);
        LoadListInfo(data);
    }

    private void LoadListInfo(string data)
    {
        var json = JSONNode.Parse(data);
        var levelResConfigs = LevelResConfig.ParseList(json["data"]);
        // An empty list fails the same way as a missing one.
        if (levelResConfigs == null || levelResConfigs.Count == 0)
        {
            OnError("OnError");
            return;
        }

        // Levels are registered and their pictures requested from the last to the first.
        for (int j = levelResConfigs.Count-1; j >= 0; j--)
        {
            LevelResConfig levelResConfig = levelResConfigs[j];
            OnlineGameManager.Instance.SetLevelResConfig(levelResConfig);
            for (int i = 0; i < levelResConfig.Pictures.Count; i++)
            {
                LoadAssetManager.Instance.RequestPicAsset(levelResConfig, mono, i, onCompleted, onFail);
            }
        }
    }
}
