/*
 * Keeps paging state and loaded feed models for each ListType, one ListModel per type, and
 * remembers the type that was set last.
 */
using System.Collections.Generic;


public class OnlineList
{
    private Dictionary<ListType, ListModel> listDic;
    private ListType currentListType;

    public OnlineList()
    {
        listDic = new Dictionary<ListType, ListModel>();
    }

    public ListType GetCurrentListType(){
        return currentListType;
    }

    /// <summary>
    /// With no argument this reads the current type; a type never stored returns null, the default
    /// that TryGetValue leaves.
    /// </summary>
    public ListModel GetListData(ListType? type = null){
        ListModel model;
        if(type == null){
            listDic.TryGetValue(currentListType, out model);
        }else{
            listDic.TryGetValue(type.Value, out model);
        }
        return model;
    }

    public void SetListData(ListType type, BasePhotoList list){
        // Storing data also makes this type current, which GetListData then uses when called
        // without an argument.
        currentListType = type;

        if(!listDic.ContainsKey(type)){
            listDic.Add(type, new ListModel());
        }
        listDic[type].enterIndex = list.enterIndex;
        listDic[type].loadedPage = list.loadedPage;
        listDic[type].totalPages = list.totalPages;
        listDic[type].feedModels = list.feedModels;
    }

    public void AddFeedModels(ListType type, List<PhotoFeedModel> list){
        if (!listDic.ContainsKey(type))
        {
            listDic.Add(type, new ListModel());
        }
        if(listDic[type].feedModels == null){
            // The first batch becomes the stored list itself; later batches are appended to it, so
            // the caller's first list object is the one that grows.
            listDic[type].feedModels = list;
        }
        else{
            listDic[type].feedModels.AddRange(list);
        }
       
    }
}
