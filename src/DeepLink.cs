/// <summary>
/// Opens a shared level and builds share text. OpenLevel loads the level by ID through
/// SceneNavigator, with this singleton hosting the coroutine. MakeShareContent appends the level ID
/// to a fixed share link.
/// </summary>
public class ShareLevelContent
{
    public string Title { get; set; }
    public string Content { get; set; }
}

public class DeepLink : MonoSingleton<DeepLink>
{
    public void OpenLevel(string levelId)
    {
        SceneNavigator.GotoPhotoBattle(levelId,this);
    }

    public static ShareLevelContent MakeShareContent(string levelId)
    {
        string title = "I Bet You Can't Find All Differences!";
        string content = "Come and find! #Find The Differences - Her Secret. http://www.gameshare.example/share/level/" + levelId;
        return new ShareLevelContent
        {
            Title = title,
            Content = content
        };
    }
}
