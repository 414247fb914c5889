/// <summary>
/// Holds current, best and reward scores; rewards count how many whole RewardScore multiples Score
/// reaches.
/// </summary>
public class ChallengeScore
{
    public int Score { get; set; }

    public int BestScore { get; set; }

    public int RewardScore { get; set; }

    public bool IsAchievedReward()
    {
        return Score >= RewardScore;
    }

    public int GetRewardCount()
    {
        return Score / RewardScore;
    }
}
