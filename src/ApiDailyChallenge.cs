/*
 * Requests one page of the daily level list for the logged-in user, with response caching turned
 * off.
 */
using UnityEngine;

public class ApiDailyChallenge : BaseAPI
{
	public ApiDailyChallenge(GameObject gameObject)
		: base(gameObject)
	{
		IsSaveCache = false;
		Expired = 21600;
	}

	public void Request(int page, bool forceRequest = false)
	{
		ForceRequest = forceRequest;
		UserInfo loginUserInfo = LoginHelper.GetLoginUserInfo();
		// A logged-out user is sent as userId "0".
		HttpClientBuilder request = new HttpClientBuilder().Path("level/dailyLists").Param("userId", (loginUserInfo != null) ? loginUserInfo.Id : "0").Param("page", page)
			.Method(HttpMethod.Get);
		SendRequest(request);
	}
}
