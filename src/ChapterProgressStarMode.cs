
/// <summary>
/// Tracks chapter progress in stars: a level keeps its best star count, and when a run improves on
/// it the chapter sum grows by the gain (stored 1, new 3 adds 2). The chapter target is three stars
/// per level.
/// </summary>
public class ChapterProgressStarMode : ChapterProgressDataBase
{
    public ChapterProgressStarMode(float threshold) : base(threshold) 
    {
        tag = "star";
    }

    public override bool RecordLevelGoal(int chapter, int order, LevelRecorder levelRecorder)
    {
        var value = levelRecorder.collectStar;

        var last = GetLevelGoalCount(chapter, order);

        if (value > last)
        {
            SetLevelGoalCount(chapter, order, value);

            AddChapterGoalCount(chapter, value - last);

            return true;
        }

        return false;
    }

    /// <summary>
    /// 获取章节总数
    /// </summary>
    /// <returns>The chapter total goal count.</returns>
    public override int GetChapterTotalGoalCount(int chapter)
    {
        return LevelManager.Instance.GetChapter(chapter).LevelList.Length * 3;
    }
}
