/*
 * Shows a title passed through the context; the OK and close buttons both just close. Their
 * listeners are wired once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralDialogContext : DialogContext
{
    public string title;
    public GeneralDialogContext() : base(null)
    {
    }
}
public class GeneralDialog : Dialog<GeneralDialogContext>
{
    [SerializeField] Text title;
    [SerializeField] Button okBtn;
    [SerializeField] Button closeBtn;
    public static void ShowDialog(string title)
    {
        DialogUtil.ShowDialogWithContext("GeneralDialog",
            new GeneralDialogContext
            {
                title = title,
            });
    }

    public override void Show()
    {
        base.Show();

        title.text = dialogContext.title;
    }

    private void Start()
    {
        okBtn.onClick.AddListener(Close);
        closeBtn.onClick.AddListener(Close);
    }

}
