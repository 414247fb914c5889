/*
 * Collects feedback text and an optional name for a level. The name is saved in prefs and filled
 * in next time, and the text is sent only when it is non-empty. Every close resumes the game.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class FeedbackDialogContext : DialogContext
{
    public string LevelId { get; set; }

    public FeedbackDialogContext(string levelId) : base(null)
    {
        LevelId = levelId;
    }
}
public class FeedbackDialog : Dialog<FeedbackDialogContext>
{
    public InputField wordInputField;
    public InputField nameInputField;

    public override void Show()
    {
        base.Show();

        var name = CPlayerPrefs.GetString("feedback_input_name", null);
        if (!string.IsNullOrEmpty(name))
        {
            nameInputField.text = name;
        }
    }

    public void OnSubmitClicked()
    {
        var word = wordInputField.text;
        var name = nameInputField.text;

        if (IsInValid(name)) 
        {
            name = string.Empty;
        }

        // An empty name is saved as empty, and Show then leaves the field alone.
        CPlayerPrefs.SetString("feedback_input_name", name);
        CPlayerPrefs.Save();

        if (!IsInValid(word))
        {
            FeedbackUtils.Feedback(dialogContext.LevelId, name, word);
        }

        // The thank-you tip shows even when nothing was sent.
        Close();
        TipController.instance.ShowTip("Thank you for your feedback!");
    }

    private bool IsInValid(string text)
    {
        return string.IsNullOrEmpty(text);
    }

    public void OnCloseClick()
    {
        Close();

    }

    /// <summary>
    /// Overriding Close makes every close path raise GameResumeEvent.
    /// </summary>
    public override void Close()
    {
        base.Close(() => GameEvents.GameResumeEvent.Invoke());
    }
}
