using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Facebook sign-in: initialises the SDK when needed, logs in with read permissions, then reads the
/// profile from the Graph API into userInfo. The outcome goes out through BaseLogin's callbacks.
/// </summary>
public class FacebookLogin : BaseLogin
{
    private const string ProfileQuery = "/me?fields=id,name,first_name,last_name,picture.type(large)";

    /// <summary>
    /// The login component on gameObject, added when there is none yet.
    /// </summary>
    public static FacebookLogin Instance(GameObject gameObject)
    {
        FacebookLogin login = gameObject.GetComponent<FacebookLogin>();
        if (login == null)
        {
            login = gameObject.AddComponent<FacebookLogin>();
        }
        return login;
    }

    public override void Login()
    {
        if (FB.IsInitialized)
        {
            LogInWithReadPermissions();
        }
        else
        {
            FB.Init(() =>
            {
                FB.ActivateApp();
                LogInWithReadPermissions();
            });
        }
    }

    public override void Logout()
    {
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }

    private void LogInWithReadPermissions()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile" }, OnLoginResult);
    }

    private void OnLoginResult(ILoginResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            NotifyError(result.Error);
        }
        else if (result.Cancelled || !FB.IsLoggedIn)
        {
            NotifyError("cancelled");
        }
        else
        {
            FB.API(ProfileQuery, Facebook.Unity.HttpMethod.GET, OnProfileResult);
        }
    }

    /// <summary>
    /// The server id is not known yet: Id stays empty until the game's own login answers it.
    /// </summary>
    private void OnProfileResult(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            NotifyError(result.Error);
            return;
        }
        JSONNode profile = JSON.Parse(result.RawResult);
        userInfo = new UserInfo
        {
            Name = profile["name"],
            FirstName = profile["first_name"],
            LastName = profile["last_name"],
            Picture = profile["picture"]["data"]["url"],
            Token = AccessToken.CurrentAccessToken.TokenString,
            AuthType = AuthType.Facebook,
            ThirdPartyUserId = profile["id"],
        };
        NotifySuccess();
    }
}
