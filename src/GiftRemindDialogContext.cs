/*
 * Context data for a gift reminder dialog; the one-argument constructor leaves freeTime at its
 * default of 0.
 */
using UnityEngine;

public class GiftRemindDialogContext : DialogContext
{
    public bool isShowDesc;
    public int freeTime;

    public GiftRemindDialogContext(bool isShowDesc, int freeTime) : base()
    {
        this.isShowDesc = isShowDesc;
        this.freeTime = freeTime;
    }

    public GiftRemindDialogContext(bool isShowDesc) : base()
    {
        this.isShowDesc = isShowDesc;
    }
}
