/*
 * A value type describing one feed entry, built from JSON with SimpleJSON.
 */
using System.Collections.Generic;
using SimpleJSON;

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

	/// <summary>
	/// Builds one model per array element, in order.
	/// </summary>
	public static List<PhotoFeedModel> CreateModelList(JSONNode node)
	{
		List<PhotoFeedModel> list = new List<PhotoFeedModel>();
		JSONArray items = node.AsArray;
		for (int i = 0; i < items.Count; i++)
		{
			list.Add(CreateModel(items[i]));
		}
		return list;
	}

	public static PhotoFeedModel CreateModel(JSONNode node)
	{
		// Level fields come from the level object and author fields from the user object; the
		// counts rely on SimpleJSON's implicit conversion to int.
		JSONNode user = node["user"];
		JSONNode level = node["level"];
		return new PhotoFeedModel
		{
			LevelID = level["levelId"],
			PreviewImage1URL = level["previewUrl"],
			AuthorID = user["userId"],
			AuthorName = user["userNick"],
			AvatarImageURL = user["profileUrl"],
			LikeCount = level["likeCount"],
			PlayCount = level["playCount"]
		};
	}
}
