/*
 * Builds a cached, paged level-list request filtered by type, and turns its JSON reply into a
 * PhotoFeedModelList holding the page count and the models built from the list array.
 */
using SimpleJSON;
using UnityEngine;

public class ApiLevelFeed : BaseAPI
{
	public ApiLevelFeed(GameObject gameObject)
		: base(gameObject)
	{
		IsSaveCache = true;
		Expired = 600;
	}

	public void Request(int type, int page, bool forceRequest = false)
	{
		ForceRequest = forceRequest;
		UserInfo loginUserInfo = LoginHelper.GetLoginUserInfo();
		// sortType is always sent as 0, and a logged-out user goes as userId "0".
		HttpClientBuilder request = new HttpClientBuilder().Path("level/lists").Param("userId", (loginUserInfo != null) ? loginUserInfo.Id : "0").Param("type", type)
			.Param("page", page)
			.Param("sortType", 0)
			.Method(HttpMethod.Get);
		SendRequest(request);
	}

	public static PhotoFeedModelList ParseResponse(string data)
	{
		// Expects pageCount and lists under a top-level data object.
		JSONNode json = JSONNode.Parse(data);
		int pageCount = json["data"]["pageCount"].AsInt;
		JSONNode lists = json["data"]["lists"];
		var photoFeedModels = PhotoFeedModel.CreateModelList(lists);
		return new PhotoFeedModelList
		{
			PagesCount = pageCount,
			PhotoFeedModels = photoFeedModels
		};
	}
}
