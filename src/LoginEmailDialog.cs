/*
 * A login screen fed by an on-screen keyboard. A callback mirrors the keyboard's text into the
 * input field from ReadyPlay until OnDestroy. The login button compares that text with a fixed
 * code, finishing on a match and otherwise clearing the field and shaking the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoginEmailDialog : CMiniGameDialog
{
    [SerializeField]
    private InputField inputField;

    [SerializeField]
    private CanvasGroup tipsObj;

    [SerializeField]
    private MiniKeyword keyword;

    private const string password = "01012000";

    private void OnDestroy()
    {
        keyword.UnregisterCallback(OnValueChange);
    }

    protected override void ReadyPlay()
    {
        base.ReadyPlay();
        keyword.RegisterCallback(OnValueChange);
    }

    public void OnSelectClick()
    {
        tipsObj.gameObject.SetActive(false);
        keyword.gameObject.SetActive(true);
    }

    private void OnValueChange(string str)
    {
        inputField.text = str;
    }

    public void OnHelpClickEvent(){
        tipsObj.gameObject.SetActive(true);
        keyword.gameObject.SetActive(false);
    }

    public void OnLoginClickEvent(){
        if (inputField.text.Equals(password))
        {
            GameFinish();
        }

        else
        {
            inputField.text = "";
            // Both are cleared because the field only mirrors the string the keyboard reports.
            keyword.Clear();
            // The shake has no z strength, so it stays in the panel's plane, and it snaps to whole
            // units for 0.3s.
            panel.transform.DOShakePosition(0.3f, new Vector3(15f, 15f, 0f), 30, 90f, true, false);
        }
    }
}
