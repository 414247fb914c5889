/*
 * Holds credit data for one level, read from a JSON node by Parse, and derives a license link from
 * Url.
 */
using SimpleJSON;

public class AuthorInfo
{
    public int LevelId { get; private set; }
    public string Author { get; private set; }
    public string Url { get; private set; }
    /// <summary>
    /// Null when Url is null or empty; otherwise one of two fixed license links, chosen by whether
    /// Url starts with a particular site prefix.
    /// </summary>
    public string CCUrl => string.IsNullOrEmpty(Url) ? null : Url.StartsWith("https://www.pexels.com") ? "https://www.pexels.com/creative-commons-images/" : "https://creativecommons.org/licenses/by/2.0/";
    public static AuthorInfo Parse(JSONNode node)
    {
        int levelId = node["level"].AsInt;
        string author = node["author"];
        string url = node["url"];
        return new AuthorInfo()
        {
            LevelId = levelId,
            Author = author,
            Url = url,
        };
    }
}
