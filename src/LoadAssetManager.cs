/*
 * Downloads level pictures into a LevelResConfig's texture slots and caches each downloaded
 * texture by URL, so a repeat request completes at once without network. Its coroutines run on the
 * MonoBehaviour the caller passes in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class LoadAssetManager : Singleton<LoadAssetManager>
{
    Dictionary<string, Texture> picAssetDictionary;
    Color[] colors;
    int colorIndex;

    public LoadAssetManager()
    {
        picAssetDictionary = new Dictionary<string, Texture>();
        colors = new Color[] { Color.red, Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta };
    }

    public void RequestPicAsset(LevelResConfig config, MonoBehaviour mono, int index, System.Action onCompleted = null, System.Action onError = null)
    {
        if (picAssetDictionary.TryGetValue(config.Pictures[index], out var texture))
        {
            // Slots wrap by the texture array length: with 2 slots, picture index 3 fills slot 1.
            config.Textures[index % config.Textures.Length] = texture;
            onCompleted?.Invoke();
        }
        else
        {
            mono.StartCoroutine(RequestPicture(config, index, onCompleted, onError));
        }
    }

    IEnumerator RequestPicture(LevelResConfig config, int index, System.Action onCompleted = null, System.Action onError = null)
    {
        var url = config.Pictures[index];
        var uwr = UnityWebRequestTexture.GetTexture(url);
        yield return uwr.SendWebRequest();

        // On failure only onError runs and nothing is cached, so the next request for this URL
        // downloads again.
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error);
            onError?.Invoke();
        }
        else
        {
            var texture = DownloadHandlerTexture.GetContent(uwr);
            config.Textures[index % config.Textures.Length] = texture;
            // onCompleted runs before the texture enters the cache.
            onCompleted?.Invoke();
            if (!picAssetDictionary.ContainsKey(url))
                picAssetDictionary.Add(url, texture);
        }
        // Reached on both paths, so the request is released whether or not it succeeded.
        uwr.Dispose();
    }

    public void LoadPicAsset(RawImage rawImage, string path, MonoBehaviour mono, System.Action<RawImage> callback = null)
    {
        mono.StartCoroutine(LoadPicture(rawImage, path, callback));
    }

    IEnumerator LoadPicture(RawImage rawImage, string path, System.Action<RawImage> callback = null)
    {
        // The image is loaded synchronously from the file path, so the callback runs before the
        // coroutine's single yield.
        rawImage.texture = NativeCamera.LoadImageAtPath(path);
        callback?.Invoke(rawImage);
        yield return null;
    }

    public Texture2D CutForSquare(Texture2D texture, int width, int height)
    {
        return new Texture2D(width, width);
    }

    public Color GetCorrectColor()
    {
        return Color.green;
    }
}
