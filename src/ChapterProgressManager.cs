using UnityEngine;

public class ChapterProgressManager : Singleton<ChapterProgressManager>
{
    /// <summary>
    /// The first color is for the top grade and the second for the lower one.
    /// </summary>
    public Color[] classColors;

    ChapterProgressDataBase chapterProgressData;

    /// <summary>
    /// 通关的达标阈值 0.9F 90%
    /// </summary>
    /// <value>The threshold.</value>
    public float threshold = 0.9f;

    /// <summary>
    /// The threshold field is set before the constructor body runs, so the data object receives
    /// 0.9.
    /// </summary>
    public ChapterProgressManager()
    {
        classColors = new Color[]
        {
            UnityUtil.FormatColor("FFE900"),
            UnityUtil.FormatColor("DEDEDE"),
        };

        // Star mode is what this manager uses, so chapter counts here are stars, not answers.
        this.chapterProgressData = new ChapterProgressStarMode(threshold);
    }

    /// <summary>
    /// 是否达到通关要求
    /// </summary>
    /// <returns><c>true</c> if this instance is reach standard the specified chapter; otherwise, <c>false</c>.</returns>
    /// <param name="chapter">Chapter.</param>
    public bool IsReachStandard(int chapter)
    {
        return chapterProgressData.IsReachStandard(chapter);
    }

    /// <summary>
    /// 通关关卡获取答案之后调用
    /// </summary>
    /// <param name="chapter">Chapter.</param>
    /// <param name="order">Order.</param>
    /// <param name="levelRecorder">Level recorder.</param>
    public bool RecordLevelAnswer(int chapter, int order,LevelRecorder levelRecorder)
    {
        //记录关卡数据
        return chapterProgressData.RecordLevelGoal(chapter, order, levelRecorder);
    }

    public void RecodeFinishLevel(int chapter, int order)
    {
        this.chapterProgressData.RecodeFinishLevel(chapter, order);
    }

    public bool CheckFinishLevel(int chapter, int order)
    {
        return this.chapterProgressData.CheckFinishLevel(chapter, order);
    }

    /// <summary>
    /// 获取章节收集个数
    /// </summary>
    /// <returns>The chapter answer count.</returns>
    /// <param name="chapter">Chapter.</param>
    public int GetChapterAnswerCount(int chapter)
    {
        return chapterProgressData.GetChapterGoalCount(chapter);
    }

    /// <summary>
    /// 获取章节评级
    /// </summary>
    /// <returns>The chapter class.</returns>
    /// <param name="chapter">Chapter.</param>
    public int GetChapterClass(int chapter,out string proClassStr)
    {
        return chapterProgressData.GetChapterClass(chapter , out proClassStr);
    }

    /// <summary>
    /// 获取章节总答案数量
    /// </summary>
    /// <returns>The chapter total answer count.</returns>
    /// <param name="chapter">Chapter.</param>
    public int GetChapterTotalAnswerCount(int chapter)
    {
        return chapterProgressData.GetChapterTotalGoalCount(chapter);
    }

    /// <summary>
    /// 获取关卡推进数
    /// </summary>
    /// <returns>The level collect goal count.</returns>
    /// <param name="chapter">Chapter.</param>
    /// <param name="order">Order.</param>
    public int GetLevelCollectGoalCount(int chapter, int order)
    {
        return chapterProgressData.GetLevelGoalCount(chapter, order);
    }
}
