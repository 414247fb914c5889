using System.Collections.Generic;
using System.IO;

public class ContentTypeUtil
{
	public static Dictionary<string, string> MimeTypes = new Dictionary<string, string>
	{
		{ "jpe", "image/jpeg" },
		{ "jpeg", "image/jpeg" },
		{ "jpg", "image/jpeg" },
		{ "png", "image/png" }
	};

	/// <summary>
	/// Maps a file's extension to a MIME type: "a.JPG" gives Extension ".JPG", then "JPG", then
	/// "jpg", then "image/jpeg".
	/// </summary>
	public static string GetFileContentType(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			// Null, empty or extension-less paths give "".
			return "";
		}
		FileInfo fileInfo = new FileInfo(path);
		if (string.IsNullOrEmpty(fileInfo.Extension))
		{
			return "";
		}
		string key = fileInfo.Extension.Split('.')[1];
		// Lowercasing makes the lookup case-insensitive. Keys are stored in lowercase; an extension
		// not among them gives "".
		return MimeTypes.TryGetValue(key.ToLower(), out string type) ? type : "";
	}
}
