/*
 * Shows one level's correct-answer progress with star markers along a bar. Init stores the
 * recorder, sets the bar without animation and places the first two stars. Correct re-reads the
 * recorder and animates the bar. When the animation completes, every star earned so far is marked
 * collected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CollectStarProBar : MonoBehaviour
{
    [SerializeField]
    private ProgressBar starProBar;
    [SerializeField]
    private List<CollectedStar> stars;

    LevelRecorder levelRecorder;

    public void Init(LevelRecorder levelRecorder)
    {
        this.levelRecorder = levelRecorder;
        SetStarProBar(false);
        stars.ForEach(p => p.Init());

        // Star 1 sits at one answer's share of the bar and star 2 at the two-star threshold's
        // share: total 10, max size 500 and threshold 7 give 50 and 350.
        var width = starProBar.progressMaxSize * (1f / levelRecorder.totalAnswerCount);

        var rectTransform = stars[0].GetComponent<RectTransform>();
      
        rectTransform.anchoredPosition = new Vector2(width, rectTransform.anchoredPosition.y);

        width = starProBar.progressMaxSize * (levelRecorder.twoStarThreshold * 1f / levelRecorder.totalAnswerCount);

        rectTransform = stars[1].GetComponent<RectTransform>();

        rectTransform.anchoredPosition = new Vector2(width, rectTransform.anchoredPosition.y);
    }

    public void Correct()
    {
        SetStarProBar();
    }


    private void SetStarProBar(bool isHasAni = true,Action onComplete = null)
    {
        var current = levelRecorder.correctCount;
        var total = levelRecorder.totalAnswerCount;

        var value = (float)current / total;

        var data = new ProgressPlusData(){
            value = value,
            isWithAnimation = isHasAni,
            duration = 0.35f,
            onComplete = () => {
                if (onComplete != null)
                {
                    onComplete();
                }

                TryChangeStarState();
            }
        };

        starProBar.SetValue(data);
    }

    private void TryChangeStarState()
    {
        // Marks every earned star again on each update, from index 0 upward.
        for (int i = 0; i < levelRecorder.collectStar; i++)
        {
            stars[i].Collected(i);
        }
    }
}
