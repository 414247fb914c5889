/*
 * Stores a completion callback and routes Init to one of three overridable hooks, all empty here,
 * for subclasses to fill in.
 */
using System;
using UnityEngine;

public class ChapterPuzzleContent : MonoBehaviour
{
    protected Action finish;
    public virtual void Init(Action finish, bool isSelectedAnswer, bool isShowAnswer)
    {
        this.finish = finish;
        // isShowAnswer only counts when isSelectedAnswer is true; for example, (false, true) still
        // calls ReadyPlay.
        if (isSelectedAnswer)
        {
            if (isShowAnswer)
            {
                ShowAnswer();
            }
            else
            {
                ShowSelected();
            }
        }
        else
        {
            ReadyPlay();
        }
    }
    protected virtual void ReadyPlay()
    {
    }
    protected virtual void ShowSelected()
    {

    }
    protected virtual void ShowAnswer()
    {

    }
}
