/*
 * Shows one frame item per count and turns a level and position into an x offset for the user
 * marker, built from those items' widths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleFrame : MonoBehaviour {   
    [SerializeField] private HorizontalLayoutGroup horizontalLayoutGroup;
    [SerializeField] private List<BattleFrameItem> frameItemList;
    [SerializeField] private BattleUserItem userSelf;

    public void Init(List<int> diffCountList) {
        for (var i = 0; i < frameItemList.Count; i++) {
            var battleFrameItem = frameItemList[i];
            // The last count gets false as its second argument. For example, counts [3,5,2] give
            // items 0 and 1 Init(count) and item 2 Init(2, false), while items 3 onward are hidden
            // with Init(0, false).
            if (i == diffCountList.Count - 1) {
                battleFrameItem.gameObject.SetActive(true);       
                battleFrameItem.Init(diffCountList[i], false); 
            } else if (i < diffCountList.Count) {
                battleFrameItem.gameObject.SetActive(true);                       
                battleFrameItem.Init(diffCountList[i]);                     
            } else {
                battleFrameItem.gameObject.SetActive(false);
                battleFrameItem.Init(0, false);
            }
        }              
    }

    public void SetBattleUserPos(int levelIndex, int posIndex) {
        var xPos = 0f;
        for (var i = 0; i < frameItemList.Count; i++) {
            var battleFrameItem = frameItemList[i];
            // For example, levelIndex 2 sums the full widths of items 0 and 1, then adds item 2's
            // width up to posIndex; later items add nothing.
            if (i < levelIndex) {
                xPos += battleFrameItem.GetWidthTotal();
            } else if (i == levelIndex) {
                xPos += battleFrameItem.GetWidthByCount(posIndex);
            }
        }

        userSelf.SetPos(xPos);
    }
}
