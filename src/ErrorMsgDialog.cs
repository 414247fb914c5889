/*
 * Shows a text message: ShowMsg builds the context, and Show copies Msg into the label.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ErrorMsgDialogContext : DialogContext
{
    public string Msg { get; set; }
    public ErrorMsgDialogContext() : base(null)
    {
    }
}

public class ErrorMsgDialog : Dialog<ErrorMsgDialogContext>
{
    public Text txtMessage;
    public static void ShowMsg(string message)
    {
        DialogUtil.ShowDialogWithContext(
            "ErrorMsgDialog",
            new ErrorMsgDialogContext
            {
                Msg = message
            }
        );
    }

    public override void Show()
    {
        base.Show();

        txtMessage.text = dialogContext.Msg;
    }
}
