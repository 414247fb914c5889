using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Lets the player type a level and hands the raw input text, with this dialog, to photo battle
/// navigation; close only closes.
/// </summary>
public class SeekLevelDialog : Dialog
{
    [SerializeField]
    private Button enterBtn;
    [SerializeField]
    private Button closeBtn;
    [SerializeField]
    private InputField inputField;

    public static void ShowDialog()
    {
        DialogUtil.ShowDialog("SeekLevelDialog");
    }

    void Start()
    {
        enterBtn.onClick.AddListener(EnterOnClickEvent);
        closeBtn.onClick.AddListener(CloseOnClickEvent);
    }


    public void EnterOnClickEvent()
    {
        // The text is passed as typed, even when empty.
        SceneNavigator.GotoPhotoBattle(inputField.text,this);
    }

    private void CloseOnClickEvent()
    {
        Close();
    }
}
