/*
 * Drives a progress track made of frame segments, one per level's difference count, and slides the
 * player and robot markers along it. Init assigns the counts to the frames. Both position methods
 * add the full widths of the segments already passed to a partial width inside the current one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BattlePerformer : MonoBehaviour
{
    [SerializeField] private HorizontalLayoutGroup horizontalLayoutGroup;
    [SerializeField] private List<BattleFrameItem> frameItemList;
    [SerializeField] private BattleUserItem userSelf;
    [SerializeField] private List<BattleUserItem> robots;

    private List<int> diffCountList;

    public void Init(List<int> diffCountList)
    {
        this.diffCountList = diffCountList;

        for (int i = 0; i < frameItemList.Count; i++)
        {
            var item = frameItemList[i];

            // The last used frame gets its count without a mark, and frames past the list are
            // hidden and set to zero slots.
            if (i == diffCountList.Count - 1)
            {
                item.gameObject.SetActive(true);
                item.Init(diffCountList[i], false);
                continue;
            }

            if (i < diffCountList.Count)
            {
                item.gameObject.SetActive(true);
                item.Init(diffCountList[i], true);
                continue;
            }

            item.gameObject.SetActive(false);
            item.Init(0, false);
        }
    }

    public void SetBattleUserPos(int levelIndex, int posIndex)
    {
        float posX = 0;

        for (int i = 0; i < frameItemList.Count; i++)
        {
            var frameItem = frameItemList[i];

            if (i < levelIndex)
            {
                posX += frameItem.GetWidthTotal();
            }
            else if (i == levelIndex)
            {
                posX += frameItem.GetWidthByCount(posIndex);
            }
        }

        userSelf.SetPos(posX);
    }

    public void RobotAction(OnlineBatterRobot robot)
    {
        robots[robot.Order].SetPos(GetMoveWidth(robot));
    }

    private float GetMoveWidth(OnlineBatterRobot robot)
    {
        // Example: counts [3, 5] and 4 matched. Since 4 > 3, frame 0's full width is added and 1
        // remains, then one slot of frame 1 is added. A count equal to a frame's size stays in
        // that frame and fills it.
        int matchedCount = robot.MatchedCount;
        float moveWidth = 0;

        for (int i = 0; i < diffCountList.Count; i++)
        {
            int diffCount = diffCountList[i];

            if (matchedCount > diffCount)
            {
                matchedCount -= diffCount;
                moveWidth += frameItemList[i].GetWidthTotal();
                continue;
            }

            moveWidth += frameItemList[i].GetWidthByCount(matchedCount);
            break;
        }

        return moveWidth;
    }
}
