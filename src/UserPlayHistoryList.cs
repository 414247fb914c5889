/*
 * Lists levels from UserFav's play history, saved under ListType.PlayedHistory, with the like
 * counts highlighted.
 */
using UnityEngine;

public class UserPlayHistoryList : BasePhotoList
{
	protected override void Start()
	{
        listModelType = ListType.PlayedHistory;
        base.Start();
	}

	/// <summary>
	/// Requests levels from UserFav's play history, called with 20, instead of a feed page; the
	/// force flag and the page number are not passed on.
	/// </summary>
	protected override void RequestData(bool isForceRequest)
	{
		ApiLevelList apiLevelList = new ApiLevelList(gameObject);
		apiLevelList.OnError = OnFeedsError;
		apiLevelList.OnSuccess = OnFeedsSuccess;
		apiLevelList.OnCacheRestore = OnFeedsSuccess;
		apiLevelList.Request(UserFav.Instance.GetPlayHistory(20));
	}

	protected override int GetListType()
	{
		return 1;
	}

	protected override void ElementInit(PhotoFeedCellContainer cellContainer, PhotoFeedModel levelCellInfo, int index)
	{
		base.ElementInit(cellContainer, levelCellInfo, index);
        cellContainer.Element.HightLightLike();
	}
}
