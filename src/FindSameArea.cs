/*
 * A picture area where an answer counts only after two matches with the same order, one per
 * picture. The first match stores the order and marks it if this area was tapped; a second equal
 * order clears the store and runs the base handling, while a different one just clears it.
 */
using UnityEngine.UI;
using UnityEngine;

public class FindSameArea : PictureArea
{
    private int matchOrder = -1;

    protected override void OnAnswerMatched(int answerOrder)
    {
        if (matchOrder == -1)
        {
            matchOrder = answerOrder;
            
            // 如果是自己这片区域被点击的，即自己是要选中的那张图
            if (isSelfClicked)
            {
                isSelfClicked = false;
                CreateMark(answerOrder);
            }
        }
        else
        {
            if (matchOrder == answerOrder)
            {
                matchOrder = -1;
                base.OnAnswerMatched(answerOrder);

            }
            else
            {
                MatchWrong();
            }
        }
        
    }

    /// <summary>
    /// Stores the answers and loads the level's find-same picture, chosen by isDown.
    /// </summary>
    public override void SetAnswers(int levelId, PictureAnswer[] answers, int random, bool isDown = false)
    {
        this.answers = answers;
        rawImage.texture = MonoSingleton<StoryAssetsManager>.Instance.GetFindSameLevelPicture(levelId, isDown);
    }

    private void MatchWrong()
    {
        matchOrder = -1;
    }
}
