/*
 * Confirms leaving the app: Quit calls Application.Quit and Back closes the dialog. The Close
 * override logs "Exit_close" for every close not started by the Back button.
 */
using UnityEngine;

/// <summary>
/// Quit dialog, confirm user wants to quit game.
/// </summary>
public class QuitDialog : Dialog {

    public AnimatedButton btnQuit;
    public AnimatedButton btnBack;

    /// <summary>
    /// Set before Close in OnBackClick, so the override can tell the Back button apart from other
    /// closes.
    /// </summary>
    bool isBackClicked = false;
    public override void Show() {
        base.Show();
        btnQuit.onClick.AddListener(OnQuitClick);
        btnBack.onClick.AddListener(OnBackClick);
    }

    private void OnDestroy() {
        btnQuit.onClick.RemoveListener(OnQuitClick);
        btnBack.onClick.RemoveListener(OnBackClick);
    }

    void OnQuitClick() {
        Application.Quit();
        FirebaseAnalyticsUtil.recordUserBehavior("Exit_yes");
    }

    void OnBackClick() {
        isBackClicked = true;
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Exit_no");
    }

    public override void Close() {
        base.Close();
        if (!isBackClicked) {
            FirebaseAnalyticsUtil.recordUserBehavior("Exit_close");
        }

    }
}
