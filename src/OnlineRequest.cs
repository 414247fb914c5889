/*
 * Holds the online mode and a stack of level resource configs waiting to be used. Configs pushed
 * by SetLevelResConfig come back last-in, first-out from GetLevelResConfig. That method also moves
 * each config onto oldLevelResConfig, so Revert can put the most recent one back.
 */
using System;
using System.Collections.Generic;

public class OnlineRequest
{
    private OnlineType onlineType;

    private Stack<LevelResConfig> levelResConfigs;
    private Stack<LevelResConfig> oldLevelResConfig;

    public OnlineRequest()
    {
        levelResConfigs = new Stack<LevelResConfig>();
        oldLevelResConfig = new Stack<LevelResConfig>();
    }

    public void SetOnlineType(OnlineType type)
    {
        onlineType = type;
    }

    public OnlineType GetOnlineType()
    {
        return onlineType;
    }

    public void SetLevelResConfig(LevelResConfig config)
    {
        levelResConfigs.Push(config);
    }

    public LevelResConfig GetLevelResConfig()
    {
        if (levelResConfigs.Count > 0)
        {
            LevelResConfig config = levelResConfigs.Pop();
            oldLevelResConfig.Push(config);
			return config;
        }
        return null;
    }

    public void Revert()
    {
        // Requires an earlier GetLevelResConfig, because Stack.Pop on an empty stack throws
        // InvalidOperationException.
        levelResConfigs.Push(oldLevelResConfig.Pop());
    }

    public void Clear()
    {
        // Only pending configs are cleared; configs already taken stay available to Revert.
        levelResConfigs.Clear();
    }

    public int GetConfigPosCount()
    {
        int count = 0;
        // Counts item positions only across configs not yet taken; Stack enumeration starts from
        // the most recently pushed config.
        foreach (LevelResConfig item in levelResConfigs)
        {
            count += item.ItemsPos.Count;
        }
        return count;
    }

    public List<int> GetConfigPosCountList()
    {
        List<int> countList = new List<int>();
        foreach (LevelResConfig item in levelResConfigs)
        {
            countList.Add(item.ItemsPos.Count);
        }

        return countList;
    }
}
