/*
 * Stores HTTP response strings as files under HttpCache in the persistent data folder, one per
 * key, plus an index file "dic" that maps each key to its expiry timestamp. The lazily created
 * singleton loads the index once. SaveCache writes the data and then rewrites the whole index.
 * ReadCache returns data only while its key is listed and unexpired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SimpleJSON;
using UnityEngine;
using Utils;

public class SimpleCache
{
	public const int DEFAULT_CACHE_TIME = 2592000;

	public const string DIR = "HttpCache";

	public const string CACHE_FILE_DIC = "dic";

	public const int MAX_CACHE_FILE = 1000;

	private static SimpleCache instance;

	private Dictionary<string, int> cacheFileDic = new Dictionary<string, int>();

	private bool isSaved;

	public static SimpleCache Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SimpleCache();
			}
			return instance;
		}
	}

	private SimpleCache()
	{
		FileInfo fileInfo = new FileInfo(GetDicFile());
		if (fileInfo.Exists)
		{
			// A missing file or missing "caches" object leaves the index empty.
			JSONNode caches = JSONNode.LoadFromFile(fileInfo.FullName)["caches"];
			if (caches != null)
			{
				foreach (KeyValuePair<string, JSONNode> item in (JSONObject)caches)
				{
					cacheFileDic.Add(item.Key, item.Value);
				}
			}
		}
	}

	private static string GetDicFile()
	{
		return Application.persistentDataPath + "/HttpCache/" + "dic";
	}

	public static string GetCacheFile(string key)
	{
		return Application.persistentDataPath + "/HttpCache/" + GetCacheFileName(key);
	}

	/// <summary>
	/// The file name is the key in Base64, its '/' as '_' so the file stays in the folder: "ab"
	/// becomes "YWI=".
	/// </summary>
	public static string GetCacheFileName(string key)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(key)).Replace('/', '_');
	}

	private void Save(string key, string data)
	{
		WriteString(GetCacheFile(key), data);
		// The index is rebuilt from memory on every save, so keys evicted by LruClear drop out of
		// the file here.
		JSONNode index = new JSONObject();
		JSONNode caches = new JSONObject();
		foreach (KeyValuePair<string, int> entry in cacheFileDic)
		{
			caches.Add(entry.Key, entry.Value);
		}
		index.Add("caches", caches);
		index.SaveToFile(GetDicFile());
	}

	public void SaveCache(string key, string data)
	{
		SaveCache(key, data, DEFAULT_CACHE_TIME);
	}

	public void SaveCache(string key, string data, int expired)
	{
		isSaved = false;
		// Eviction runs before the new key is added and removes at most one entry, and only when
		// more than 1000 are held, so the count can settle at 1001.
		LruClear();
		if (cacheFileDic.ContainsKey(key))
		{
			cacheFileDic.Remove(key);
		}
		// The existing key is removed first because Dictionary.Add throws on duplicates. With now
		// = 1000 and expired = 600, the stored expiry is 1600.
		cacheFileDic.Add(key, TimeUtil.GetCurrentUnixTimeStamp() + expired);
		Save(key, data);
		isSaved = true;
	}

	public string ReadCache(string key)
	{
		if (isCacheExpiredOrNotExit(key))
		{
			Debug.Log("Cache is expired or not exit!");
			return null;
		}
		return ReadString(GetCacheFile(key));
	}

	public bool isCacheExpiredOrNotExit(string key)
	{
		if (!cacheFileDic.ContainsKey(key))
		{
			return true;
		}
		int expiry = cacheFileDic[key];
		// The comparison is strict, so an entry still reads as live when the timestamp equals its
		// expiry.
		return TimeUtil.GetCurrentUnixTimeStamp() > expiry;
	}

	private void LruClear()
	{
		if (cacheFileDic.Count > MAX_CACHE_FILE)
		{
			// Chooses the entry with the smallest expiry timestamp.
			string oldestKey = cacheFileDic.OrderBy((KeyValuePair<string, int> x) => x.Value).First().Key;
			cacheFileDic.Remove(oldestKey);
			new FileInfo(GetCacheFile(oldestKey)).Delete();
		}
	}

	private void WriteString(string path, string data)
	{
		DirectoryInfo directoryInfo = new DirectoryInfo(Application.persistentDataPath + "/" + "HttpCache");
		if (!directoryInfo.Exists)
		{
			directoryInfo.Create();
		}
		StreamWriter streamWriter = new StreamWriter(path);
		// WriteLine appends a line terminator, so ReadString returns the data followed by it.
		streamWriter.WriteLine(data);
		streamWriter.Close();
	}

	private string ReadString(string path)
	{
		FileInfo fileInfo = new FileInfo(path);
		if (!fileInfo.Exists)
		{
			return null;
		}
		StreamReader streamReader = new StreamReader(path);
		string data = streamReader.ReadToEnd();
		streamReader.Close();
		Debug.Log(data);
		return data;
	}
}
