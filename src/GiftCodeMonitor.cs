/*
 * Turns "giftcode" open commands into a platform verification request and shows a reward dialog
 * while waiting. It settles the outcome when a verification callback arrives, parsing the JSON
 * reply into a GiftCodeResponse. It then opens the dialog's box, adds coins directly, or shows a
 * toast. The dialog field links a request to its callback, and AppStartBridge.Instance must exist
 * before StartMonitoring or StopMonitoring runs.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GiftCodeResponse
{
    public enum Status
    {
        Ok = 0,
        NoCode = 1,
        Invalid = 2,

        Failed = 3,
        Expired = 4,
        Unknown = 5,
    }

    public Status status;
    public string message;
    public int diamond;
}

public class GiftCodeMonitor : MonoBehaviour
{
    public static GiftCodeMonitor Instance { get; private set; }

    /// <summary>
    /// Guards against adding or removing the listener twice.
    /// </summary>
    private bool isMonitoring;
    private GiftCodeRewardDialog dialog;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        StopMonitoring();
    }

    public void StartMonitoring()
    {
        if (isMonitoring)
        {
            return;
        }
        
        isMonitoring = true;
        AppStartBridge.Instance.AddInterAppListener(HandleOpenCommand);
    }

    public void StopMonitoring()
    {
        if (!isMonitoring)
        {
            return;
        }

        isMonitoring = false;
        AppStartBridge.Instance.RemoveInterAppListener(HandleOpenCommand);
    }

    public void HandleOpenCommand(string command, Dictionary<string, string> parameters)
    {
        // Other commands are ignored, and a command without a "code" parameter does nothing
        // either.
        if (command != "giftcode")
        {
            return;
        }
        if (parameters == null || !parameters.ContainsKey("code"))
        {
            return;
        }

        var giftCode = parameters["code"];
        VerifyGiftCode(giftCode);
    }

    private void VerifyGiftCode(string code)
    {
        // Without the platform activity class, no dialog appears and no request is sent.
        if (PlatformUtils.ActivityClass != null)
        {
            ShowGiftRewardDialog();
            PlatformUtils.ActivityClass.CallStatic("verifyGiftCode", code);
        }
    }

    private void ShowGiftRewardDialog()
    {
        dialog = DialogUtil.ShowDialog("GiftCodeRewardDialog") as GiftCodeRewardDialog;
    }

    private void OnGiftCodeVerificationCallback(string value)
    {
        var response = new GiftCodeResponse();
        try
        {
            var result = SimpleJSON.JSON.Parse(value);
            // Only code 0 counts as success. Every other code, and any parse exception, becomes
            // Unknown.
            var status = result["code"].AsInt;
            if (status == 0)
            {
                response.status = GiftCodeResponse.Status.Ok;
                if (result["data"]["params"]["diamond"] != null)
                {
                    // A missing diamond entry leaves the reward at 0.
                    response.diamond = result["data"]["params"]["diamond"].AsInt;
                }
                else
                {
                    response.diamond = 0;
                }
            }
            else
            {
                response.status = GiftCodeResponse.Status.Unknown;
                response.message = result["msg"].Value;
            }
        }
        catch (Exception)
        {
            response.status = GiftCodeResponse.Status.Unknown;
            response.message = "Unknown error.";
        }

        if (response.status == GiftCodeResponse.Status.Ok)
        {
            PlatformUtils.ReportEvent("gift_code", "success", "");
            if (response.diamond > 0)
            {
                // With an available dialog, the box is opened and the method returns, leaving the
                // dialog open. The coins are added when the dialog's Close runs.
                if (dialog && dialog.IsAvailable)
                {
                    dialog.OpenBox(response.diamond);
                    return;
                }
                else
                {
                    // Without an available dialog, the coins are granted here instead.
                    AddCoinsAnimation.AddCoins(response.diamond, Vector3.zero, true);
                }
            }
        }
        else
        {
            PlatformUtils.ReportEvent("gift_code", "fail", "");
            // Failures show the server message when there is one, otherwise "Network error".
            if (!string.IsNullOrEmpty(response.message))
            {
                PlatformUtils.ShowToast(response.message);
            }
            else
            {
                PlatformUtils.ShowToast("Network error");
            }
        }

        // Reached on failure, on success with no diamonds, and after coins were added directly.
        if (dialog && dialog.IsAvailable)
        {
            dialog.Close();
        }
    }

    private void OnGiftCodeVerificationError(string value)
    {
        PlatformUtils.ShowToast("Network error");
        if (dialog && dialog.IsAvailable)
        {
            dialog.Close();
        }
    }
}
