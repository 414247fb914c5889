/// <summary>
/// The player's opinion of a story level, sent as analytics events: a like, a dislike, or a
/// written feedback with the name the player gave (empty when none).
/// </summary>
public static class FeedbackUtils
{
    public static void Feedback(string levelId, string name, string text)
    {
        PlatformUtils.ReportEvent("feedback", levelId, name + ": " + text);
    }

    public static void Like(string levelId)
    {
        PlatformUtils.ReportEvent("prefer", "like", levelId);
    }

    public static void Dislike(string levelId)
    {
        PlatformUtils.ReportEvent("prefer", "dislike", levelId);
    }
}
