/*
 * Shows the signed-in user's profile picture and makes actions wait for a login. Start reads the
 * saved user and loads the picture only when a picture URL is present. CheckIsLogin starts a
 * Facebook login when needed. A successful login is posted to the server through ApiUserLogin, and
 * OnLoginSuccess then records the returned id, saves the user and loads the picture.
 */
using SimpleJSON;
using System;
using UnityEngine;

public class BaseFeedTopBar : MonoBehaviour
{
    public Action jumpCallBack;
    public WebImage profilePicture;
    protected UserInfo userInfo;

    protected virtual void Start()
    {
        userInfo = LoginHelper.GetLoginUserInfo();

        DownloadProfilePicture();
    }

    protected virtual void DownloadProfilePicture()
    {
        if (userInfo != null && !string.IsNullOrEmpty(userInfo.Picture))
        {
            LoadUserInfo();
        }
    }

    protected virtual void LoadUserInfo()
    {
        profilePicture.SetWebSprite(userInfo.Picture);
    }

    /// <summary>
    /// Returns false as soon as a login has been started, before it finishes, so a caller should
    /// drop the current action. True means a Facebook session already exists.
    /// </summary>
    public virtual bool CheckIsLogin()
    {
        if (!LoginHelper.IsLoggedIn(AuthType.Facebook))
        {
            PlatformUtils.ReportEvent("user", "fb_login", "start");
            var facebookLogin = FacebookLogin.Instance(gameObject);
            facebookLogin.OnLoginSuccess = (userInfo) =>
            {
                PlatformUtils.ReportEvent("user", "fb_login", "success");
                this.userInfo = userInfo;
                LoadingDialog.StartLoading();
                new ApiUserLogin(gameObject)
                {
                    OnSuccess = OnLoginSuccess,
                    OnError = OnLoginError
                }.Request(userInfo);
            };
            facebookLogin.OnLoginFail = (msg) =>
            {
                PlatformUtils.ReportEvent("user", "fb_login", "fail_" + msg);
            };
            facebookLogin.Login();
            return false;
        }

        return true;
    }

    public void OnLoginSuccess(string data)
    {
        var json = JSONNode.Parse(data);
        // Expects the id under data.userId and writes it onto the user object stored when the
        // Facebook login succeeded.
        userInfo.Id = json["data"]["userId"];
        LoginHelper.SaveUserInfo(userInfo);
        DownloadProfilePicture();
        LoadingDialog.EndLoading(false);
        PlatformUtils.ReportEvent("user", "login", "success");
    }

    public void OnLoginError(string error)
    {
        LoadingDialog.EndLoading(false);
        ErrorMsgDialog.ShowMsg("Login fail, please try again!");
        PlatformUtils.ReportEvent("user", "login", "fail");
    }
}
