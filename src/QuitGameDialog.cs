/*
 * Confirms leaving a level at the cost of one heart. Confirming consumes a heart and then goes to
 * the level list or home according to TargetAction; cancel and close only log and close. Every
 * close fires GameResumeEvent.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class QuitGameDialogContext: DialogContext {
    public QuitGameTargetType TargetAction { get; set; }
}

public class QuitGameDialog: Dialog<QuitGameDialogContext> {

    /// <summary>
    /// 确认退出
    /// </summary>
    public void OnQuitGameClick() {
        // The heart is consumed before navigating, and the dialog is not closed here.
        WalletManager.Instance.ConsumeHeart();
        // Any TargetAction other than GoToList, GoHome included, goes home.
        if (dialogContext.TargetAction == QuitGameTargetType.GoToList ) {
            SceneNavigator.GotoLevelList();
        } else {
            SceneNavigator.GoHome();
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Lose_live_quit");
    }

    /// <summary>
    /// 取消退出
    /// </summary>
    public void OnCancleClicked() {
        FirebaseAnalyticsUtil.recordUserBehavior("Lose_live_cancel");
        Close();
    }

    public void OnCloseClicked() {
        FirebaseAnalyticsUtil.recordUserBehavior("Lose_live_close");
        Close();
    }

    public override void Close() => base.Close(() => { GameEvents.GameResumeEvent.Invoke();});
}
