/*
 * Runs a memorize-then-answer round as two timed phases that share leftTime and timeToAdd.
 * StartGame sets isBegin after 0.5 s, and Update counts down the level's StoryDuration while the
 * story picture is shown. At zero the picture area switches to the question, and 4 s later
 * isCountingDown and first are set. The answer phase resets leftTime to ANSWER_TIME, plays the
 * clock intro once, raises GameCountDownEvent every second and GameFailEvent at zero. ShowHint
 * zooms onto the first unmatched answer and returns that zoomed position with its 1-based order
 * inside a NewModeAnswerPosition.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameMemoryMode : GameBaseMode {

    private static int ANSWER_TIME = 30;

    public Text timeText, topText;
    public RectTransform upContainer;
    private NewModePictureArea pictureArea;

    private float timeToAdd;
    private int leftTime;

    public Image clock;
    public Sprite clockInit;
    public Sprite clockStart;
    private bool isBegin;
    
    private bool first;
    
    /// <summary>
    /// The listener is added in Start and removed in OnDestroy, so the event keeps no reference to
    /// this object after it is destroyed.
    /// </summary>
    private void Start() {
        GameEvents.ImageScaleEvent.AddListener(HandleImageScaleChange);
    }

    private void OnDestroy() {
        GameEvents.ImageScaleEvent.RemoveListener(HandleImageScaleChange);
    }

    private void Update() {
        // In the story phase only the on-screen number changes; no GameCountDownEvent is raised.
        if (isBegin) {
            timeToAdd += Time.deltaTime;
            if (timeToAdd >= 1) {
                timeToAdd -= 1;
                leftTime -= 1;
                timeText.text = leftTime.ToString();
                if (leftTime <= 0) {
                    isBegin = false;
                    // The full answer time is shown during the 4 s pause, and the answer countdown
                    // later starts from that same value.
                    timeText.text = ANSWER_TIME.ToString();
                    topText.text = GameSession.RawLevel.LevelInfo.Question;
                    pictureArea.SwitchToQuestion();
                    // isBegin is already false, so this block runs only once; first then triggers
                    // the one-time clock setup below.
                    Timer.Schedule(4, () => {
                        isCountingDown = true;
                        first = true;
                    }, this);
                    
                }
            }
        }
        

        if (isCountingDown) {
            // This resets leftTime and timeToAdd, so any leftover fraction from the story phase
            // does not shorten the first answer second.
            if (first) {
                clock.gameObject.SetActive(true);
                leftTime = ANSWER_TIME;
                timeToAdd = 0;
                clock.rectTransform.DOAnchorPosX(380, 0.6f).SetEase(Ease.OutSine);
                first = false;
                Timer.Schedule(0.8f, () => {
                    clock.sprite = clockStart;   
                    Timer.Schedule(0.1f, () => {
                        clock.sprite = clockInit;   
                    }, this);
                    Timer.Schedule(0.12f, () => {
                        clock.rectTransform.DOAnchorPosX(500, 0.3f);
                    }, this);
                }, this);
                
                Timer.Schedule(1.12f, () => {
                    var seq = DOTween.Sequence();
                    seq.Append(clock.rectTransform.DOAnchorPosY(732, 1f)).Append(clock.rectTransform.DOAnchorPosY(716, 1.5f)).AppendInterval(1).SetLoops(-1);
 
                }, this);
            }
            timeToAdd += Time.deltaTime;
            if (timeToAdd >= 1) {
                timeToAdd -= 1;
                leftTime -= 1;
                timeText.text = leftTime.ToString();
                GameEvents.GameCountDownEvent.Invoke(leftTime);
                // Only the flag and the fail event change here; the clock stays visible and the
                // text keeps its last number.
                if (leftTime <= 0) {
                    GameEvents.GameFailEvent.Invoke();

                    isCountingDown = false;
                }
            }
        }
    }

    public override void StartNewGameSession(NewModeGameSession session) {
        pictureArea = Instantiate(session.RawLevel.PicturePrefab, upContainer) as NewModePictureArea;
        pictureArea.SetAnswers(session.RawLevel.Id, session.Answers, session.RawLevel.LevelInfo.Answer);
        topText.text = session.RawLevel.LevelInfo.Question;
        // The first countdown starts from the level's story duration, not from ANSWER_TIME.
        leftTime = session.RawLevel.LevelInfo.StoryDuration;
        timeText.text = leftTime.ToString();
    }

    public override void StartGame() {
        Timer.Schedule(0.5f, () => {
            isBegin = true;
        }, this);      
    }
    

    
    private void HandleImageScaleChange(float scale) {

    }
    

    public void ResetPictureZoom() {
        pictureArea.ZoomOut();
    }

    public override NewModeAnswerPosition ShowHint() {
        NewModePictureAnswer hintAnswer = null;
        var order = 0;
        foreach (var answer in GameSession.Answers) {
            order++;
            if (!answer.Matched) {
                hintAnswer = answer;
                break;
            }
        }

        if (hintAnswer == null) {
            return null;
        }

        // ZoomIn starts its tweens and returns the point where the answer will sit once they
        // finish, so the hint can point there before the animation ends.
        var curPos = pictureArea.ZoomIn(hintAnswer.Position);
        pictureArea.ShowHint(hintAnswer.Position);
        return new NewModeAnswerPosition(curPos, order);
    }

    public override void HideHint() {
        pictureArea.HideHintMagnifier();   
    }

    public override void BlockClick(bool isBlock) {
        base.BlockClick(isBlock);
        pictureArea.BlockClick(isBlock);
    }
}

/// <summary>
/// Pairs a world position with a 1-based answer order, as returned by ShowHint.
/// </summary>
public class NewModeAnswerPosition {
    public Vector3 Position { get; set; }
    public int Order { get; set; }

    public NewModeAnswerPosition(Vector3 pos, int order) {
        Position = pos;
        Order = order;
    }
}
