/*
 * Tracks chapter progress by correct answers: a level's stored count rises only when a run beats
 * it, and the chapter sum grows by the difference.
 */
using UnityEngine;

public class ChapterProgressAnswerMode : ChapterProgressDataBase
{
    public ChapterProgressAnswerMode(float threshold) : base(threshold)
    {
        tag = "answer";
    } 

    public override bool RecordLevelGoal(int chapter,int order ,LevelRecorder levelRecorder)
    {
        var value = levelRecorder.correctCount;

        var last = GetLevelGoalCount(chapter, order);

        if (value > last)
        {
            SetLevelGoalCount(chapter  , order , value);

            AddChapterGoalCount(chapter ,value - last);

            return true;
        }

        return false;
    }
}
