using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// A value type, so copies in the lists and cells are independent of each other.
/// </summary>
public struct PhotoFeedModel
{
	public string LevelID { get; set; }

	public string PreviewImage1URL { get; set; }

	public string LevelImage1URL { get; set; }

	public string LevelImage2URL { get; set; }

	public string AuthorID { get; set; }

	public string AuthorName { get; set; }

	public string AvatarImageURL { get; set; }

	public int LikeCount { get; set; }

	public int PlayCount { get; set; }

	public static List<PhotoFeedModel> CreateModelList(JSONNode node)
	{
		List<PhotoFeedModel> list = new List<PhotoFeedModel>();
		JSONArray asArray = node.AsArray;
		for (int i = 0; i < asArray.Count; i++)
		{
			list.Add(CreateModel(asArray[i]));
		}
		return list;
	}

	/// <summary>
	/// Reads from the "user" and "level" objects. Keys that are missing give SimpleJSON's default
	/// values.
	/// </summary>
	public static PhotoFeedModel CreateModel(JSONNode node)
	{
		JSONNode jSONNode = node["user"];
		JSONNode jSONNode2 = node["level"];
		return new PhotoFeedModel
		{
			LevelID = jSONNode2["levelId"],
			PreviewImage1URL = jSONNode2["previewUrl"],
			AuthorID = jSONNode["userId"],
			AuthorName = jSONNode["userNick"],
			AvatarImageURL = jSONNode["profileUrl"],
			LikeCount = jSONNode2["likeCount"],
			PlayCount = jSONNode2["playCount"]
		};
	}
}
