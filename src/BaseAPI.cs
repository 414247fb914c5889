using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Base of the game server requests. A subclass builds an HttpClientBuilder and calls
/// SendRequest; the reply text goes to OnSuccess, a network or server failure's message to
/// OnError. With IsSaveCache, replies are kept in SimpleCache for Expired seconds under their
/// URL, and a kept reply goes to OnCacheRestore in place of a request unless ForceRequest.
/// Requests run as a coroutine on a behaviour of the GameObject given, so they end with it.
/// </summary>
public class BaseAPI
{
    private const string DEFAULT_SERVER_URL = "http://127.0.0.1:5080/";

    public Action<string> OnSuccess;

    public Action<string> OnError;

    public Action<string> OnCacheRestore;

    /// <summary>
    /// Runs just before the request is built, to fill in a body that takes time to make.
    /// </summary>
    protected Action OnPost;

    protected bool IsSaveCache;

    /// <summary>
    /// Lifetime of a saved reply in seconds.
    /// </summary>
    protected int Expired = SimpleCache.DEFAULT_CACHE_TIME;

    protected bool ForceRequest;

    private readonly MonoBehaviour runner;

    public BaseAPI(GameObject gameObject)
    {
        // Any behaviour on the object can run the coroutine; a bare object gets a runner.
        runner = gameObject.GetComponent<MonoBehaviour>();
        if (runner == null)
        {
            runner = gameObject.AddComponent<RequestRunner>();
        }
    }

    /// <summary>
    /// The server's base URL: GAME_SERVER_URL, or the loopback default.
    /// </summary>
    private static string ServerUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            return string.IsNullOrEmpty(url) ? DEFAULT_SERVER_URL : url;
        }
    }

    protected void SendRequest(HttpClientBuilder builder)
    {
        string key = CacheKey(builder.GetUrl(ServerUrl));
        if (IsSaveCache && !ForceRequest)
        {
            string cache = SimpleCache.Instance.ReadCache(key);
            if (cache != null)
            {
                OnCacheRestore?.Invoke(cache);
                return;
            }
        }
        runner.StartCoroutine(Send(builder, key));
    }

    private IEnumerator Send(HttpClientBuilder builder, string key)
    {
        OnPost?.Invoke();
        UnityWebRequest request = builder.Build(ServerUrl);
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log("Request fail: " + request.url + " " + request.error);
            OnError?.Invoke(request.error);
            yield break;
        }
        string text = request.downloadHandler.text;
        if (IsSaveCache)
        {
            SimpleCache.Instance.SaveCache(key, text, Expired);
        }
        OnSuccess?.Invoke(text);
    }

    /// <summary>
    /// SimpleCache names each file by its key in Base64, which grows with the URL, so the key is
    /// the URL's MD5 in hex.
    /// </summary>
    private static string CacheKey(string url)
    {
        using (MD5 md5 = MD5.Create())
        {
            return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", "").ToLowerInvariant();
        }
    }

    /// <summary>
    /// Runs the requests of callers that hand in an object with no behaviour on it.
    /// </summary>
    private class RequestRunner : MonoBehaviour
    {
    }
}
