/// <summary>
/// Builds a playable level from parsed level info by copying its id and info, then fetching that
/// id's picture area prefab from StoryAssetsManager.
/// </summary>
public class NewModeGameLevel
{
    public int Id { get; private set; }
    public NewModeLevelInfo LevelInfo { get; private set; }
    public LevelArea PicturePrefab { get; private set; }

    public static NewModeGameLevel LoadLevel(NewModeLevelInfo levelInfo)
    {
        NewModeGameLevel level = new NewModeGameLevel();
        level.Id = levelInfo.Id;
        level.LevelInfo = levelInfo;
        level.PicturePrefab = StoryAssetsManager.Instance.GetNewModePictureAreaPrefab(levelInfo.Id);

        return level;
    }
}
