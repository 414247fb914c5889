/*
 * Keeps two per-user lists of level ids, likes and play history, both in memory and as JSON arrays
 * under the app's persistent data folder. The singleton's constructor loads both files, and each
 * new id is appended to its list before the whole file is rewritten. Each list is capped at
 * MAX_NUM entries by dropping the oldest. The Upload variants also send the id through
 * ApiUserLogUpload, with a numeric code.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class UserFav {
    public const string DIR = "UserFav";
    public const string HISTORY = "history";
    public const string LIKES = "likes";
    public const int MAX_NUM = 200;

    private static UserFav instance;

    public static UserFav Instance {
        get {
            if (instance == null) {
                instance = new UserFav();
            }
            return instance;
        }
    }

    private List<string> historyList = new List<string>();
    private List<string> likeList = new List<string>();

    private string persistentDataPath;

    private UserFav() {
        persistentDataPath = Application.persistentDataPath;

        Restore(likeList, GetLikesFile());
        Restore(historyList, GetHistoryFile());
    }

    /// <summary>
    /// Loads only into an empty list; a missing file leaves the list empty.
    /// </summary>
    private void Restore(List<string> levelList, string file) {
        if (levelList == null || levelList.Count == 0) {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(file);
            if (!fileInfo.Exists) {
                return;
            }
            JSONNode json = JSONNode.LoadFromFile(fileInfo.FullName);
            if (json != null) {
                JSONArray jsonArray = json.AsArray;
                for (int i = 0; i < jsonArray.Count; i++) {
                    levelList.Add(jsonArray[i]);
                }
            }
        }
    }

    public List<string> GetPlayHistory(int num) {
        return GetList(historyList, num);
    }

    public List<string> GetLikes(int num) {
        return GetList(likeList, num);
    }

    public void SavePlayHistoryAndUpload(string levelId, GameObject gameObject) {
        SavePlayHistory(levelId);
        ApiUserLogUpload api = new ApiUserLogUpload(gameObject);
        api.Request(2, levelId);
    }

    public void SavePlayHistory(string levelId) {
        SaveList(historyList, levelId, GetHistoryFile());
    }

    public void SaveLikesAndUpload(string levelId, GameObject gameObject) {
        SaveLikes(levelId);
        ApiUserLogUpload api = new ApiUserLogUpload(gameObject);
        api.Request(1, levelId);
    }

    public void SaveLikes(string levelId) {
        SaveList(likeList, levelId, GetLikesFile());
    }

    /// <summary>
    /// Returns the first num ids, which are the oldest because new ids are appended. When num
    /// covers the whole list, the stored list itself is returned rather than a range.
    /// </summary>
    public List<string> GetList(List<string> levelList, int num) {
        if (levelList != null && levelList.Count > 0 && levelList.Count > num) {
            return levelList.GetRange(0, num);
        } else {
            return levelList;
        }
    }

    public void SaveList(List<string> levelList, string levelId, string file) {
        // Creates the folder only before the first entry is stored.
        if (levelList == null || levelList.Count == 0) {
            MakeDir();
        }
        // A duplicate id returns early, leaving both the order and the file unchanged.
        if (!levelList.Contains(levelId)) {
            if (levelList.Count >= MAX_NUM) {
                // Keeps the newest MAX_NUM - 1 entries so that the new id brings the count to
                // MAX_NUM; for example, 200 entries give start 1, which keeps 199.
                int start = levelList.Count - MAX_NUM + 1;
                List<string> range = levelList.GetRange(start, levelList.Count - start);
                levelList.Clear();
                levelList.AddRange(range);
            }
            levelList.Add(levelId);
        } else {
            return;
        }
        JSONArray json = new JSONArray();
        foreach (var item in levelList) {
            json.Add(item);
        }
        // Rewrites the whole file with the full list on every save.
        json.SaveToFile(file);
    }

    public string GetDir() {
        return persistentDataPath + "/" + DIR;
    }

    public string GetHistoryFile() {
        return GetDir() + "/" + HISTORY;
    }

    public string GetLikesFile() {
        return GetDir() + "/" + LIKES;
    }

    public void MakeDir() {
        // Creates the UserFav folder if it does not exist.
        var info = new DirectoryInfo(GetDir());
        if (!info.Exists) {
            info.Create();
        }
    }

    public bool IsLike(string levelId) {
        return likeList.Contains(levelId);
    }
}
