/*
 * Shared bookkeeping for chapter progress, stored through CPlayerPrefs under keys that embed a
 * mode tag, so each mode keeps separate level, chapter and finish records. Subclasses set the tag
 * in their constructors and decide how a level result becomes a goal count. The base turns those
 * counts into a pass check and a grade against the threshold fraction. The chapter count is a
 * running sum changed by increments in AddChapterGoalCount rather than rebuilt from the level
 * records.
 */
using UnityEngine;

public abstract class ChapterProgressDataBase
{
    protected string tag;

    protected float threshold;

    public ChapterProgressDataBase(float threshold)
    {
        this.threshold = threshold;
    }

    public virtual bool IsReachStandard(int chapter)
    {
        // Passes once the stored count reaches the floored share of the total, e.g. 24 goals at
        // 0.9 need 21 (21.6 floored).
        return GetChapterGoalCount(chapter) >= Mathf.FloorToInt(GetChapterTotalGoalCount(chapter) * this.threshold);
    }

    public virtual void RecodeFinishLevel(int chapter, int order)
    {
        // The tag goes last in the arguments but sits first in the key, e.g. tag "star", chapter
        // 2, order 5 gives "finish_star_2_5".
        CPlayerPrefs.SetBool(string.Format("finish_{2}_{0}_{1}", chapter, order,this.tag), true);
    }

    public virtual bool CheckFinishLevel(int chapter,int order)
    {
        return CPlayerPrefs.GetBool(string.Format("finish_{2}_{0}_{1}", chapter, order, this.tag), false);
    }


    /// <summary>
    /// 记录变化的时候
    /// </summary>
    /// <param name="chapter">Chapter.</param>
    /// <param name="order">Order.</param>
    /// <param name="levelRecorder">Level recorder.</param>
    public abstract bool RecordLevelGoal(int chapter,int order ,LevelRecorder levelRecorder);


    /// <summary>
    /// 获取章节推进数
    /// </summary>
    /// <param name="chapter">Chapter.</param>
    public virtual int GetChapterGoalCount(int chapter)
    {
        return CPlayerPrefs.GetInt(string.Format("chapter_{1}_{0}", chapter, this.tag), 0);
    }

    /// <summary>
    /// 根据把章节记录得到对应的评级
    /// </summary>
    /// <returns>The chapter class.</returns>
    /// <param name="chapter">Chapter.</param>
    public virtual int GetChapterClass(int chapter ,out string proClassStr)
    {
        var goalCount = GetChapterGoalCount(chapter);

        var totalGoalCount = GetChapterTotalGoalCount(chapter);

        var needCount = totalGoalCount - goalCount;

        // The out string is set before any return, so on -1 it still reads "S".
        proClassStr = "S";

        if (needCount == 0)
        {
            //完美通过
            return 0;
        }

        // The allowance is the floored shortfall total×(1−threshold): 24 goals at 0.9 allow 2
        // missing, so 22 or 23 collected grade 1 ("A"), and only 24 grades 0.
        if (needCount <= Mathf.FloorToInt(totalGoalCount * (1 - this.threshold)))
        {
            //通过
            proClassStr = "A";
            return 1;
        }

        //未通过
        return -1;
    }

    /// <summary>
    /// 获取章节总数
    /// </summary>
    /// <returns>The chapter total goal count.</returns>
    public virtual int GetChapterTotalGoalCount(int chapter)
    {
        // Counts answers from the chapter data; the star mode overrides this with three per level.
        return LevelManager.Instance.GetChapter(chapter).AnswerCount;
    }

    /// <summary>
    /// 设置章节推进数
    /// </summary>
    /// <param name="chapter">Chapter.</param>
    public virtual void SetChapterGoalCount(int chapter, int answerCount)
    {
        CPlayerPrefs.SetInt(string.Format("chapter_{1}_{0}", chapter, this.tag), answerCount);
    }

    /// <summary>
    /// 累计章节推进数
    /// </summary>
    /// <param name="chapter">Chapter.</param>
    public virtual void AddChapterGoalCount(int chapter,int addCount)
    {
        // Read-modify-write on the stored sum; a negative addCount lowers it.
        var currentCount = GetChapterGoalCount(chapter);
        SetChapterGoalCount(chapter, currentCount + addCount);
    }

    /// <summary>
    /// 设置关卡推进数
    /// </summary>
    /// <param name="chapter">Chapter.</param>
    /// <param name="levelId">Level identifier.</param>
    public virtual void SetLevelGoalCount(int chapter, int levelId, int answerCount)
    {
        // Same layout as the finish key, e.g. "level_star_2_5".
        CPlayerPrefs.SetInt(string.Format("level_{2}_{0}_{1}", chapter, levelId,this.tag), answerCount);
    }

    /// <summary>
    /// 获取关卡推进数
    /// </summary>
    /// <param name="chapter">Chapter.</param>
    /// <param name="levelId">Level identifier.</param>
    public virtual int GetLevelGoalCount(int chapter, int levelId)
    {
        return CPlayerPrefs.GetInt(string.Format("level_{2}_{0}_{1}", chapter, levelId, this.tag), 0);
    }
}
