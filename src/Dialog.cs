/*
 * Base popup system. Each shown dialog is pushed on one static stack, which the static helpers use
 * to route the back key, decide pausing and tell whether a popup is open. Show attaches the canvas
 * to the main camera on the Dialog layer, pushes the dialog, fades the background in and slides
 * the panel up from below. Close pops the stack down to this dialog, slides the panel out and then
 * destroys the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DialogContext
{
    public string From {
        get;
        protected set;
    }

    public DialogContext(string from = null)
    {
        this.From = from;
    }
}

public class Dialog : MonoBehaviour
{
    /// <summary>
    /// Shared by all dialogs, with the most recently shown on top. Destroyed entries compare equal
    /// to null under Unity's overloaded == and are pruned lazily.
    /// </summary>
    private static Stack<Dialog> dialogs = new Stack<Dialog>();

    [SerializeField]
    public bool IsWithAnim = true;

    [SerializeField]
    public Image background;

    [SerializeField]
    public GameObject panel;

    DialogLinkButton dialogLinkButton;
    /// <summary>
    /// Slide distance cached by CalculateMoveHeight; 0 means it has not been computed yet.
    /// </summary>
    float moveHeight;

    protected virtual void Awake()
    {
        ScreenHelper.HighlyAdapted(this);
    }

    /// <summary>
    /// Returns false only when no live dialog is open. Otherwise the top dialog may consume the
    /// back press through HandleBackEvent; if it does not, it is popped and closed. Either way the
    /// result is true.
    /// </summary>
    public static bool TryCloseDialog()
    {
        while (dialogs.Count > 0 && dialogs.Peek() == null) 
        {
            dialogs.Pop();
        }

        if (dialogs.Count == 0)
        {
            return false;
        }

        var latestDialog = dialogs.Peek();

        if (null != latestDialog)
        {
            var handled = latestDialog.HandleBackEvent();
            if (handled)
            {
                return true;
            }

            dialogs.Pop();
            latestDialog.Close();
        }
        return true;
    }

    public static bool GamePausedByDialog()
    {
        while (dialogs.Count > 0 && dialogs.Peek() == null)
        {
            dialogs.Pop();
        }

        if (dialogs.Count == 0)
        {
            return false;
        }

        var latestDialog = dialogs.Peek();
        return null != latestDialog && latestDialog.ShouldPauseGame();
    }

    public static bool HasDialogShowing()
    {
        if (dialogs == null || dialogs.Count == 0)
        {
            return false;
        }

        return dialogs.Count > 0;
    }

    public static void ClearAllDialogs()
    {
        dialogs.Clear();
    }

    protected virtual bool ShouldPauseGame()
    {
        return false;
    }

    public virtual void Show()
    {
        Show(null);
    }

    public virtual void Show(Action onComplete)
    {
        Show(onComplete, 0);
    }

    public virtual void Show(Action onComplete, float delay)
    {
        SoundManager.ClickSound();
        Canvas canvas = this.GetComponent<Canvas>();
        // Requires a Canvas component on this object; without one, this line throws a
        // NullReferenceException.
        canvas.worldCamera = Camera.main;
        canvas.sortingLayerName = "Dialog";

        dialogs.Push(this);
        PlayStartAnim(onComplete, delay);
    }

	public virtual void Close() 
    {
        Close(null);
    }

    public virtual void Close(Action onComplete)
    {
        // Also pops everything above this dialog: with A, B, C on the stack (C on top), closing B
        // pops C and then B, without closing C. If this dialog is not on the stack, nothing is
        // popped.
        while (dialogs.Count > 0 && dialogs.Contains(this))
        {
            var popped = dialogs.Pop();
            if (popped == this)
            {
                break;
            }
        }
        SoundManager.ClickSound();
        PlayCloseAnim(() =>
        {
            if (onComplete != null) onComplete();
            GameObject.Destroy(this.gameObject);
        });
    }

    protected virtual bool HandleBackEvent()
    {
        return false;
    }

    private void PlayStartAnim(Action onComplete, float delay)
    {
        UnityUtil.SetAlpha(background, 0f);

        if (IsWithAnim)
        {
            float height = CalculateMoveHeight();
            RectTransform rt = panel.GetComponent<RectTransform>();

            Vector2 startAnchoredPosition = rt.anchoredPosition;
            // The panel starts below its laid-out position by the slide distance, and SlideUpPanel
            // later moves it back up by the same amount.
            startAnchoredPosition -= new Vector2(0, height);
            rt.anchoredPosition = startAnchoredPosition;
        }

        if (delay <= 0)
        {
            SlideUpPanel(moveHeight, onComplete);
            return;
        }
        
        // Positioning has already happened, so during the delay the panel sits below its final
        // spot and the background stays invisible.
        Timer.ScheduleRealtime(delay, () =>
        {
            SlideUpPanel(moveHeight, onComplete);
        }, this);
    }

    private void PlayCloseAnim(Action onComplete)
    {
        float height = CalculateMoveHeight();
        SlideDownPanel(-height, onComplete);
    }

    private float CalculateMoveHeight()
    {
        if (Math.Abs(moveHeight) < 0.1f)
        {
            float panelHeight = panel.GetComponent<RectTransform>().rect.height;
            float screenHeight = ScreenSize.GetHeight(gameObject.GetComponent<CanvasScaler>());

            // Enough to move a centred panel fully off-screen plus a 200 margin: a 1920 screen and
            // an 800 panel give 960 + 400 + 200 = 1560.
            moveHeight = screenHeight / 2 + panelHeight / 2 + 200;
        }
        return moveHeight;
    }

    private void SlideUpPanel(float moveHeight, Action onComplete)
    {
        RectTransform rt = panel.GetComponent<RectTransform>();
        var seq = DOTween.Sequence();
        // SetUpdate(true) makes the sequence ignore Time.timeScale, so popups animate while the
        // game is paused.
        seq.SetUpdate(true);
        seq.Append(background.DOFade(GetBackgroundAlpha(), 0.6f));
        if (IsWithAnim) {
            seq.Join(rt.DOAnchorPosY(rt.anchoredPosition.y + moveHeight, 0.5f).SetEase(Ease.OutBack));
        }
        seq.OnComplete(() =>
        {
            if(onComplete != null)
            {
                onComplete();
            }
        });
        if (dialogLinkButton)
        {
            dialogLinkButton.ChangeBtnBg(true);
        }
    }

    protected virtual float GetBackgroundAlpha()
    {
        return 0.86f;
    }

    private void SlideDownPanel(float moveHeight, Action onComplete)
    {
        RectTransform rt = panel.GetComponent<RectTransform>();
        var seq = DOTween.Sequence();
        seq.SetUpdate(true);
        seq.Append(background.DOFade(0, 0.6f));
        if (IsWithAnim) {
            seq.Join(rt.DOAnchorPosY(rt.anchoredPosition.y + moveHeight, 0.36f).SetEase(Ease.InBack));
        }
        seq.OnComplete(() =>
        {
            if (dialogLinkButton)
            {
                dialogLinkButton.ChangeBtnBg(false);
            }
            onComplete?.Invoke();
        });
    }

    public void BindLinkButton(DialogLinkButton linkButton)
    {
        dialogLinkButton = linkButton;
    }
}

public class Dialog<T> : Dialog where T : DialogContext
{
    protected T dialogContext;

    /// <summary>
    /// The context is stored before Show, so overrides of Show can already read dialogContext.
    /// </summary>
    public void ShowWithContext(T context)
    {
        SetContext(context);
        Show();
    }

    protected void SetContext(T context)
    {
        this.dialogContext = context;
    }
}
