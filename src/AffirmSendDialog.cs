/*
 * Confirmation popup: Send runs an action supplied by the caller and then closes the dialog, while
 * Close and Cancel only dismiss it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AffirmSendDialog : Dialog
{
    [SerializeField]
    private Button sendBtn;

    [SerializeField]
    private Button closeBtn;

    [SerializeField]
    private Button cancelBtn;

    /// <summary>
    /// Static so that ShowDialog can store the action before the dialog instance exists; each call
    /// replaces the previous action.
    /// </summary>
    private static Action OnCompleted;

    public static void ShowDialog(Action onCompleted)
    {
        OnCompleted = onCompleted;
        DialogUtil.ShowDialog("AffirmSendDialog");
    }

    void Start()
    {
        sendBtn.onClick.AddListener(OnSendClick);
        closeBtn.onClick.AddListener(OnCloseClick);
        cancelBtn.onClick.AddListener(OnCancelClick);
    }

    private void OnSendClick()
    {
        // With no action stored, Send does nothing and the dialog stays open.
        if (OnCompleted != null)
        {
            OnCompleted();
            Close();
        }
    }

    private void OnCloseClick()
    {
        Close();
    }

    private void OnCancelClick()
    {
        Close();
    }
}
