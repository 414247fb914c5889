/*
 * Fetches details for a set of level IDs in one GET, sending them as a single comma-separated id
 * parameter.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ApiLevelList : BaseAPI
{
	public ApiLevelList(GameObject gameObject)
		: base(gameObject)
	{
	}

	public void Request(List<string> levelIdList)
	{
		// Joins the IDs with commas and no trailing separator: ["a","b","c"] gives "a,b,c", and an
		// empty list gives "".
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < levelIdList.Count; i++)
		{
			if (i > 0)
			{
				stringBuilder.Append(",");
			}
			stringBuilder.Append(levelIdList[i]);
		}
		UserInfo loginUserInfo = LoginHelper.GetLoginUserInfo();
		HttpClientBuilder request = new HttpClientBuilder().Path("level/localLists").Param("userId", (loginUserInfo != null) ? loginUserInfo.Id : "0").Param("id", stringBuilder.ToString()).Method(HttpMethod.Get);
		SendRequest(request);
	}
}
