/*
 * Front for online play. Level type and level resource calls go to one OnlineRequest, and list
 * data calls go to one OnlineList; both are created with the manager and kept for its whole life.
 */
using System.Collections.Generic;

public class OnlineGameManager : Singleton<OnlineGameManager>
{
    private OnlineRequest onlineRequest;
    private OnlineList onlineList;

    public OnlineGameManager()
    {
        onlineRequest = new OnlineRequest();
        onlineList = new OnlineList();
    }

    public void SetOnlineType(OnlineType type)
    {
        onlineRequest.SetOnlineType(type);
    }

    public OnlineType GetOnlineType()
    {
        return onlineRequest.GetOnlineType();
    }

    public void SetLevelResConfig(LevelResConfig config)
    {
        onlineRequest.SetLevelResConfig(config);
    }

    public LevelResConfig GetLevelResConfig()
    {
        return onlineRequest.GetLevelResConfig();
    }

    /// <summary>
    /// LevelResClear and LevelResRevert pass straight to OnlineRequest.Clear and Revert, which
    /// decide what is dropped or restored.
    /// </summary>
    public void LevelResClear()
    {
        onlineRequest.Clear();
    }

    public void LevelResRevert()
    {
        onlineRequest.Revert();
    }

    public int GetConfigPosCount()
    {
        return onlineRequest.GetConfigPosCount();
    }

    public List<int> GetConfigPosCountList()
    {
        return onlineRequest.GetConfigPosCountList();
    }

    public ListType GetCurrentListType()
    {
        return onlineList.GetCurrentListType();
    }

    /// <summary>
    /// A null type is passed on unchanged to OnlineList.GetListData.
    /// </summary>
    public ListModel GetListData(ListType? type = null)
    {
        return onlineList.GetListData(type);
    }

    public void SetListData(ListType type, BasePhotoList list)
    {
        onlineList.SetListData(type, list);
    }

    public void AddFeedModels(ListType type, List<PhotoFeedModel> list)
    {
        onlineList.AddFeedModels(type, list);
    }
}
