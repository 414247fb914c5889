/*
 * OK asks the platform for notification permission, then closes the dialog.
 */
using UnityEngine;

public class NotificationGuideGiftDialog: Dialog
{
    public void OnOKButtonClicked()
    {
        PlatformUtils.RequestNotification();
        Close();
    }
}
