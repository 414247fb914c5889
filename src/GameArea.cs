/*
 * Drives the two pictures of a spot-the-difference level: it instantiates an upper and a lower
 * PictureArea from the session's level, places answers in both, and sends hint, zoom, click-block
 * and tutorial requests to both. ShowHint works over two calls: the first marks a rough area and
 * the second zooms to the exact spot. The pending hint is cleared by that second call or by a
 * match event for the same answer. Tutorial steps and image-scale events together swap the hand
 * and pinch overlays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameArea : MonoBehaviour
{
    public RectTransform upContainer;
    public RectTransform downContainer;

    public HandGuide handGuidePrefab;
    public RectTransform pinchGuidePrefab;

    [SerializeField] private Material grayMaterial;
    [SerializeField] private SpecialLevelController specialLevelController;

    protected PictureArea upArea;
    protected PictureArea downArea;
    protected GameSession gameSession;

    /// <summary>
    /// A copy of the session's answers; matched answers are removed from it, and the tutorial
    /// overlays take their target from what remains.
    /// </summary>
    protected List<PictureAnswer> guideHandPos;

    private GameObject upHandObject, downHandObject, pinchObject;
    /// <summary>
    /// The current tutorial step; HandleImageScaleChange acts only while it is 2.
    /// </summary>
    private int guideStep = -1;

    // hint
    protected PictureAnswer curHintAnswer = null;
    private Sequence changeTween;
    /// <summary>
    /// The 1-based position, in gameSession.Answers, of the answer whose first hint stage is
    /// pending; -1 when no hint is pending.
    /// </summary>
    protected int curHintAnswerOrder = -1;
    /// <summary>
    /// 0 is the upper area and 1 the lower; it is picked at the first hint stage and reused by the
    /// second, so both stages use the same picture.
    /// </summary>
    protected int curHintAnswerArea = 0;

    void Start()
    {
        GameEvents.ImageScaleEvent.AddListener(HandleImageScaleChange);
        GameEvents.ClickMatchedEvent.AddListener(OnMatchedEvent);
    }

    private void OnDestroy()
    {
        changeTween?.Kill();
        GameEvents.ImageScaleEvent.RemoveListener(HandleImageScaleChange);
        GameEvents.ClickMatchedEvent.RemoveListener(OnMatchedEvent);
    }

    /// <summary>
    /// Areas from an earlier session must already exist, because they are destroyed once the new
    /// ones finish sliding in.
    /// </summary>
    public void ChangeNextPicture(GameSession session)
    {
        PictureArea lastUp = this.upArea;
        PictureArea lastDown = this.downArea;
        SetGameSession(session);

        RectTransform upRt = this.upArea.GetComponent<RectTransform>();
        RectTransform downRt = this.downArea.GetComponent<RectTransform>();

        // The new areas start one width to the right (720 for a 720-wide area at x 0) and slide to
        // x = 0 over 0.5 s; the old areas are destroyed only when the slide completes.
        upRt.anchoredPosition = new Vector2(upRt.anchoredPosition.x + upRt.rect.width, upRt.anchoredPosition.y);
        downRt.anchoredPosition = new Vector2(downRt.anchoredPosition.x + downRt.rect.width, downRt.anchoredPosition.y);

        this.changeTween = DOTween.Sequence();
        this.changeTween
            .Append(upRt.DOAnchorPosX(0, 0.5f))
            .Join(downRt.DOAnchorPosX(0, 0.5f))
            .OnComplete(() =>
            {
                Destroy(lastUp.gameObject);
                Destroy(lastDown.gameObject);
            });
    }

    public virtual void SetGameSession(GameSession session)
    {
        this.gameSession = session;

        // Same levels use a separate B prefab and answer set for the lower picture; all other
        // types reuse one prefab for both pictures.
        MissionType missionType = session.RawLevel.LevelInfo.MissionType;

        this.upArea = Instantiate<PictureArea>(session.RawLevel.PicturePrefab, upContainer);
        if (missionType == MissionType.Same)
        {
            this.downArea = Instantiate<PictureArea>(session.RawLevel.PicturePrefabB, downContainer);
        }
        else
        {
            this.downArea = Instantiate<PictureArea>(session.RawLevel.PicturePrefab, downContainer);
        }
        this.upArea.Setup(Vector3.one);
        this.downArea.Setup(Vector3.one);

        // For Turns levels the lower area is set up a second time with x = -1, after the plain
        // Vector3.one call.
        if (missionType == MissionType.Turns)
        {
            this.downArea.Setup(new Vector3(-1, 1, 1));
        }

        // Both SetAnswers calls get the same seed; the last argument is false for the upper area
        // and true for the lower one.
        int randomSeed = Random.Range(0, 65536);
        this.upArea.SetAnswers(this.gameSession.RawLevel.Id, this.gameSession.Answers, randomSeed, false);
        if (missionType == MissionType.Same)
        {
            this.downArea.SetAnswers(this.gameSession.RawLevel.Id, this.gameSession.AnswersB, randomSeed, true);
        }
        else
        {
            this.downArea.SetAnswers(this.gameSession.RawLevel.Id, this.gameSession.Answers, randomSeed, true);
        }

        // 设置手势
        this.guideHandPos = this.gameSession.Answers.ToList();
    }

    public void StartGrayMode(MissionType missionType)
    {
        if (missionType == MissionType.Gray)
        {
            this.upArea.ChangeToGrayMode(grayMaterial);
        }
    }

    public bool TryPlaySpecialLevelEffect(MissionType missionType, Action onComplete, PuzzleMode puzzleMode = null)
    {
        // Turns levels play the effect on the lower area and all others on the upper area; the
        // controller's return value is passed straight back.
        return specialLevelController.PlayEnterEffect(this, missionType, missionType == MissionType.Turns ? this.downArea : this.upArea, onComplete, puzzleMode);
    }

    /// <summary>
    /// The matched answer is removed even when step is 0 or less, so the list keeps up with play.
    /// Step 1 shows the hand, step 2 replaces it with the pinch, and step 3 or more clears both.
    /// The target is the third remaining answer, or a random one when two or fewer remain.
    /// </summary>
    public void ShowGuide(int step, PictureAnswer matchedAnswer)
    {
        if (matchedAnswer != null)
        {
            guideHandPos.Remove(matchedAnswer);
        }

        if (step <= 0)
        {
            return;
        }

        this.guideStep = step;
        if (step == 1)
        {
            PictureAnswer ans = null;
            if (this.guideHandPos.Count > 2)
            {
                ans = this.guideHandPos[2];
            }
            this.ShowHandGuide(ans);
            return;
        }
        this.RemoveHandGuide();

        if (step == 2)
        {
            PictureAnswer ans = null;
            if (this.guideHandPos.Count > 2)
            {
                ans = this.guideHandPos[2];
            }
            this.ShowPinchGuide(ans);
            return;
        }
        this.RemovePinchGuide();
    }

    private void ShowHandGuide(PictureAnswer answer)
    {
        if (answer == null)
        {
            // Integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can be
            // picked.
            int randomIndex = Random.Range(0, this.guideHandPos.Count);
            answer = this.guideHandPos[randomIndex];
        }
        this.ShowHandGuide(answer.Position);
    }

    private void ShowHandGuide(Vector2 anchoredPosition)
    {
        HandGuide up = GameObject.Instantiate<HandGuide>(handGuidePrefab, this.upArea.transform);
        up.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
        // Only the upper copy gets SetHandActive(false); the lower copy stays as it was
        // instantiated.
        up.SetHandActive(false);
        this.upHandObject = up.gameObject;

        HandGuide down = GameObject.Instantiate<HandGuide>(handGuidePrefab, this.downArea.transform);
        down.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
        this.downHandObject = down.gameObject;
    }

    private void RemoveHandGuide()
    {
        if (this.upHandObject != null)
        {
            GameObject.Destroy(this.upHandObject);
            this.upHandObject = null;
        }

        if (this.downHandObject != null)
        {
            GameObject.Destroy(this.downHandObject);
            this.downHandObject = null;
        }

    }

    private void ShowPinchGuide(PictureAnswer answer)
    {
        var hand = GameObject.Instantiate<RectTransform>(this.pinchGuidePrefab, this.downArea.transform);
        if (answer == null)
        {
            int randomIndex = Random.Range(0, this.guideHandPos.Count);
            answer = this.guideHandPos[randomIndex];
        }
        hand.anchoredPosition = answer.Position;

        this.pinchObject = hand.gameObject;
    }

    private void RemovePinchGuide()
    {
        if (this.pinchObject != null)
        {
            GameObject.Destroy(this.pinchObject);
            this.pinchObject = null;
        }
    }

    void HandleImageScaleChange(float scale)
    {
        // If the player scales the image during step 2, a hand overlay replaces the pinch at the
        // same position; the pinch overlay is removed in every case.
        if (this.guideStep == 2 && this.pinchObject != null)
        {
            this.ShowHandGuide(this.pinchObject.GetComponent<RectTransform>().anchoredPosition);
        }

        this.RemovePinchGuide();
    }

    public void ResetPictureZoom()
    {
        this.upArea.ZoomOut();
        this.downArea.ZoomOut();
    }

    private void OnMatchedEvent(int index)
    {
        // If the matched index equals the stored 1-based order, the pending first stage is
        // dropped, so the next ShowHint starts again at the first stage.
        if (this.curHintAnswer != null && this.curHintAnswerOrder == index)
        {
            this.curHintAnswer = null;
            this.curHintAnswerOrder = -1;
        }
    }

    /// <summary>
    /// Returns null when every answer is matched or when it runs the first stage; the second stage
    /// returns the zoomed target and the 1-based order.
    /// </summary>
    public virtual AnswerPosition ShowHint()
    {
        PictureAnswer focusAnswer = null;
        int focusOrder = 0;
        // focusOrder counts up before the check, so it is 1-based: with [matched, unmatched, ...]
        // the loop stops at the second answer with focusOrder 2.
        foreach (var answer in gameSession.Answers)
        {
            focusOrder++;
            if (answer.Matched == false)
            {
                focusAnswer = answer;
                break;
            }
        }

        if (focusAnswer == null)
        {
            return null;
        }

        MissionType missionType = this.gameSession.RawLevel.LevelInfo.MissionType;
        // Night levels always get the hint on the lower area, whatever the random pick.
        bool lightByNight = missionType == MissionType.Night;

        if (this.curHintAnswer == null)
        {
            this.curHintAnswer = focusAnswer;
            this.curHintAnswerOrder = focusOrder;
            this.upArea.ZoomOut();
            this.downArea.ZoomOut();

            this.curHintAnswerArea = Random.Range(0, 2);
            Vector3 targetPos;
            if ((this.curHintAnswerArea == 1) || lightByNight)
            {
                // The rough hint box is half the area's size, e.g. 400 x 300 for an 800 x 600
                // area.
                Vector2 hintSize = this.downArea.GetComponent<RectTransform>().sizeDelta / 2;
                targetPos = GetTargetPosition(focusAnswer.Position, hintSize);
                this.downArea.ShowAreaHint(targetPos, hintSize);
            }
            else
            {
                Vector2 hintSize = this.upArea.GetComponent<RectTransform>().sizeDelta / 2;
                targetPos = GetTargetPosition(focusAnswer.Position, hintSize);
                this.upArea.ShowAreaHint(targetPos, hintSize);
            }
            return null;
        }
        else
        {
            // Both areas zoom in, but the exact hint appears only on the area picked at the first
            // stage, and that area's zoomed position is returned. The answer used is the first
            // unmatched one now, not the stored curHintAnswer.
            this.curHintAnswer = null;
            this.curHintAnswerOrder = -1;
            Vector3 targetPosUp = this.upArea.ZoomIn(focusAnswer.Position);
            Vector3 targetPosDoen = this.downArea.ZoomIn(focusAnswer.Position);
            Vector3 targetPos;
            if ((this.curHintAnswerArea == 1) || lightByNight)
            {
                this.downArea.ShowHint(focusAnswer.Position);
                targetPos = targetPosDoen;
            }
            else
            {
                this.upArea.ShowHint(focusAnswer.Position);
                targetPos = targetPosUp;
            }
            return new AnswerPosition(targetPos, focusOrder);
        }
    }

    /// <summary>
    /// Picks a random centre near pos, clamped to plus or minus half of hintSize. With hintSize 400
    /// x 300, the half is 200 x 150 and the offset 160 x 120. So x is pos.x plus a value in [-160,
    /// 161], then clamped to [-200, 200].
    /// </summary>
    protected Vector2 GetTargetPosition(Vector2 pos, Vector2 hintSize)
    {
        Vector2 halfhintSize = hintSize / 2;
        Vector2 offset = halfhintSize * 0.8f;
        Vector2 new_pos = new Vector2(pos.x + Random.Range(-offset.x, offset.x + 1),
            pos.y + Random.Range(-offset.y, offset.y + 1));
        if (new_pos.x < -halfhintSize.x) new_pos.x = -halfhintSize.x;
        else if (new_pos.x > halfhintSize.x) new_pos.x = halfhintSize.x;
        if (new_pos.y < -halfhintSize.y) new_pos.y = -halfhintSize.y;
        else if (new_pos.y > halfhintSize.y) new_pos.y = halfhintSize.y;
        return new_pos;
    }

    public void HideHint()
    {
        this.upArea.HideHintMagnifier();
        this.downArea.HideHintMagnifier();
    }

    /// <summary>
    /// Has no stages: it zooms both areas out and marks the first unmatched answer on both; it does
    /// nothing once all answers are matched.
    /// </summary>
    public void ShowAutoHint()
    {
        PictureAnswer focusAnswer = null;
        foreach (var answer in gameSession.Answers)
        {
            if (answer.Matched == false)
            {
                focusAnswer = answer;
                break;
            }
        }

        if (focusAnswer == null)
        {
            return;
        }

        this.upArea.ZoomOut();
        this.downArea.ZoomOut();

        this.upArea.ShowAutoHint(focusAnswer.Position);
        this.downArea.ShowAutoHint(focusAnswer.Position);
    }

    public void BlockClick(bool isBlock)
    {
        this.upArea.BlockClick(isBlock);
        this.downArea.BlockClick(isBlock);
    }
}

/// <summary>
/// The result of the second hint stage: the position returned by ZoomIn and the answer's 1-based
/// order within the session's Answers.
/// </summary>
public class AnswerPosition
{
    public Vector3 Position { get; set; }

    public int Order { get; set; }

    public AnswerPosition(Vector3 pos, int order)
    {
        this.Position = pos;
        this.Order = order;
    }
}
