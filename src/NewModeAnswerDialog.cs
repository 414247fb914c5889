/*
 * Runs a dialog that pairs an instantiated answer prefab with one line of answer text from the
 * level info. Show spawns the prefab into the container, keeps its AnswerController and resets the
 * text index. Each Next click steps the controller and, only when the controller reports a step,
 * advances the text index with wrap-around and refreshes the buttons and text.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewModeAnswerDialogContext : DialogContext {
    public NewModeLevelInfo LevelInfo { get; private set; }
    public GameObject AnswerPrefab { get; private set; }

    public NewModeAnswerDialogContext(NewModeLevelInfo levelInfo, GameObject answerPrefab) : base(null) {
        this.LevelInfo = levelInfo;
        AnswerPrefab = answerPrefab;
    }
}

public class NewModeAnswerDialog : Dialog<NewModeAnswerDialogContext> {
    public RectTransform answerContainer;

    public GameObject answerButton;
    public GameObject answerButton_2;
    public GameObject nextBtn;
    public Text answerText;

    #region Unity Lifecycle

    private AnswerController answerController;
    int startIndex = 0;

    public override void Show() {
        base.Show();

        // Without a prefab the controller stays null, so OnNextClick never advances anything.
        if (dialogContext.AnswerPrefab != null) {
            GameObject answerItem = Instantiate(dialogContext.AnswerPrefab, answerContainer);
            if (answerItem != null) {
                answerController = answerItem.GetComponent<AnswerController>();
            }
        }

        startIndex = 0;

        SetAnswerText();
    }

    public void SetAnswerText() {
        // A null or empty text list, or an index past its end, hides both answer buttons and the
        // next button instead of showing text.
        if (dialogContext.LevelInfo.AnswerText != null && dialogContext.LevelInfo.AnswerText.Length > 0 &&
            startIndex < dialogContext.LevelInfo.AnswerText.Length) {
            answerButton.SetActive(true);
            answerButton_2.SetActive(true);
            answerText.text = dialogContext.LevelInfo.AnswerText[startIndex];
            nextBtn.SetActive(true);
        }
        else {
            answerButton.SetActive(false);
            answerButton_2.SetActive(false);
            nextBtn.SetActive(false);
        }
    }

    #endregion

    protected override float GetBackgroundAlpha() {
        return 0.6f;
    }


    public void OnNextClick() {
        // The text index wraps to 0 just as the controller's index does. With 3 texts, index 2
        // goes to 3 and then back to 0.
        if (answerController != null && answerController.nextAnswer()) {
            startIndex++;
            if (dialogContext.LevelInfo.AnswerText == null || startIndex >= dialogContext.LevelInfo.AnswerText.Length) {
                startIndex = 0;
            }

            SetAnswerText();
        }
    }

    public void OnCloseClick() {
        Close();
    }


    #region back event handler

    protected override bool HandleBackEvent() {
        Close();
        return true;
    }

    #endregion
}
