/*
 * Pools challenge item images and picks a random option sprite set. SpawnItems reuses a parked
 * image or instantiates the ChallengeItem prefab. UnSpawnItems parks every open image under a
 * holder object that is created on first use. GetSprite picks one of five sprite folders, and
 * GetBgColor later reuses that folder's index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeAssetManager : Singleton<ChallengeAssetManager>
{
    private int optionCount;
    private Image item;
    private List<Image> challengeOpenList;
    private List<Image> challengeCloseList;
    private List<string> ColorConfig;
    private Transform parent;

    public Transform Parent
    {
        get
        {
            if (null == parent)
            {
                parent = new GameObject("ChallengeAssetManager").transform;
            }

            return parent;
        }
    }


    public ChallengeAssetManager()
    {
        item = Resources.Load<Image>("Challenge/ChallengeItem");
        challengeOpenList = new List<Image>();
        challengeCloseList = new List<Image>();
        ColorConfig = new List<string>()
        {
            "FFFFFF",
            "FFFFFF",
            "FFF080",
            "6CD680",
            "6C2C80",
        };
    }

    public Image SpawnItems(Transform parent)
    {
        Image image;
        if (challengeCloseList.Count == 0)
        {
            image = GameObject.Instantiate(item, parent);
        }
        else
        {
            // Reuses the oldest parked image first.
            image = challengeCloseList[0];
            challengeCloseList.RemoveAt(0);
            image.transform.SetParent(parent);
        }

        challengeOpenList.Add(image);
        return image;
    }

    public void UnSpawnItems()
    {
        for (int i = 0; i < challengeOpenList.Count; i++)
        {
            var image = challengeOpenList[i];
            image.transform.SetParent(Parent);
            challengeCloseList.Add(image);
        }
        challengeOpenList.Clear();
    }

    public void GetSprite(out Sprite bg, out Sprite answer, out Sprite other)
    {
        var sprites = GetOptionSprites();
        // With at least two sprites, Random.Range(0, 2) gives 0 or 1, so a key of 1 makes
        // sprites[1] the answer and sprites[0] the other. A third sprite becomes the background;
        // otherwise a shared bg sprite is loaded. Fewer than two sprites yields null for all three
        // outputs.
        if (sprites.Length >= 2)
        {
            var key = Random.Range(0, 2);
            answer = sprites[key];
            other = sprites[1 - key];
            if (sprites.Length == 3)
            {
                bg = sprites[2];
            }
            else
            {
                bg = Resources.Load<Sprite>("Challenge/Sprites/bg");
            }
        }
        else
        {
            answer = bg = other =  null;
        }
    }

    private int key;
    private Sprite[] GetOptionSprites()
    {
        // Integer Random.Range excludes its maximum, so the folder index runs from 0 to 4. It is
        // kept in key for GetBgColor.
        key = Random.Range(0, 5);
        return Resources.LoadAll<Sprite>(string.Format("Challenge/Sprites/Option_{0}", key));
    }

    public Color GetBgColor()
    {
        Color color;
        // Call this after GetSprite: the colour comes from the folder index of the last
        // GetOptionSprites call, which is 0 before any call.
        ColorUtility.TryParseHtmlString("#" + ColorConfig[key], out color);
        return color;
    }
    
    public void Clear()
    {
        // Drops both lists without destroying the images.
        challengeOpenList.Clear();
        challengeCloseList.Clear();
    }
}
