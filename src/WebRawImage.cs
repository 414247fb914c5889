using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Shows a picture from a URL on the RawImage of its object. Downloaded textures are kept in
/// memory by URL for the run, so recycled list cells show a picture again without a download.
/// </summary>
public class WebRawImage : MonoBehaviour
{
    private static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    private string url;

    /// <summary>
    /// The picture is cleared while a new one loads; a download that finishes after another URL
    /// was set is kept in memory but not shown.
    /// </summary>
    public void SetWebSprite(string url)
    {
        this.url = url;
        RawImage rawImage = GetComponent<RawImage>();
        rawImage.texture = null;
        StartCoroutine(LoadTexture(url, texture =>
        {
            if (this.url == url)
            {
                rawImage.texture = texture;
            }
        }));
    }

    /// <summary>
    /// Hands the texture of url to onLoaded, from memory or downloaded. A failed download is
    /// logged and onLoaded is not called.
    /// </summary>
    internal static IEnumerator LoadTexture(string url, Action<Texture2D> onLoaded)
    {
        if (string.IsNullOrEmpty(url))
        {
            yield break;
        }
        if (textures.TryGetValue(url, out Texture2D cached))
        {
            onLoaded(cached);
            yield break;
        }
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(url);
        yield return request.SendWebRequest();
        Texture2D texture = (request.isNetworkError || request.isHttpError) ? null : DownloadHandlerTexture.GetContent(request);
        if (texture == null)
        {
            Debug.Log("Web image fail: " + url + " " + request.error);
            yield break;
        }
        textures[url] = texture;
        onLoaded(texture);
    }
}
