/*
 * Reads a launch URL and a refer keyword from the platform activity at startup, turning the URL
 * host into a command and its query into a parameter dictionary. The launch command goes straight
 * to GiftCodeMonitor, because the monitor's listener is registered only afterward. Later URLs
 * reach every inter-app listener through HandleOpenURL. Awake publishes the singleton, which
 * GiftCodeMonitor uses in StartMonitoring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppStartBridge : MonoBehaviour
{
    public static AppStartBridge Instance { get; private set; }
    public string OpenCommand { get; private set; }
    public Dictionary<string, string> OpenParameters { get; private set; }
    public string ReferKeyword { get; private set; }

    private Action<string, Dictionary<string, string>> interAppAction;
    private Action<string> keywordUpdateAction;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Null when the platform activity class is missing, which skips parsing and starts
        // monitoring at once.
        var url = GetLaunchUrl();
        if (!string.IsNullOrEmpty(url))
        {
            ParseOpenUrl(url);
            GiftCodeMonitor.Instance.HandleOpenCommand(OpenCommand, OpenParameters);

            // Monitoring is attached through Timer.Schedule with a 0.1f delay, after the launch
            // command was already handled directly.
            Timer.Schedule(0.1f, () =>
            {
                GiftCodeMonitor.Instance.StartMonitoring();
            }, this);
        }
        else
        {
            GiftCodeMonitor.Instance.StartMonitoring();
        }

        ReferKeyword = GetReferKeyword();
    }

    public void AddInterAppListener(Action<string, Dictionary<string, string>> action)
    {
        interAppAction += action;
    }

    public void RemoveInterAppListener(Action<string, Dictionary<string, string>> action)
    {
        interAppAction -= action;
    }

    public void AddKeywordUpdateListener(Action<string> action)
    {
        keywordUpdateAction += action;
    }

    public void RemoveKeywordUpdateListener(Action<string> action)
    {
        keywordUpdateAction -= action;
    }

    private bool ParseOpenUrl(string url)
    {
        // Both are cleared first, so a failed parse leaves them null rather than holding the
        // previous URL's values.
        OpenCommand = null;
        OpenParameters = null;
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }

        var uri = new Uri(url);
        var command = uri.Host;
        if (string.IsNullOrEmpty(command))
        {
            return false;
        }

        // 命令
        OpenCommand = command;
        // 后续传参字典化
        OpenParameters = ParseQueryParameters(uri);
        return true;
    }

    private string GetLaunchUrl()
    {
        if (PlatformUtils.ActivityClass != null)
        {
            return PlatformUtils.ActivityClass.CallStatic<string>("getLaunchURLString");
        }
        return null;
    }

    private string GetReferKeyword()
    {
        if (PlatformUtils.ActivityClass != null)
        {
            return PlatformUtils.ActivityClass.CallStatic<string>("getReferKeyword");
        }
        return null;
    }

    private void HandleOpenURL(string url)
    {
        // Listeners hear only URLs that parse to a non-empty host, but the properties are reset
        // either way.
        if (ParseOpenUrl(url))
        {
            interAppAction?.Invoke(OpenCommand, OpenParameters);
        }
    }

    private void OnReferKeywordReceived(string keyword)
    {
        ReferKeyword = keyword;
        keywordUpdateAction?.Invoke(keyword);
    }

    /// <summary>
    /// Returns null for a null uri or an empty query. Otherwise it splits on &amp; or ;, splits
    /// each pair on =, and joins repeated keys with commas. For example, "?a=1&amp;b;a=2&amp;d=x=y"
    /// gives a:"1,2", b:"" and d:"x=y", because a pair with more than two parts rejoins its tail
    /// with =.
    /// </summary>
    public static Dictionary<string, string> ParseQueryParameters(Uri uri)
    {
        if (uri == null || uri.Query.Length == 0)
        {
            return null;
        }

        // 路径参数解析的通用实现
        return uri.Query.TrimStart('?').Split(new[] { '&', ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(parameter => parameter.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries))
            .Select(parts => new KeyValuePair<string, string>(
                parts[0],
                parts.Length > 2 ? string.Join("=", parts.Skip(1)) :
                parts.Length > 1 ? parts[1] : ""
            ))
            .GroupBy(pair => pair.Key, pair => pair.Value)
            .ToDictionary(grouping => grouping.Key, grouping => string.Join(",", grouping.ToArray()));
    }
}
