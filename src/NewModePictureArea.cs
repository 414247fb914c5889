/*
 * Shows a story picture, then a hidden answer picture, and judges one tap on the answer picture.
 * Start shows the story side, subscribes to the pivot, scale and anchor events that pan and zoom
 * storyTransform, and adds a magnifying guide when the story has no Animator. SwitchToQuestion
 * fades the story out, shows a ReadyGo overlay for 3 s, then reveals the answer picture. Taps
 * there pass through OnPointerClick to MatchAnswer, and a tap inside any answer region sets
 * gameOver and raises win or fail. ZoomIn, ZoomOut and ShowHint drive the hint on the story
 * picture, and AdjustImageAnchorPosition keeps the scaled picture covering its rect.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class NewModePictureArea : LevelArea, IPointerClickHandler {

    public RectTransform storyTransform;
    public RectTransform answerTransform;

    public GameObject correctMarkPrefab, wrongMarkPrefab, magnifyingGuidePrefab;

    private NewModePictureAnswer[] answers;

    /// <summary>
    /// 1-based order of the single answer that counts as correct; MatchAnswer compares it with i +
    /// 1.
    /// </summary>
    private int answerOrder;

    private Camera imageCamera;

    //是否双指
    private bool isPinching, isDragging, blocksClick;
    private Vector2 dragStartPos;

    private HintMagnifier hintMagnifier;

    /// <summary>
    /// MatchAnswer sets this just before raising ClickMatchedEvent, so OnAnswerMatched can tell a
    /// match from this object's own tap apart from one raised elsewhere.
    /// </summary>
    private bool isSelfClicked;

    private bool gameOver;
    
    /// <summary>
    /// Holds the SwitchToQuestion sequence so it can be killed on re-entry or on destroy, which
    /// also runs its OnKill cleanup.
    /// </summary>
    private Sequence storySeq;

    //放大系数
    private float zoomSpeed = 0.001f, scale = 1;

    private void Awake() {
        // Cached for ScreenPointToLocalPointInRectangle in OnPointerClick.
        imageCamera = Camera.main;
    }

    private void Start() {
        storyTransform.gameObject.SetActive(true);
        answerTransform.gameObject.SetActive(false);
        GameEvents.ClickMatchedEvent.AddListener(OnAnswerMatched);

        GameEvents.ImagePivotEvent.AddListener(HandleImagePivotChange);
        GameEvents.ImageScaleEvent.AddListener(HandleImageScaleChange);
        GameEvents.ImageAnchorEvent.AddListener(HandleImageAnchorChange);

        // GetComponentInChildren also checks storyTransform itself, so the guide is added only
        // when no active Animator exists anywhere in the story hierarchy.
        var animator = storyTransform.gameObject.GetComponentInChildren<Animator>();
        if (null == animator) {
            Instantiate(magnifyingGuidePrefab, storyTransform.transform);   
        }
    }

    private void OnDestroy() {
        // Killing the sequence runs its OnKill, which removes any ReadyGo overlay still on screen.
        if (storySeq != null) {
            storySeq.Kill();
        }
        GameEvents.ClickMatchedEvent.RemoveListener(OnAnswerMatched);

        GameEvents.ImagePivotEvent.RemoveListener(HandleImagePivotChange);
        GameEvents.ImageScaleEvent.RemoveListener(HandleImageScaleChange);
        GameEvents.ImageAnchorEvent.RemoveListener(HandleImageAnchorChange);
    }


    public void BlockClick(bool isBlock) {
        blocksClick = isBlock;
    }

    /// <summary>
    /// Re-clamps the story picture's current position using its live pivot and x scale.
    /// </summary>
    private void LimitToBoundary() {
        var pivot = storyTransform.pivot;
        var anchorLocalPos = storyTransform.anchoredPosition;
        var scale = storyTransform.localScale.x;
        storyTransform.anchoredPosition = AdjustImageAnchorPosition(anchorLocalPos, scale, pivot);
    }

    /// <summary>
    /// diff is the offset of the scaled picture's left and bottom edges, measured with the rect's
    /// half size as the frame. A positive value means a gap on that side, and diff plus the scaled
    /// size below the rect size means a gap on the far side. That edge is snapped flush, and only
    /// the first branch applies per axis. Example: width 100, scale 2, pivot 0.5, x 60 gives diff
    /// 10, so x becomes 50; x -70 gives diff -120, then 80 &lt; 100, so x becomes -50.
    /// </summary>
    private Vector2 AdjustImageAnchorPosition(Vector2 targetPos, float targetScale, Vector2 pivot) {
        var rectSize = storyTransform.rect.size;
        var scaledImageSize = rectSize * targetScale;
        var pivotVector = new Vector2(pivot.x * scaledImageSize.x, pivot.y * scaledImageSize.y);

        var newPosition = targetPos;

        var diff = newPosition + rectSize / 2 - pivotVector;
        if (diff.x > 0) {
            newPosition.x = pivotVector.x - rectSize.x / 2;
        }
        else if (diff.x + scaledImageSize.x < rectSize.x) {
            newPosition.x = pivotVector.x - rectSize.x / 2 + rectSize.x - scaledImageSize.x;
        }

        if (diff.y > 0) {
            newPosition.y = pivotVector.y - rectSize.y / 2;
        }
        else if (diff.y + scaledImageSize.y < rectSize.y) {
            newPosition.y = pivotVector.y - rectSize.y / 2 + rectSize.y - scaledImageSize.y;
        }

        return newPosition;
    }
    

    /// <summary>
    /// Changes the pivot without moving the picture on screen by shifting localPosition by the
    /// pivot change times size times scale. Example: width 200, scale 2, pivot x from 0 to 0.5
    /// gives a delta of -200, so localPosition.x grows by 200. The x scale is applied to both axes,
    /// matching the uniform scales set in this class.
    /// </summary>
    private static void SetPivot(RectTransform rectTransform, Vector2 pivot) {
        if (rectTransform == null) {
            return;
        }

        var size = rectTransform.rect.size;
        var deltaPivot = rectTransform.pivot - pivot;
        var deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y)
            * rectTransform.localScale.x; // 计算变化

        rectTransform.pivot = pivot;
        rectTransform.localPosition -= deltaPosition;
    }

    /// <summary>
    /// answerOrder here is the event's 1-based value and shadows the field; the correct mark is
    /// placed at that answer's stored position on the answer picture.
    /// </summary>
    private void OnAnswerMatched(int answerOrder) {
        HideHintMagnifier();
        var anchoredPosition = answers[answerOrder - 1].Position;

        var correctMark = Instantiate(correctMarkPrefab, answerTransform.transform);
        
        correctMark.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;

        //如果自己点击的瞬间通知主界面提示
        if (isSelfClicked) {
            // It is cleared before the event fires, so one tap reports its position once.
            isSelfClicked = false;
            GameEvents.ClickMatchedPositionEvent.Invoke(new AnswerPosition(correctMark.transform.position, answerOrder));
        }
    }



    
    private void HandleImagePivotChange(Vector2 pivot) {
        SetPivot(storyTransform, pivot);
    }
    
    private void HandleImageScaleChange(float scale) {
        storyTransform.localScale = scale * Vector3.one;
    }

    /// <summary>
    /// A new anchor position is always clamped, so event-driven panning cannot open a gap at the
    /// edges.
    /// </summary>
    private void HandleImageAnchorChange(Vector2 anchorPos) {
        storyTransform.anchoredPosition = anchorPos;
        LimitToBoundary();
    }

    /// <summary>
    /// The array reference itself is stored, so MatchAnswer and OnAnswerMatched see the same answer
    /// objects as the caller.
    /// </summary>
    public void SetAnswers(int levelId, NewModePictureAnswer[] answers, int answerOrder) {
        this.answers = answers;
        this.answerOrder = answerOrder;
    }
    
    

    
    public void SwitchToQuestion() {
        if (storySeq != null) {
            storySeq.Kill();
        }
        // Each side fades through its CanvasGroup if it has one, otherwise through its Image; with
        // neither, that fade step is left out of the sequence.
        var fadeGroup = storyTransform.GetComponent<CanvasGroup>();
        var answerGroup = answerTransform.GetComponent<CanvasGroup>();
        var fadeImage = storyTransform.GetComponent<Image>();
        var answerImage = answerTransform.GetComponent<Image>();
        // readyGo is captured by both the OnKill handler and the later callback, so whichever runs
        // first destroys the overlay and the other finds null.
        GameObject readyGo = null;
        
        var sequence = DOTween.Sequence();
        storySeq = sequence;
        // A kill before the answer shows takes the ReadyGo overlay with it.
        sequence.OnKill(() => {
            if (readyGo) {
                Object.Destroy(readyGo);
            }
        });
        if (fadeGroup != null) {
            sequence.Append(fadeGroup.DOFade(0, 1));
        }
        else if (fadeImage != null) {
            sequence.Append(fadeImage.DOFade(0, 1));
        }
        // The answer alpha is set to 0 while the answer picture is still inactive, so the later
        // fade-in starts from invisible.
        sequence.AppendCallback(() => {
            storyTransform.gameObject.SetActive(false);
            if (answerGroup != null) {
                answerGroup.alpha = 0;
            }
            else if (answerImage != null) {
                UnityUtil.SetAlpha(answerImage, 0);
            }

            var readyGoPrefab = Resources.Load<GameObject>("Prefabs/ReadyGo/ReadyGo");
            readyGo = Instantiate(readyGoPrefab, transform);
        });
        sequence.AppendInterval(3);
        // This runs after the 3 s interval: the answer picture becomes active and the overlay is
        // removed before the fade-in.
        sequence.AppendCallback(() => {
            answerTransform.gameObject.SetActive(true);
            if (readyGo) {
                Object.Destroy(readyGo);
                readyGo = null;
            }
        });
        if (answerGroup != null) {
            sequence.Append(answerGroup.DOFade(1, 1));
        } else if (answerImage != null) {
            sequence.Append(answerImage.DOFade(1, 1));
        }
    }
    
    /// <summary>
    /// The magnifier is kept so HideHintMagnifier can destroy it later; it is placed under the
    /// story picture at the answer's position.
    /// </summary>
    public HintMagnifier ShowHint(Vector2 hintPosition) {
        hintMagnifier = HintMagnifier.Zoom(storyTransform.transform, hintPosition);
        return hintMagnifier;
    }

    /// <summary>
    /// The pivot is centred first so the zero target means the centred position. The tweens run
    /// only when scale is above 1, which only ZoomIn sets.
    /// </summary>
    public void ZoomOut() {
        SetPivot(storyTransform, new Vector2(0.5f, 0.5f));
        if (scale > 1) {
            storyTransform.DOAnchorPos(Vector2.zero, 0.4f);
            storyTransform.DOScale(Vector3.one, 0.4f);
            scale = 1;
        }
        
    }

    //按下时调用，放大到指定的位置， 并且返回主界面 提示位置
    public Vector3 ZoomIn(Vector2 position) {
        // Centring the pivot first keeps the picture from jumping and makes an answer's position
        // map to position times scale from the pivot.
        var mPivot = new Vector2(0.5f, 0.5f);
        
        //防止设置后跳变，先还原
        
        SetPivot(storyTransform, mPivot); 

        scale = 2f;

        // 计算放大后的锚点位置
        var targetAnchorLocalPos = position * -scale;
        // Centring the answer means moving the picture by -position times scale, then clamping.
        // Example: position x 40 at scale 2 gives -80, and with width 100 this clamps to -50.
        targetAnchorLocalPos = AdjustImageAnchorPosition(targetAnchorLocalPos, scale, mPivot);

        // The final scale and position are applied briefly to read a world point and then
        // restored, so the tweens below start from the current state.
        var originScale = storyTransform.localScale;
        var originAnchorLocalPos = storyTransform.anchoredPosition;

        // 计算交互界面坐标
        storyTransform.localScale = scale * Vector3.one;
        // A child at local point position lands at anchoredPosition plus position times scale, so
        // the transform's world position read next is where the answer will sit after the zoom.
        storyTransform.anchoredPosition = targetAnchorLocalPos + position * scale;

        var hintPos = storyTransform.position;
        
        storyTransform.localScale = originScale;
        storyTransform.anchoredPosition = originAnchorLocalPos;

        var durationScaleAnim = 0.5f;
        storyTransform.DOScale(scale * Vector3.one, durationScaleAnim);
        storyTransform.DOAnchorPos(targetAnchorLocalPos, durationScaleAnim);

        return hintPos;
    }

    public void OnPointerClick(PointerEventData eventData) {
        // Taps during drags or pinches, or while clicks are blocked, are ignored.
        if (isDragging || blocksClick || (isPinching || eventData.dragging)) {
            return;
        }

        // 检测是否拖拽
        if ((eventData.position - eventData.pressPosition).magnitude > 20) {
            return;
        }

        // Taps are judged only once SwitchToQuestion has shown the answer picture, and gameOver
        // then limits this to one judged tap.
        if (!answerTransform.gameObject.activeSelf) {
            return;
        }

        if (gameOver) {
            return;
        }
        

        Vector2 posInImageContainer;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(answerTransform,
            eventData.position, imageCamera, out posInImageContainer);
        // Converts the pivot-relative local point to one measured from the rect centre, the frame
        // MatchAnswer uses. Example: pivot (0,0) and size 400×300 add (-200,-150).
        var pivotOffset = answerTransform.pivot - Vector2.one / 2;
        var rectSize = answerTransform.rect.size;
        posInImageContainer += new Vector2(pivotOffset.x * rectSize.x, pivotOffset.y * rectSize.y);

        // An OutOfBounds result changes nothing, so the player can tap again.
        NewModeMatchResult matchResult = MatchAnswer(posInImageContainer);
        if (matchResult == NewModeMatchResult.Correct) {
            gameOver = true;
            GameEvents.GameWinEvent.Invoke();
        }

        if (matchResult == NewModeMatchResult.Wrong) {
            var wrongMark = Instantiate(wrongMarkPrefab, answerTransform.transform);
            wrongMark.GetComponent<RectTransform>().anchoredPosition = posInImageContainer;
            gameOver = true;
            GameEvents.GameFailEvent.Invoke();
        }
        
        

    }

    /// <summary>
    /// Each answer is an axis-aligned box centred on its stored Position with its rect's size.
    /// Strict comparisons leave the box edges out, and the first box in array order that holds the
    /// point decides the result, so where boxes overlap the lower index wins.
    /// </summary>
    private NewModeMatchResult MatchAnswer(Vector2 position) {
        var result = NewModeMatchResult.OutOfBounds;
        for (int i = 0; i < answers.Length; i++) {
            var answer = answers[i];
            var rect = answer.RrectTransform.rect;
            var cornerOffsetLeft = answer.Position.x - rect.width / 2;
            var cornerOffsetRight = answer.Position.x + rect.width / 2;
            var cornerOffsetUp = answer.Position.y + rect.height / 2;
            var cornerOffsetBottom = answer.Position.y - rect.height / 2;

            if (position.x > cornerOffsetLeft && position.x < cornerOffsetRight
                                              && position.y > cornerOffsetBottom && position.y < cornerOffsetUp) {
                var matchedAnswerOrder = i + 1;
                if (matchedAnswerOrder == answerOrder) {
                    isSelfClicked = true;
                    GameEvents.ClickMatchedEvent.Invoke(matchedAnswerOrder);
                    result = NewModeMatchResult.Correct;
                    break;
                }
                result = NewModeMatchResult.Wrong;
                break;
            }
        }

        return result;
    }
    
    /// <summary>
    /// Does nothing when no magnifier is shown; clearing the field stops a second call from
    /// destroying it twice.
    /// </summary>
    public void HideHintMagnifier() {
        if (hintMagnifier != null) {
            Destroy(hintMagnifier.gameObject);
            hintMagnifier = null;
        }
    }

    /// <summary>
    /// Loads the particle prefab from Resources and spawns it under the given parent.
    /// </summary>
    private void AddEffects(Transform parentTransform) {
        var prefab = Resources.Load < GameObject>("Prefabs/CorrectParticle");
        Instantiate(prefab, parentTransform);
    }
}
