/*
 * Dialog whose close and OK buttons both just close it. The static isShowing flag turns ShowDialog
 * into a no-op while one instance is open, and Close clears the flag so the next request can open
 * it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpperLimitDialog : Dialog
{
    [SerializeField]
    private Button closeBtn;
    [SerializeField]
    private Button okBtn;

    private static bool isShowing = false;

    #region Private Method

    void Start()
    {
        closeBtn.onClick.AddListener(Close);
        okBtn.onClick.AddListener(Close);
    }
    #endregion

    public static void ShowDialog()
    {
        if (isShowing == false)
        {
            isShowing = true;
            DialogUtil.ShowDialog("UpperLimitDialog", null);
        }

    }

    public override void Close()
    {
        base.Close();
        isShowing = false;
    }
}
