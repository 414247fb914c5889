/*
 * Code-lock minigame. Each digit wheel reports changes into responseDic, and every change rebuilds
 * the code and compares it with ANSWER_LETTER. A match hides the lock and shows the door, and
 * clicking the paper finishes the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WardrobeCodeDialog : CMiniGameDialog
{
    [SerializeField]
    private GameObject codeFrame;

    [SerializeField]
    private GameObject door;

    [SerializeField]
    private List<WardrobeCodeOptions> optionList;

    private readonly Dictionary<int, int> responseDic = new Dictionary<int, int>();

    private const string ANSWER_LETTER = "0631";

    protected override void ReadyPlay()
    {
        base.ReadyPlay();
        responseDic.Clear();

        codeFrame.SetActive(true);
        door.SetActive(false);
        // init options
        for (int i = 0; i < optionList.Count; i++)
        {
            WardrobeCodeOptions option = optionList[i];
            // A per-iteration copy, so each closure records its own wheel's slot.
            int index = i;
            option.Init(0, number =>
            {
                responseDic[index] = number;
                CheckFinish();
            });
        }
    }

    private void CheckFinish()
    {
        string code = null;
        for (int i = 0; i < optionList.Count; i++)
        {
            int number;
            // Appending an int to a string adds its digits, and unset wheels count as 0. Example:
            // wheels set to 0, 6, 3 and 1 give "0631".
            code += responseDic.TryGetValue(i, out number) ? number : 0;
        }
        if (ANSWER_LETTER.Equals(code))
        {
            codeFrame.SetActive(false);
            door.SetActive(true);
        }
    }

    public void OnClickPaper()
    {
        GameFinish();
    }
}
