/*
 * Sends a cached GET to user/match with a fixed userId of "1".
 */
using UnityEngine;

public class ApiMatch : BaseAPI
{
	public ApiMatch(GameObject gameObject)
		: base(gameObject)
	{
		IsSaveCache = true;
	}

	public void Request()
	{
		HttpClientBuilder request = new HttpClientBuilder().Path("user/match").Param("userId", "1").Method(HttpMethod.Get);
		SendRequest(request);
	}
}
