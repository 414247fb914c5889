/*
 * Carries the chapter number and two optional callbacks into the chapter puzzle dialog. OnClose
 * fires when the dialog closes itself, and UpdateClueView fires after each clue slot refresh.
 */
using System;

public class ChapterPuzzleDialogContext : DialogContext
{
    public System.Action OnClose;

    public System.Action<Clue, int> UpdateClueView;

    /// <summary>
    /// Set only through the constructor.
    /// </summary>
    public int Chapter { get; private set; }

    public ChapterPuzzleDialogContext(int chapter, System.Action onClose = null, System.Action<Clue, int> updateClueView = null) : base(null)
    {
        Chapter = chapter;
        OnClose = onClose;
        UpdateClueView = updateClueView;
    }
}
