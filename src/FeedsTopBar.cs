/*
 * Top bar for the feeds page: it gates photo creation and the user center on login, and goes home
 * on back.
 */
using UnityEngine;

public class FeedsTopBar : BaseFeedTopBar
{
    protected override void DownloadProfilePicture()
    {
        
    }
    

    public void OnCreateBtnClick()
    {
        // Navigation happens only when logged in, but the analytics event is reported on every
        // click.
        if (CheckIsLogin())
        {
            SceneNavigator.GotoPhotoEditor();
        }
        PlatformUtils.ReportEvent("online", "home", "create");
    }

    public void OnBackClick()
    {
        SceneNavigator.GoHome();
    }

    public void OnUserInfoBtnClick()
    {
        if (CheckIsLogin() && jumpCallBack != null)
        {
            jumpCallBack();
        }
        PlatformUtils.ReportEvent("online", "home", "user_center");
    }
}
