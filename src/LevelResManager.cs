/*
 * Loads one level config: the built-in resource for level 1 when nothing was saved, otherwise the
 * saved file under GenLevels, falling back to a random file there when that one is gone.
 */
using UnityEngine;
using System.IO;
using SimpleJSON;

public class LevelResManager
{

	public static string GetSavePath()
	{
		return ResDownloadManager.persistentDataPath+"/GenLevels";
	}
	public static string lastSavedLevel;
	public LevelResConfig LoadLevelConfig()
	{
		Stream stream=null;
		if (lastSavedLevel == null) {
			int levelId = 1;
			
			TextAsset textAsset=Resources.Load(string.Format("Battle/Levels/{0}",levelId)) as TextAsset;
			stream = new MemoryStream(textAsset.bytes);
		} else {
			var fi = new FileInfo (GetSavePath () + "/" + lastSavedLevel);
			// If the folder is missing or empty, fi still points at the missing file and OpenRead
			// throws.
			if (!fi.Exists) {
				var di = new DirectoryInfo (GetSavePath ());
				if (di.Exists) {
					var files = di.GetFiles ();
					if (files.Length > 0) {
						var index = UnityEngine.Random.Range (0, files.Length);
						fi = files [index];
					}
				}
			}
			stream = fi.OpenRead ();
		}
		var node = JSONNode.LoadFromStream (stream);
		var config=LevelResConfig.Parse (node);
		// The id is always set to "1", whatever file was read; a file Parse rejects gives null.
		if (config != null)
			config.LevelId = "1";
		return config;

	}

}
