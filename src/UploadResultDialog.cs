/*
 * Result dialog shown after a level upload. ShowResult puts the level id, the error text and a
 * retry callback into the context and opens the dialog. Each button closes the dialog first and
 * runs its action in the close callback. Share passes the level id to PlatformUtils.ShareContent
 * and returns to the battle main scene, close only returns there, and retry invokes the stored
 * callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UploadResultDialogContext : DialogContext
{
     public string LevelId { get; set; }
     public string ErrorMsg { get; set; }
     public Action OnRetry { get; set; }

     public UploadResultDialogContext() : base(null)
     {
     }
}

public class UploadResultDialog : Dialog<UploadResultDialogContext>
{
     public Button btnPlay;
     public Button btnShare;
     public Button btnRetry;
     public Text txtLevelId;

     public static void ShowResult(string levelId, string error, Action onRetry)
     {
          DialogUtil.ShowDialogWithContext<UploadResultDialogContext>("UploadResultDialog", new UploadResultDialogContext() { LevelId = levelId, ErrorMsg = error, OnRetry = onRetry }, null);
     }

     public override void Show()
     {
          base.Show();
     }

     public void OnShareClick()
     {
          Close(() =>
          {
               PlatformUtils.ShareContent(dialogContext.LevelId);
               SceneNavigator.GotoBattleMain();
          });
     }

     public void OnCloseClick()
     {
          Close(() =>
          {
               SceneNavigator.GotoBattleMain();
          });
     }

     public void OnRetryClick()
     {
          Close(() =>
          {
               // OnRetry is invoked as given to ShowResult; if the caller passed null, clicking
               // retry will throw here.
               dialogContext.OnRetry.Invoke();
          });
     }
}
