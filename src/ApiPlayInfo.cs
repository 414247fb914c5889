/*
 * Fetches one level's details by id, with caching on and an Expired value of 86400 set on the
 * base.
 */
using UnityEngine;

public class ApiPlayInfo : BaseAPI
{
	public ApiPlayInfo(GameObject gameObject)
		: base(gameObject)
	{
		IsSaveCache = true;
		Expired = 86400;
	}

	public void Request(string id)
	{
		HttpClientBuilder request = new HttpClientBuilder().Path("level/details").Param("id", id).Method(HttpMethod.Get);
		SendRequest(request);
	}
}
