/*
 * Loads level prefabs and story images from Resources by paths built from zero-padded IDs. Images
 * are stored as raw file bytes in TextAssets and decoded by LoadTexture2D. When the requested
 * story has no asset, the story image getters fall back to a random ID from validStoryIds and
 * retry the same lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryAssetsManager : MonoSingleton<StoryAssetsManager>
{
    public List<int> validStoryIds;
    public List<Sprite> iconList;

    public PictureArea GetPictureAreaPrefab(int levelId)
    {
        // Level IDs pad to three digits, so level 7 loads Levels/Level_007.
        return Resources.Load<PictureArea>($"Levels/Level_{levelId:000}");
    }

    public PictureArea GetSamePictureAreaPrefab(int levelId, string suffix)
    {
        return Resources.Load<PictureArea>($"Levels/Level_{levelId:000}{suffix}");
    }

    public NewModePictureArea GetNewModePictureAreaPrefab(int levelId)
    {
        return Resources.Load<NewModePictureArea>($"NewModeLevels/Level_{levelId:000}");
    }

    public Texture2D GetLevelPicture(int levelId)
    {
        var path = $"Pictures/Pic_{levelId:000}";
        return LoadTexture2D(path, false);
    }

    public Texture2D GetFindSameLevelPicture(int levelId, bool isDown)
    {
        // isDown picks the b image and otherwise the a image, so level 12 with isDown gives
        // Pictures/Pic_012b.
        var path = $"Pictures/Pic_{levelId:000}{(isDown ? "b" : "a")}";
        return LoadTexture2D(path, false);
    }

    public Texture2D GetStoryCover(int storyId)
    {
        // Story covers pad to two digits, so story 7 gives story_cover_07, unlike the three-digit
        // story UI paths.
        var path = $"StoryCovers/story_cover_{storyId:00}";
        var cover = LoadTexture2D(path);
        if (cover == null)
        {
            // A missing cover is replaced by the cover of a randomly picked listed story ID,
            // through the same method.
            var fixedStoryId = validStoryIds[UnityEngine.Random.Range(0, validStoryIds.Count)];
            cover = GetStoryCover(fixedStoryId);
        }
        return cover;
    }

    public Texture2D GetStoryClueCharacter(int storyId)
    {
        var path = $"StoryUI/clue_{storyId:000}";
        var character = LoadTexture2D(path);
        if (character == null)
        {
            var fixedStoryId = validStoryIds[UnityEngine.Random.Range(0, validStoryIds.Count)];
            character = GetStoryClueCharacter(fixedStoryId);
        }
        return character;
    }

    public Texture2D GetStoryFailCharacter(int storyId)
    {
        var path = $"StoryUI/fail_{storyId:000}";
        var character = LoadTexture2D(path);
        if (character == null)
        {
            var fixedStoryId = validStoryIds[UnityEngine.Random.Range(0, validStoryIds.Count)];
            character = GetStoryFailCharacter(fixedStoryId);
        }
        return character;
    }

    public Texture2D GetStoryWinCharacter(int storyId, bool isEndingLevel)
    {
        string path = null;
        if (isEndingLevel)
        {
            // Ending levels use the _w variant of the story's ending image.
            path = $"Characters/Ending_{storyId:000}_w";
        }
        else
        {
            path = $"Characters/Ending_{storyId:000}";
        }
        var character = LoadTexture2D(path);
        if (character == null)
        {
            var fixedStoryId = validStoryIds[UnityEngine.Random.Range(0, validStoryIds.Count)];
            character = GetStoryWinCharacter(fixedStoryId, isEndingLevel);
        }
        return character;
    }

    private Texture2D LoadTexture2D(string path, bool hasAlpha = true)
    {
        // Returns null when no asset exists at the path, which is what triggers the fallbacks
        // above.
        var textAsset = Resources.Load<TextAsset>(path);
        if (textAsset == null)
            return null;

        // The 2x2 size is a placeholder that LoadImage replaces with the decoded image's size.
        // hasAlpha picks RGBA32 or RGB24, and level pictures load without alpha.
        var tex = new Texture2D(2, 2, hasAlpha ? TextureFormat.RGBA32 : TextureFormat.RGB24, false);
        tex.LoadImage(textAsset.bytes);
        return tex;
    }

    public GameObject GetAnswerPrefab(int levelId)
    {
        return Resources.Load<GameObject>($"NewModeAnswers/Answer_{levelId:000}");
    }

    public Texture2D GetQuestionPicture(int levelId)
    {
        // Question pictures put the padded ID before the suffix, as in Pictures/012_question, and
        // keep alpha.
        var path = $"Pictures/{levelId:000}_question";
        return LoadTexture2D(path, true);
    }
}
