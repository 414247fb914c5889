/*
 * MiniGameDialogContext carries the match state, the clue and the callbacks shared with the
 * dialog's caller. Show calls Complete when the game was already matched, which shows the clue
 * text and the OK button. Otherwise it calls ReadyPlay, which shows the game guide before
 * subclasses set up play. GameFinish marks the game matched, calls finishCallback and Complete,
 * and logs the event. Close calls closeCallBack and logs whether the clue was analysed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameDialogContext : DialogContext
{
    public bool isMatched;
    public Clue Clue;
    public Action finishCallback;
    public Action closeCallBack;
}

public class MiniGameDialog:Dialog<MiniGameDialogContext>
{
    [SerializeField] 
    protected Text titleTxt;
    [SerializeField]
    protected Button okBtn;
    
    public override void Show()
    {
        base.Show();
        if (dialogContext.isMatched)
        {
            Complete();
        }
        else
        {
            ReadyPlay();
        }
    }

    protected virtual void ReadyPlay()
    {
        if (titleTxt && dialogContext.Clue != null)
        {
            titleTxt.text = dialogContext.Clue.GameGuide;
        }
    }

    protected virtual void Complete()
    {
        if (titleTxt && dialogContext.Clue != null)
        {
            titleTxt.text = dialogContext.Clue.GetText();
        }

        if (okBtn)
        {
            okBtn.gameObject.SetActive(true);
        }
    }

    public override void Close()
    {
        base.Close();
        dialogContext.closeCallBack?.Invoke();
        FirebaseAnalyticsUtil.recordUserBehavior(ClueRecodeManager.IsClueAnalysed(dialogContext.Clue)? "find_clue_close_check":"find_clue_close_uncheck");
    }

    protected virtual void GameFinish()
    {
        // Setting isMatched first means the callback and any later input checks already see the
        // game as done.
        dialogContext.isMatched = true;
        dialogContext.finishCallback?.Invoke();
        Complete();
        FirebaseAnalyticsUtil.recordUserBehavior("find_clue_check_finish");
    }
}
