/*
 * Reports a counter event of a given type for a level with a GET. userId is added only when
 * someone is logged in; otherwise the parameter is left out.
 */
using UnityEngine;

public class ApiUserLogUpload : BaseAPI
{
	public ApiUserLogUpload(GameObject gameObject)
		: base(gameObject)
	{
	}

	public void Request(int type, string levelId)
	{
		HttpClientBuilder httpClientBuilder = new HttpClientBuilder().Path("counter/upload").Param("id", levelId).Param("type", type)
			.Method(HttpMethod.Get);
		UserInfo loginUserInfo = LoginHelper.GetLoginUserInfo();
		if (loginUserInfo != null)
		{
			httpClientBuilder.Param("userId", loginUserInfo.Id);
		}
		SendRequest(httpClientBuilder);
	}
}
