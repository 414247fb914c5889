/*
 * Battle area holding an up and a down picture with their answer sets. SetBattleMatch clears old
 * correct marks, binds the base class's upArea and downArea, and gives each picture its generated
 * answers. ShowHint works in two calls: the first highlights the region of the first unmatched
 * answer in a randomly picked area and returns null. The second zooms both areas in, marks the
 * exact spot in that same area, and returns its position and order. NextLevel builds fresh areas
 * from the prefab and animates from the old pair to them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// 图片大战游戏区域
/// </summary>
public class PhotoGameArea : GameArea
{
    #region Property and Field

    [SerializeField]
    private PhotoPictureArea upPicArea;
    [SerializeField]
    private PhotoPictureArea downPicArea;
    [SerializeField]
    private PhotoPictureArea picAreaPrefab;

    PictureAnswer[] upAnswers;
    PictureAnswer[] downAnswers;
    #endregion

    public void SetBattleMatch(LevelResConfig levelConfig)
    {
        // A null config leaves the current pictures and answers as they are.
        if(levelConfig == null)
        {
            return;
        }
        DestroyCorrect(upPicArea.GetCorrects());
        DestroyCorrect(downPicArea.GetCorrects());

        upArea = upPicArea;
        downArea = downPicArea;

        upAnswers = levelConfig.GenerateAnswers(0);
        downAnswers = levelConfig.GenerateAnswers(1);

        upPicArea.SetPicture(levelConfig.Textures[0], upAnswers);
        downPicArea.SetPicture(levelConfig.Textures[1], downAnswers);
    }

    public override AnswerPosition ShowHint()
    {
        PictureAnswer nextAnswer = null;
        int doneCount = 0;
        // doneCount ends as the 1-based order of the first unmatched up answer: with the first two
        // matched it is 3.
        foreach (var pictureAnswer in upAnswers)
        {
            doneCount += 1;
            if (!pictureAnswer.Matched)
            {
                nextAnswer = pictureAnswer;
                break;
            }
        }

        if (nextAnswer == null)
        {
            // All answers matched: there is no hint to give.
            return null;
        }

        if (curHintAnswer == null)
        {
            curHintAnswer = nextAnswer;
            curHintAnswerOrder = doneCount;
            upArea.ZoomOut();
            downArea.ZoomOut();
            // 0 picks the up area and 1 the down one; the second call reads this choice back.
            curHintAnswerArea = Random.Range(0, 2);
            if (curHintAnswerArea == 1)
            {
                var size = downArea.GetComponent<RectTransform>().sizeDelta / 2;
                var target_pos = GetTargetPosition(nextAnswer.Position, size);
                downArea.ShowAreaHint(target_pos, size);
            }

            else
            {
                var size = upArea.GetComponent<RectTransform>().sizeDelta / 2;
                var target_pos = GetTargetPosition(nextAnswer.Position, size);
                upArea.ShowAreaHint(target_pos, size);
            }
            return null;
        }
        else
        {
            curHintAnswer = null;
            curHintAnswerOrder = -1;
            // before is the zero-based index: order 3 gives index 2.
            var before = doneCount- 1;

            var upTargetPos = upArea.ZoomIn(nextAnswer.Position);
            var downTargetPos = downArea.ZoomIn(nextAnswer.Position);

            Vector3 target_pos;

            if (curHintAnswerArea == 0)
            {
                upArea.ShowHint(upAnswers[before].Position);
                target_pos = upTargetPos;
            }
            else
            {
                downArea.ShowHint(downAnswers[before].Position);
                target_pos = downTargetPos;
            }

            return new AnswerPosition(target_pos, doneCount);
        }
    }
       
    public void NextLevel(LevelResConfig levelConfig, Action callback)
    {
        var old_up = upPicArea.GetComponent<RectTransform>();
        var old_down = downPicArea.GetComponent<RectTransform>();

        DestroyCorrect(upPicArea.GetCorrects());
        DestroyCorrect(downPicArea.GetCorrects());

        upPicArea = Instantiate(picAreaPrefab, upPicArea.transform.parent);
        downPicArea = Instantiate(picAreaPrefab, downPicArea.transform.parent);

        RectTransform up_rect = upPicArea.GetComponent<RectTransform>();
        RectTransform down_rect = downPicArea.GetComponent<RectTransform>();

        up_rect.anchoredPosition = ChallengeLevelAnimation.GetAnchoredPosiotion(up_rect);
        // The down area starts mirrored through the origin: an up offset of (0, 1200) puts it at
        // (0, -1200).
        down_rect.anchoredPosition = -up_rect.anchoredPosition;

        SetBattleMatch(levelConfig);

        // The old areas are destroyed only after the caller's callback, once the animation calls
        // back.
        callback += () =>
        {
            Destroy(old_up.gameObject);
            Destroy(old_down.gameObject);
        };

        ChallengeLevelAnimation.ShowAnimation(old_up, old_down, up_rect, down_rect, callback);
    }

    private void DestroyCorrect(List<GameObject> objs)
    {
        objs.ForEach(p => { Destroy(p.gameObject); });
    }

}
