/// <summary>
/// Unlimited-heart durations in minutes, as GiftRemindDialog shows them ("Limit: {0} mins").
/// </summary>
public static class UnlimitedHeartEnum
{
    public const int HOURS_12 = 12 * 60;
}
