/*
 * Shows the "LoadingPanel" dialog in one of two ways: as a timed overlay that closes itself after
 * dismissTime seconds and then runs a callback, or as one shared panel kept in a static field
 * between StartLoading and EndLoading. The back key is swallowed while either is up.
 */
using System.Collections;
using UnityEngine;

public class LoadingDialog : Dialog {
  /// <summary>
  /// Only StartLoading and EndLoading use this; panels opened through ShowDialog are not stored
  /// here, so EndLoading never closes them.
  /// </summary>
  private static LoadingDialog loadingPanel;

  public static void ShowDialog(float dismissTime, System.Action dismissCallback) {
    ((LoadingDialog)DialogUtil.ShowDialog("LoadingPanel")).StartAutoDismiss(dismissTime, dismissCallback);
  }

  public static void StartLoading() {
    // A second StartLoading while a panel is held opens nothing new.
    if (loadingPanel != null) {
      return;
    }
    loadingPanel = ((LoadingDialog)DialogUtil.ShowDialog("LoadingPanel"));
  }

  public static void EndLoading(bool atOnce = false) {
    if (loadingPanel != null) {
      // If set at once，will use immediate delete method
      if (atOnce) {
        GameObject.Destroy(loadingPanel.gameObject);
        loadingPanel = null;
      } else {
        loadingPanel.Close();
        loadingPanel = null;
      }
    }
  }

  /// <summary>
  /// Reports the back event as handled without closing the panel.
  /// </summary>
  protected override bool HandleBackEvent() {
    return true;
  }

  private void StartAutoDismiss(float dismissTime, System.Action dismissCallback) {
    StartCoroutine(AutoDismiss(dismissTime, dismissCallback));
  }

  IEnumerator AutoDismiss(float dismissTime, System.Action dismissCallback) {
    yield return new WaitForSeconds(dismissTime);
    Close();
    dismissCallback?.Invoke();
  }
}
