/*
 * Drives a chapter progress bar with a count label and grade markers. Init first lays out the
 * markers from the total and the shared threshold, then, when isAutoSet is on, fills the bar from
 * the stored chapter count; the two-argument Init does the same with given numbers. SetValue sends
 * the fraction to the ProgressBar, and its completion callback lets every marker check the count
 * against its own mark.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ChapterProgressBar : MonoBehaviour
{
    private int chapter;
    [SerializeField]
    private bool isAutoSet;
    [SerializeField]
    private Text totalAnswerTxt;
    [SerializeField]
    private ProgressBar progressBar;

    [SerializeField]
    List<ProgressClass> classTxtes;

    public void Init(int chapter)
    {
        this.chapter = chapter;

        var totalCount = ChapterProgressManager.Instance.GetChapterTotalAnswerCount(chapter);

        InitClass(totalCount);

        if (isAutoSet)
        {
            var currentCount = ChapterProgressManager.Instance.GetChapterAnswerCount(chapter);

            SetValue(currentCount, totalCount);
        }
    }


    public void Init(int current, int total)
    {
        InitClass(total);

        SetValue(current, total);
    }


    /// <summary>
    /// 数值变化
    /// </summary>
    /// <param name="current">当前收集数</param>
    /// <param name="total">需要收集总数</param>
    public void SetValue(int current, int total, bool isWithAnimation = false,Action onComplete = null)
    {
        totalAnswerTxt.text = current.ToString();

        var data = new ProgressPlusData(){
            value = (float)current / total,
            isWithAnimation = isWithAnimation,
            onComplete = () => {
                if (onComplete != null)
                {
                    onComplete();
                }
                // Runs after the caller's callback; the second argument is true when the bar moved
                // without animation.
                classTxtes.ForEach(x=>x.TryCollected(current,!isWithAnimation));
            }
        };

        progressBar.SetValue(data);
    }

    /// <summary>
    /// 初始化阶段
    /// </summary>
    /// <param name="totalCount">需要收集总数</param>
    private void InitClass(int totalCount)
    {
        totalAnswerTxt.text = totalCount.ToString();

        // The marker list needs at least three entries: index 2 marks the full total and index 1
        // the pass mark. Index 1 is offset back from the end by the bar length of the part left
        // after the mark. For example, total 24 at 0.9 gives a pass mark of 21 (21.6 floored) and
        // an offset of −(max−min)×3/24.
        var standardCount = Mathf.FloorToInt(totalCount * ChapterProgressManager.Instance.threshold);

        var noStandardValue = (progressBar.progressMaxSize - progressBar.progressMinSize) * ((totalCount - standardCount) * 1f / totalCount);

        classTxtes[2].Setup(totalCount);
        classTxtes[1].Setup(standardCount, -noStandardValue);
    }
}
