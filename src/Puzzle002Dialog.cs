/*
 * Runs a tabbed puzzle: each button shows its matching panel and hides the rest. Completion is
 * signalled from outside through a shared PuzzleCompleteTrigger, which this dialog subscribes to
 * on Show and leaves when destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Puzzle002Dialog : PuzzleDialog
{
    [SerializeField]
    private PuzzleCompleteTrigger completeTrigger;

    [SerializeField]
    private Sprite normalSprite;

    [SerializeField]
    private Sprite selectedSprite;

    [SerializeField]
    private Button[] buttons;

    [SerializeField]
    private CanvasGroup[] puzzleItems;

    public override void Show()
    {
        base.Show();
        completeTrigger.RegisterCompleteCallback(ShowComplete);
        for (var i = 0; i < buttons.Length; i++)
        {
            var button = buttons[i];
            // Copies the loop index so each listener selects its own tab rather than the final
            // loop value.
            var index = i;
            button.onClick.AddListener(() =>
            {
                Select(index);
            });
        }
        Select(0);
    }

    private void OnDestroy()
    {
        completeTrigger.UnregisterCompleteCallback(ShowComplete);
    }

    private void Select(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            Button button = buttons[i];
            if (i == index)
            {
                button.image.sprite = selectedSprite;
                // puzzleItems is indexed by button position, so it needs at least as many entries
                // as buttons; the chosen panel fades in over 0.1 s while the others vanish at
                // once.
                puzzleItems[i].DOFade(1, 0.1f);
            }
            else
            {
                button.image.sprite = normalSprite;
                puzzleItems[i].alpha = 0;
            }
        }
    }
}
