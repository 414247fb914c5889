/*
 * Base for login components: subclasses implement Login and Logout and report the result through
 * NotifySuccess or NotifyError. Each of these invokes its callback if one is set and then
 * schedules the component's own destruction, so one instance handles one attempt.
 */
using System;
using UnityEngine;

public abstract class BaseLogin : MonoBehaviour
{
    public UserInfo userInfo;
    public Action<UserInfo> OnLoginSuccess { get; set; }
    public Action<string> OnLoginFail { get; set; }

    public abstract void Login();
    public abstract void Logout();

    protected void NotifySuccess()
    {
        if (OnLoginSuccess != null)
        {
            OnLoginSuccess(userInfo);
        }
        OnLoginComplete();
    }
    protected void NotifyError(string error)
    {
        if (OnLoginFail != null)
        {
            OnLoginFail(error);
        }
        OnLoginComplete();
    }

    private void OnLoginComplete()
    {
        Timer.Schedule(1, () => {
            Destroy(this);
        }, this);
    }
}
