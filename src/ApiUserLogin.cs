using SimpleJSON;
using UnityEngine;

public class ApiUserLogin : BaseAPI
{
	public ApiUserLogin(GameObject gameObject)
		: base(gameObject)
	{
	}

	public void Request(UserInfo userInfo)
	{
		HttpClientBuilder request = new HttpClientBuilder().Method(HttpMethod.Post).Path("user/login").Body(ConvertBody(userInfo))
			.ContentType("application/json");
		SendRequest(request);
	}

	/// <summary>
	/// Builds the login JSON body. AuthType is sent as its integer value, not its name.
	/// </summary>
	public static string ConvertBody(UserInfo userInfo)
	{
		JSONNode jSONNode = new JSONObject();
		jSONNode.Add("authType", (int)userInfo.AuthType);
		jSONNode.Add("uniqId", userInfo.ThirdPartyUserId);
		jSONNode.Add("firstName", userInfo.FirstName);
		jSONNode.Add("lastName", userInfo.LastName);
		jSONNode.Add("profileUrl", userInfo.Picture);
		jSONNode.Add("email", userInfo.Email);
		Debug.Log("Upload body:" + jSONNode.ToString());
		return jSONNode.ToString();
	}
}
