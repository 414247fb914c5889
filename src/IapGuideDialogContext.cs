/*
 * Holds the source label, payable unit and callback for a purchase guide, all set in the
 * constructor.
 */
using System;
using UnityEngine;

public class IapGuideDialogContext : DialogContext
{
    public string Source { get; private set; }
    public PayableUnit PayableUnit { get; private set; }

    public System.Action callback;


    public IapGuideDialogContext(string source, PayableUnit payableUnit, System.Action action) : base(null)
    {
        Source = source;
        PayableUnit = payableUnit;
        callback = action;
    }
}
