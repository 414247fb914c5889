/*
 * Shows a gift reminder. When a context is present with isShowDesc set, the message reads "Limit:
 * N mins" from freeTime; otherwise the message label is hidden.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GiftRemindDialog : Dialog<GiftRemindDialogContext>
{
    [SerializeField] private Image image;
    [SerializeField] private Text remindText;
    [SerializeField] private Text messageText;
    [SerializeField] private Text btnText;

    [SerializeField] private Transform dialogContainer;

    [SerializeField] public Button claimBtn;


    private Sequence tweener;

    public override void Show()
    {
        base.Show();

        if (dialogContext != null && dialogContext.isShowDesc)
        {
            messageText.text = string.Format("Limit: {0} mins", dialogContext.freeTime);
        }
        else
        {
            messageText.gameObject.SetActive(false);
        }
    }
}
