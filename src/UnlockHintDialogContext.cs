using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Carries an optional callback for when a hint is unlocked.
/// </summary>
public class UnlockHintDialogContext : DialogContext
{
    public Action OnHintUnlocked { get; set; }
}
