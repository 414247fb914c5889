/*
 * Counts video views per level for each GameMode in a static dictionary. The Instance getter
 * creates that dictionary on first access, with only a Common entry.
 */
using System.Collections.Generic;

public class UserBehaviour
{
    private static UserBehaviour instance;

    public static UserBehaviour Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UserBehaviour();
                // UserInfos is null until Instance has been read once, and any mode other than
                // Common has no entry, so indexing one throws KeyNotFoundException.
                UserInfos = new Dictionary<GameMode, UserBehabiourInfo>();
                UserInfos.Add(GameMode.Common, new UserBehabiourInfo());
            }

            return instance;
        }
    }

    public static Dictionary<GameMode, UserBehabiourInfo> UserInfos;

    public void Reset(GameMode mode = GameMode.Common)
    {
        UserInfos[mode].openShopCount = 0;
        UserInfos[mode].watchVideoCount = 0;
    }

    public void RecordWacthVideoCnt(int level, GameMode mode = GameMode.Common)
    {
        // Moving to a different level clears the counts first, so watchVideoCount covers only the
        // current level.
        if (level != UserInfos[mode].currentLevel)
        {
            Reset(mode);
        }

        UserInfos[mode].currentLevel = level;
        UserInfos[mode].watchVideoCount++;
    }

    public int GetLevelVideoCnt(GameMode mode = GameMode.Common)
    {
        return UserInfos[mode].watchVideoCount;
    }
}

public class UserBehabiourInfo
{
    public int currentLevel;
    public int watchVideoCount;
    public int openShopCount;
}
