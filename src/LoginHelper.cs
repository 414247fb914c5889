/*
 * Saves the logged-in UserInfo as JSON under one CPlayerPrefs key, and a stored entry that parses
 * counts as being logged in. Logout signs out and deletes the stored entry only for Facebook
 * users.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class LoginHelper
{
    public const string PREF_KEY = "UserAuth";

    public static bool isUploadUser = false;

    public static List<string> UploadUserIDs = new List<string>();

    public static void SaveUserInfo(UserInfo userInfo)
    {
        CPlayerPrefs.SetString(PREF_KEY, UserInfo.ConvertToJson(userInfo).ToString());
    }

    public static UserInfo GetLoginUserInfo()
    {
        var str = CPlayerPrefs.GetString(PREF_KEY, null);
        return UserInfo.Parse(str);
    }

    public static bool IsLoggedIn()
    {
        return GetLoginUserInfo() != null;
    }

    public static bool IsLoggedIn(AuthType authType)
    {
        var userInfo = GetLoginUserInfo();
        if (userInfo != null && userInfo.AuthType == authType)
        {
            return true;
        }
        // Check is upload user.
        if (isUploadUser)
            return true;
        return false;
    }

    public static bool Logout(GameObject gameObject)
    {
        var userInfo = GetLoginUserInfo();
        if (userInfo != null)
        {
            if (userInfo.AuthType == AuthType.Facebook)
            {
                FacebookLogin.Instance(gameObject).Logout();
                CPlayerPrefs.DeleteKey(PREF_KEY);
            }
            // Any stored user returns true, even when its auth type leaves the stored entry in
            // place.
            return true;
        }
        return false;
    }
}
