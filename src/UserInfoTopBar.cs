/*
 * Top bar for the user info page: it shows the user's name, goes back through the shared jump
 * callback and handles logout.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UserInfoTopBar : BaseFeedTopBar
{
    [SerializeField] private Button backBtn;
    [SerializeField] private Text userName;

    /// <summary>
    /// Runs the base setup first, then wires the back button. OnDestroy removes that listener
    /// again.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        backBtn.onClick.AddListener(OnBackClick);
    }
    
    protected override void LoadUserInfo()
    {
        base.LoadUserInfo();
        // Runs after the base load so that the userInfo the base has loaded can supply the name.
        userName.text =  userInfo.Name;
    }

    void OnDestroy()
    {
        backBtn.onClick.RemoveAllListeners();
    }

    public void OnBackClick()
    {
        if (jumpCallBack != null)
        {
            jumpCallBack();
        }
    }
    
    public void OnLogoutClick()
    {
        LoadingDialog.StartLoading();
        LoginHelper.Logout(gameObject);
        // After a fixed 1s the loading dialog closes and the page jumps back, whatever the logout
        // call did in that time. The analytics event is sent immediately.
        Timer.Schedule(1f, () =>
        {
            LoadingDialog.EndLoading(false);
            if (jumpCallBack != null)
            {
                jumpCallBack();
            }
        }, this);
        
        PlatformUtils.ReportEvent("online", "logout", "");
    }
}
