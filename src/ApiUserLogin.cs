/*
 * Logs in by POSTing the user's third-party identity to user/login as a JSON body.
 */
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

	public static string ConvertBody(UserInfo userInfo)
	{
		// Builds one flat JSON object. AuthType goes as its integer value, uniqId carries
		// ThirdPartyUserId and profileUrl carries Picture. The body is logged before it is
		// returned.
		JSONNode json = new JSONObject();
		json.Add("authType", (int)userInfo.AuthType);
		json.Add("uniqId", userInfo.ThirdPartyUserId);
		json.Add("firstName", userInfo.FirstName);
		json.Add("lastName", userInfo.LastName);
		json.Add("profileUrl", userInfo.Picture);
		json.Add("email", userInfo.Email);
		Debug.Log("Upload body:" + json.ToString());
		return json.ToString();
	}
}
