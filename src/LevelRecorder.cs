/*
 * Tracks one level's correct and wrong finds, answer totals and star rating. Counts add up across
 * every session passed to AppendAnswerCount, while star and finish checks use the current
 * session's answer count.
 */
using System;

public class LevelRecorder
{
    public bool isAdvances;
    public bool isFinish;
    public bool isUnlockChapter;
    public int correctCount;
    public int wrongCount;
    public int lastTotalAnswerCount;
    public int totalAnswerCount;
    /// <summary>
    /// 收集的星星
    /// </summary>
    public int collectStar;
    /// <summary>
    /// 两星的阀值，超过这个阀值就是2星
    /// </summary>
    public int twoStarThreshold;

    public readonly LevelInfo levelInfo;
    public readonly ChapterInfo chapterInfo;

    private GameSession gameSession;
    public LevelRecorder(GameSession gameSession, ChapterInfo chapterInfo, LevelInfo levelInfo)
    {
        this.gameSession = gameSession;
        this.chapterInfo = chapterInfo;
        this.levelInfo = levelInfo;
        // The threshold comes from the first session. For example, 5 answers gives floor(4.0) = 4,
        // and 7 gives floor(5.6) = 5.
        twoStarThreshold = (int)Math.Floor(gameSession.Answers.Length * 0.8f);
    }

    public void AppendAnswerCount(GameSession gameSession)
    {
        this.gameSession = gameSession;
        totalAnswerCount += gameSession.Answers.Length;
    }
    
    public void Correct(int order)
    {
        correctCount++;
        CalculateStar(gameSession.Answers.Length);
    }

    public void Wrong()
    {
        wrongCount++;
    }

    /// <summary>
    /// isFinish is true once correctCount reaches the current session's answer count; the chapter's
    /// previous total is also captured.
    /// </summary>
    public void Evaluate()
    {
        int totalCount = gameSession.Answers.Length;
        isFinish = correctCount >= totalCount;
        lastTotalAnswerCount = ChapterProgressManager.Instance.GetChapterAnswerCount(chapterInfo.Id);
    }

    /// <summary>
    /// With 5 answers and a threshold of 4: 5 correct gives 3 stars, 4 gives 2, and 0 to 3 give 1.
    /// </summary>
    private void CalculateStar(int totalCount)
    {
        collectStar = 1;
        if (correctCount == totalCount)
        {
            collectStar = 3;
            return;
        }
        if (correctCount >= twoStarThreshold)
        {
            collectStar = 2;
        }
    }
}
