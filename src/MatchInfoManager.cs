/*
 * Supplies the local player's profile and puts competitor avatars into UI images. LoadInfo reuses
 * a cached sprite for a known competitor. Otherwise it starts a download coroutine on the caller's
 * MonoBehaviour, which builds a sprite, shows it, caches it and then calls back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;
using System;

public class MatchInfoManager : Singleton<MatchInfoManager>
{
    /// <summary>
    /// Sprites keyed by Competitor, matched by the dictionary's equality for that type.
    /// </summary>
    Dictionary<Competitor, Sprite> competitorPhotos;

    Competitor userInfo;
    BattleUsersInfo battleUsersInfo;
    public BattleUsersInfo BattleUsersInfo { get { return battleUsersInfo; } }
    public Competitor UserInfo
    {
        get
        {
            // Created on first access with fixed placeholder values, then reused.
            return userInfo ?? (userInfo = new Competitor { ID = "00001", Name = "PLAYER", Avatar = "http://beebom.com/wp-content/uploads/2016/01/Reverse-Image-Search-Engines-Apps-And-Its-Uses-2016.jpg" }); 
        }
    }
    string[] ids;
    public MatchInfoManager()
    {
        Init();
        competitorPhotos = new Dictionary<Competitor, Sprite>();
    }

    void Init()
    {
    }

    public void LoadInfo(Image image, Competitor competitor, MonoBehaviour mono, Action callback = null)
    {
        if (competitorPhotos.TryGetValue(competitor, out var sprite))
        {
            image.sprite = sprite;
            callback?.Invoke();
        }
        else
        {
            RequestInfo(image, competitor, mono, callback);
        }
    }

    public void RequestInfo(Image image, Competitor competitor, MonoBehaviour mono, Action callback = null)
    {
        mono.StartCoroutine(LoadPhoto(image, competitor, callback));
    }

    IEnumerator LoadPhoto(Image image, Competitor competitor, Action callback = null)
    {
        var uwr = UnityWebRequestTexture.GetTexture(competitor.Avatar);
        yield return uwr.SendWebRequest();

        // A failed download is only logged: the image keeps its sprite, nothing is cached and the
        // callback is not called.
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error);
        }
        else
        {
            var texture = DownloadHandlerTexture.GetContent(uwr);
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            image.sprite = sprite;

            if (!competitorPhotos.ContainsKey(competitor))
                competitorPhotos.Add(competitor, sprite);
            callback?.Invoke();
        }
        uwr.Dispose();
    }
}
