/*
 * Runs a phone keypad puzzle: each press appends a digit, and a full-length entry is compared with
 * the passcode. A match fades the phone out and the clue in, then signals the shared complete
 * trigger; a miss clears the entry, and the dot row is redrawn after every press.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PuzzlePhone : MonoBehaviour
{
    [SerializeField]
    private Image clueImage;

    [SerializeField]
    private CanvasGroup phoneCanvasGroup;

    [SerializeField]
    private Sprite dotEmpty;

    [SerializeField]
    private Sprite dot;

    [SerializeField]
    private Image[] codeImages;

    [SerializeField]
    private Button[] numButtons;

    [SerializeField]
    private PuzzleCompleteTrigger completeTrigger;

    string input = string.Empty;
    string passcode = "5225";

    private bool isWin;
    
    void Start()
    {
        for (int i = 0; i < numButtons.Length; i++)
        {
            var button = numButtons[i];
            // Button order maps to digits 1 to 9 then 0: index 0 gives 1, index 8 gives 9, and
            // index 9 gives (9 + 1) % 10 = 0.
            int digit = (i + 1) % 10;
            button.onClick.AddListener(delegate
            {
                if (isWin)
                {
                    return;
                }

                input += digit;

                // Wrong entries are cleared here, so input never grows past the passcode length;
                // four presses that do not match reset it to empty, and every dot shows empty.
                if (input.Length >= passcode.Length)
                {
                    if (input == passcode)
                    {
                        isWin = true;
                        phoneCanvasGroup.DOFade(0, 0.25f);
                        clueImage.DOFade(1, 0.25f).SetDelay(0.1f).OnComplete(() =>
                        {
                            completeTrigger.NotifyComplete();
                        });
                    }
                    else
                    {
                        input = "";
                    }
                }

                AdjustInput();
            });
        }
    }
    
    private void AdjustInput()
    {
        int inputLength = string.IsNullOrEmpty(input) ? 0 : input.Length;
        for (int i = 0; i < codeImages.Length; i++)
        {
            codeImages[i].sprite = i < inputLength ? dot : dotEmpty;
        }
    }
}
