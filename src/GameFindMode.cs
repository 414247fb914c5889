/*
 * Runs a timed find-the-spot round. StartNewGameSession spawns the level's picture area under
 * pictureContainer, passes it the answers and resets the clock text. StartGame sets isCountingDown
 * half a second later, and Update then takes one second off leftTime for each accumulated second
 * of frame time. The first counting frame slides the clock in, flashes its sprite and starts an
 * endless bobbing loop. When time reaches zero the clock hides, the question text comes back and
 * GameFailEvent fires; ShowHint points at the first unmatched answer and reports its 1-based
 * order.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameFindMode : GameBaseMode {

    /// <summary>
    /// Starting seconds for each session; StartNewGameSession copies it into leftTime.
    /// </summary>
    private static int ANSWER_TIME = 30;

    public Text timeText, topText;
    public RectTransform pictureContainer;
    private PictureFindArea pictureArea;

    private float timeToAdd;
    private int leftTime;

    public Image clock;
    public Sprite clockInit;
    public Sprite clockStart;
    private bool isBegin;
    
    private bool first;

    private void Update() {
        if (isCountingDown) {
            // isBegin makes the clock intro run once, so its tweens and timers are not scheduled
            // again on every later counting frame.
            if (!isBegin) {
                clock.gameObject.SetActive(true);
                timeToAdd = 0;
                clock.rectTransform.DOAnchorPosX(380, 0.6f).SetEase(Ease.OutSine);
                isBegin = true;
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
            
            // Leftover time carries over: a 1.3 s frame leaves 0.3 in timeToAdd. Because this is
            // an if and not a loop, at most one second is taken off per frame, and a 2.5 s stall
            // is paid off over two frames.
            timeToAdd += Time.deltaTime;
            if (timeToAdd >= 1) {
                timeToAdd -= 1;
                leftTime -= 1;
                timeText.text = leftTime.ToString();
                GameEvents.GameCountDownEvent.Invoke(leftTime);
                // The <= check ends the round on the tick that reaches zero, and clearing
                // isCountingDown stops any further ticks or events.
                if (leftTime <= 0) {
                    clock.gameObject.SetActive(false);
                    isCountingDown = false;
                    timeText.text = "";
                    topText.text = GameSession.RawLevel.LevelInfo.Question;
                    GameEvents.GameFailEvent.Invoke();
                }
            }
        }
    }

    public override void StartNewGameSession(NewModeGameSession session) {
        pictureArea = Instantiate(session.RawLevel.PicturePrefab, pictureContainer) as PictureFindArea;
        pictureArea.SetAnswers(session.RawLevel.Id, session.Answers);
        topText.text = session.RawLevel.LevelInfo.Question;
        leftTime = ANSWER_TIME;
        timeText.text = leftTime.ToString();
    }

    public override void StartGame() {
        Timer.Schedule(0.5f, () => {
            isCountingDown = true;
        }, this);      
    }

    public override NewModeAnswerPosition ShowHint() {
        NewModePictureAnswer hintAnswer = null;
        // order counts answers up to and including the chosen one, so if the first unmatched
        // answer is at index 2 the reported order is 3.
        var order = 0;
        foreach (var answer in GameSession.Answers) {
            order++;
            if (!answer.Matched) {
                hintAnswer = answer;
                break;
            }
        }

        // This is null when every answer is already matched or when the list is empty, and the
        // caller gets null with no hint shown.
        if (hintAnswer == null) {
            return null;
        }

        
        var guideFinger =  pictureArea.ShowHint(hintAnswer.Position);
        return new NewModeAnswerPosition(guideFinger.transform.position, order);
    }

    public override void HideHint() {
        pictureArea.HideHintMagnifier();
    }

    public override void BlockClick(bool isBlock) {
        base.BlockClick(isBlock);
        pictureArea.BlockClick(isBlock);
    }
}
