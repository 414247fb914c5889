/*
 * Fetches several levels in one cached GET with their IDs joined by commas, so ["7","9"] goes out
 * as id=7,9.
 */
using System.Collections.Generic;
using UnityEngine;

public class ApiPlayListInfo : BaseAPI
{
	public ApiPlayListInfo(GameObject gameObject)
		: base(gameObject)
	{
		IsSaveCache = true;
		Expired = 86400;
	}

	public void Request(List<string> ids)
	{
		HttpClientBuilder request = new HttpClientBuilder().Path("level/levelLists").Param("id", string.Join(",", ids.ToArray())).Method(HttpMethod.Get);
		SendRequest(request);
	}
}
