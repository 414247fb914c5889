/*
 * Collects the data for one built level in a LevelResConfig: two picture names and a list of point
 * pairs. It then turns that data into JSON, either saved as a file or with its "ext" array handed
 * back for upload.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class LevelGen
{
    private LevelResConfig levelResConfig;

    public LevelGen()
    {
        levelResConfig = new LevelResConfig();
        levelResConfig.Pictures = new List<string>();
        levelResConfig.ItemsPos = new List<LevelItemPos>();
    }

    /// <summary>
    /// Appends rather than replaces, so calling this twice leaves four entries.
    /// </summary>
    public void SetPictures(string firstPic, string secondPic)
    {
        Debug.Log("Set first:" + firstPic);
        Debug.Log("Set second:" + secondPic);
        levelResConfig.Pictures.Add(firstPic);
        levelResConfig.Pictures.Add(secondPic);
    }

    /// <summary>
    /// Each item holds two positions, pos then pos2; keep the returned object in order to remove it
    /// later.
    /// </summary>
    public LevelItemPos AddItem(Vector2 pos, Vector2 pos2)
    {
        var item = new LevelItemPos
        {
            Pos = new[]
            {
                pos, pos2
            }
        };
        levelResConfig.ItemsPos.Add(item);
        return item;
    }

    public bool RemoveItem(LevelItemPos levelItemPos)
    {
        // Returns false when the item is not in the list.
        return levelResConfig.ItemsPos.Remove(levelItemPos);
    }

    public void Save()
    {

        JSONNode json = LevelResConfig.ConvertToJson(levelResConfig);
        if(json == null)
            return;
        
        // These reads assume SetPictures has already run.
        Debug.Log("Save first:" + levelResConfig.Pictures[0]);
        Debug.Log("Save second:" + levelResConfig.Pictures[1]);
        Debug.Log("Save json:" + json);
        string path = LevelResManager.GetSavePath();
        // Files are named by the current server Unix timestamp, and that name is recorded in
        // lastSavedLevel.
        string fileName = Utils.TimeUtil.GetCurrentServerUnixTimeStamp() + ".json";
        json.SaveToFile(path + "/" + fileName);
        
        LevelResManager.lastSavedLevel = fileName;
    }

    public JSONArray GetUploadConfig()
    {
        JSONNode json = LevelResConfig.ConvertToJson(levelResConfig);
        if(json == null)
            return null;
        
        return json["ext"].AsArray;
    }

    public List<string> GetPictures()
    {
        // Returns the live list, so changes made by the caller alter what Save writes.
        return levelResConfig.Pictures;
    }


}
