/*
 * Uploads a level as a multipart POST carrying the level config JSON and two images. Request only
 * sets the method and path and hands OnAsyncPost to the base as OnPost. The form parts, including
 * the file reads, are added in that callback, so AddPics must have set both paths before it runs.
 */
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using Utils;

public class ApiUploadLevel : BaseAPI
{
	private string pic1Path;

	private string pic2Path;

	private JSONArray levelConfig;

	private HttpClientBuilder httpClientBuilder;

	public ApiUploadLevel(GameObject gameObject, JSONArray levelConfig)
		: base(gameObject)
	{
		IsSaveCache = false;
		this.levelConfig = levelConfig;
	}

	public void AddPics(string pic1Path, string pic2Path)
	{
		this.pic1Path = pic1Path;
		this.pic2Path = pic2Path;
	}

	public void Request()
	{
		httpClientBuilder = new HttpClientBuilder().Method(HttpMethod.Post).Path("level/upload");
		base.OnPost = OnAsyncPost;
		SendRequest(httpClientBuilder);
	}

	private void OnAsyncPost()
	{
		int currentServerUnixTimeStamp = TimeUtil.GetCurrentServerUnixTimeStamp();
		// Upload users post under a random ID from LoginHelper.UploadUserIDs. Others use their
		// login ID, or "1" when logged out.
		httpClientBuilder.MultiPartBody(new MultipartFormDataSection("userId", LoginHelper.isUploadUser ? XiaoBian() : GetUserId()));
		// The content type comes from the file extension: jpe, jpeg, jpg and png have one, others
		// go with none.
		httpClientBuilder.MultiPartBody(new MultipartFormFileSection("file1", File.ReadAllBytes(pic1Path), new FileInfo(pic1Path).Name, ContentTypeUtil.GetFileContentType(pic1Path)));
		httpClientBuilder.MultiPartBody(new MultipartFormFileSection("file2", File.ReadAllBytes(pic2Path), new FileInfo(pic2Path).Name, ContentTypeUtil.GetFileContentType(pic2Path)));
		httpClientBuilder.MultiPartBody(new MultipartFormDataSection("ext", levelConfig.ToString()));
		// Only upload users add status "1" to the form.
		if (LoginHelper.isUploadUser)
		{
			httpClientBuilder.MultiPartBody(new MultipartFormDataSection("status", "1"));
		}
		// Logs how long building the form took, as the difference of two server timestamps.
		Debug.Log("duration:" + (TimeUtil.GetCurrentServerUnixTimeStamp() - currentServerUnixTimeStamp));
	}

	public static string XiaoBian()
	{
		// With int bounds, Random.Range excludes the upper bound, so the index stays inside the
		// list. The list must not be empty.
		int index = Random.Range(0, LoginHelper.UploadUserIDs.Count);
		return LoginHelper.UploadUserIDs[index];
	}

	public static string GetUserId()
	{
		UserInfo loginUserInfo = LoginHelper.GetLoginUserInfo();
		if (loginUserInfo == null)
		{
			return "1";
		}
		return loginUserInfo.Id;
	}
}
