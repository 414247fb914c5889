/*
 * Displays a level picture that can be dragged and pinch-zoomed, and tests taps against the answer
 * positions. Update reads input each frame: two touches drive a pinch, and a held mouse button
 * drives a drag. Pinch changes go out through GameEvents as pivot, scale and anchor, so every
 * subscribed picture applies the same transform, while a drag moves only this picture. A tap on an
 * answer raises ClickMatchedEvent, whose handler places marks, and CheckIfWin then reports a win
 * or a block.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class PictureArea : MonoBehaviour, IPointerClickHandler
{
    public RawImage rawImage;
    public Image correctMarkPrefab;
    public Image wrongMarkPrefab;
    public DiffItem[] diffItems;
    /// <summary>
    /// Filled by SetAnswers. MatchAnswer numbers answers from 1 by array index, and OnAnswerMatched
    /// subtracts 1, so both refer to the same entry.
    /// </summary>
    protected PictureAnswer[] answers;

    private float zoomSpeed = 0.001f;
    /// <summary>
    /// The current zoom factor, kept between 1 and 2 by OnPinch. The RectTransform's local scale is
    /// this value times sourceScale.
    /// </summary>
    private float scale = 1;
    /// <summary>
    /// The base scale from Setup. A negative x, as for a mirrored picture, makes
    /// AdjustImageAnchorPosition measure the pivot from the other side.
    /// </summary>
    private Vector3 sourceScale = Vector3.one;
    private Camera imageCamera;
    private bool isPinching;
    private bool isDragging;
    /// <summary>
    /// Set once a pinch starts or a drag moves more than 10 local units. OnPointerClick then
    /// ignores taps while the drag is flagged.
    /// </summary>
    private bool blocksClick;
    private Vector2 dragStartPos;
    private HintMagnifier hintMagnifier;
    private List<GameObject> corrects;
    /// <summary>
    /// True only from this picture's own hit in MatchAnswer until its OnAnswerMatched runs, so only
    /// the tapped picture raises ClickMatchedPositionEvent.
    /// </summary>
    protected bool isSelfClicked;

    private int CorrectTime;
    private RectTransform rectTransform;
    private Vector3 starDragOffset;

    public void Setup(Vector3 scale)
    {
        this.sourceScale = scale;
    }

    public void ChangeToGrayMode(Material material)
    {
        this.rawImage.material = material;

        foreach (var itm in GetComponentsInChildren<Image>())
        {
            itm.material = material;
        }
    }

    void Awake()
    {
        imageCamera = Camera.main;
        corrects = new List<GameObject>();
        CorrectTime = 0;

        if (null == rawImage)
        {
            rawImage = GetComponent<RawImage>();
        }

        // After this line, rectTransform and rawImage.rectTransform are the same object, and the
        // class uses both names for it.
        rectTransform = rawImage.rectTransform;
    }

    // Use this for initialization
    void Start()
    {
        GameEvents.ClickMatchedEvent.AddListener(OnAnswerMatched);
        GameEvents.ImagePivotEvent.AddListener(HandleImagePivotChange);
        GameEvents.ImageScaleEvent.AddListener(HandleImageScaleChange);
        GameEvents.ImageAnchorEvent.AddListener(HandleImageAnchorChange);
    }

    void OnDestroy()
    {
        GameEvents.ClickMatchedEvent.RemoveListener(OnAnswerMatched);
        GameEvents.ImagePivotEvent.RemoveListener(HandleImagePivotChange);
        GameEvents.ImageScaleEvent.RemoveListener(HandleImageScaleChange);
        GameEvents.ImageAnchorEvent.RemoveListener(HandleImageAnchorChange);
    }

    // Update is called once per frame
    void Update()
    {
        // Two touches take priority. Unity also reports a single touch as mouse button 0, so one
        // finger drives the drag path.
        if (Input.touchCount == 2)
        {
            isDragging = false;

            // If OnPinchStart rejects the gesture, isPinching stays false and the start is retried
            // on the next frame.
            if (!isPinching)
            {
                OnPinchStart();
            }
            else if (isPinching)
            {
                OnPinch();
            }
        }
        else if (Input.GetMouseButton(0))
        {
            isPinching = false;

            if (!isDragging)
            {
                OnDragStart();
            }
            else
            {
                OnDrag();
            }
        }
        else
        {
            isPinching = false;
            isDragging = false;
        }
    }

    public void BlockClick(bool isBlock)
    {
        this.blocksClick = isBlock;
    }

    void OnPinchStart()
    {
        var p1 = Input.GetTouch(0).position;
        var p2 = Input.GetTouch(1).position;

        if (!IsScreenPointInsideImage(p1))
        {
            return;
        }

        Vector2 centerScreenPos = (p1 + p2) / 2;
        Vector2 centerLocalPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, centerScreenPos, imageCamera, out centerLocalPos);

        Rect imageRect = rectTransform.rect;
        // Turns the pinch centre from pivot-relative local coordinates into a normalized pivot.
        // Example: a width of 800, pivot x 0.5 and the centre at local x 100 give (400 + 100) /
        // 800 = 0.625.
        Vector2 totalMove = new Vector2(rawImage.rectTransform.pivot.x * imageRect.size.x, rectTransform.pivot.y * imageRect.size.y) + centerLocalPos;
        Vector2 imagePivot = new Vector2(totalMove.x / imageRect.width, totalMove.y / imageRect.height);

        if (imagePivot.y > 0 && imagePivot.y < 1)
        {
            isPinching = true;
            blocksClick = true;
            // Broadcasting makes every subscribed picture re-pivot around the same normalized
            // point, which SetPivot does without moving the picture on screen.
            GameEvents.ImagePivotEvent.Invoke(imagePivot);
        }
    }

    void OnPinch()
    {
        Touch t0 = Input.GetTouch(0);
        Touch t1 = Input.GetTouch(1);

        Vector2 lastPos1 = t0.position - t0.deltaPosition;
        Vector2 lastPos2 = t1.position - t1.deltaPosition;

        float prevTouchDeltaMag = (lastPos1 - lastPos2).magnitude;
        float touchDeltaMag = (t0.position - t1.position).magnitude;

        // Example: fingers 300 pixels apart last frame and 400 now give -100, so scale grows by
        // 0.1 before the clamp to 1..2.
        float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
        scale = scale - deltaMagnitudeDiff * zoomSpeed;
        scale = Mathf.Min(2f, Mathf.Max(1, scale));

        // The mean finger movement pans the picture. Each listener clamps the broadcast anchor to
        // its own bounds.
        Vector2 deltaPos = (t0.deltaPosition + t1.deltaPosition) / 2;

        GameEvents.ImageScaleEvent.Invoke(scale);
        GameEvents.ImageAnchorEvent.Invoke(rawImage.rectTransform.anchoredPosition + deltaPos);
    }

    void OnDragStart()
    {
        Vector2 touchPos = Input.mousePosition;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, touchPos, imageCamera, out dragStartPos);

        var worldMousePos = imageCamera.ScreenToWorldPoint(touchPos);
        starDragOffset = worldMousePos - rawImage.rectTransform.position;

        isDragging = true;
        blocksClick = false;
    }

    void OnDrag()
    {
        Vector2 touchPos = Input.mousePosition;
        Vector2 mousePos;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, touchPos, imageCamera, out mousePos);

        Vector2 offset = mousePos - dragStartPos;

        if (offset.magnitude > 10)
        {
            blocksClick = true;
        }

        var worldMousePos = imageCamera.ScreenToWorldPoint(touchPos);

        worldMousePos = worldMousePos - starDragOffset;
        worldMousePos.z = 0;

        rawImage.rectTransform.position = worldMousePos;

        LimitToBoundary();
    }

    bool IsScreenPointInsideImage(Vector2 screenPoint)
    {
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, screenPoint, imageCamera, out localPos);
        var imageSize = rawImage.rectTransform.rect.size;
        var pivot = rectTransform.pivot;
        var totalMove = new Vector2(pivot.x * imageSize.x, pivot.y * imageSize.y) + localPos;

        return totalMove.x > 0 && totalMove.x < imageSize.x && totalMove.y > 0 && totalMove.y < imageSize.y;
    }

    void LimitToBoundary()
    {
        RectTransform rect = rawImage.rectTransform;
        var pivot = rect.pivot;
        var anchorPos = rect.anchoredPosition;
        var scale = rect.localScale;
        // The larger component is used so that a negative x from a mirrored sourceScale does not
        // flip the bounds.
        var scaleX = Mathf.Max(scale.x, scale.y);
        rawImage.rectTransform.anchoredPosition = AdjustImageAnchorPosition(anchorPos, scaleX, pivot);
    }

    /// <summary>
    /// Clamps an anchored position so the picture, scaled by targetScale, still covers the area the
    /// unscaled rect fills when centred on its anchor. Example: width 800, scale 2 and pivot 0.5
    /// hold x between -400 and 400. At scale 1 both bounds are 0.
    /// </summary>
    private Vector2 AdjustImageAnchorPosition(Vector2 targetPos, float targetScale, Vector2 pivot)
    {
        var imageSize = rawImage.rectTransform.rect.size;
        var scaledSize = imageSize * targetScale;

        float xFactor = this.sourceScale.x > 0 ? pivot.x : 1.0f - pivot.x;
        Vector2 targetPivotPos = new Vector2(xFactor * scaledSize.x, pivot.y * scaledSize.y);

        var desiredPos = targetPos;

        // rightDown is the scaled picture's lower-left corner, measured from the lower-left corner
        // of that covered area. A positive value leaves a gap on the left or at the bottom.
        var pivotImagePos = desiredPos - targetPivotPos;
        var rightDown = pivotImagePos + imageSize / 2;

        if (rightDown.x > 0)
        {
            // boundary left
            desiredPos.x = targetPivotPos.x - imageSize.x / 2;
        }
        else if (rightDown.x + scaledSize.x < imageSize.x)
        {
            // boundary right
            desiredPos.x = targetPivotPos.x - imageSize.x / 2 + imageSize.x - scaledSize.x;
        }

        if (rightDown.y > 0)
        {
            // boundary down
            desiredPos.y = targetPivotPos.y - imageSize.y / 2;
        }
        else if (rightDown.y + scaledSize.y < imageSize.y)
        {
            // boundary up
            desiredPos.y = targetPivotPos.y - imageSize.y / 2 + imageSize.y - scaledSize.y;
        }

        return desiredPos;
    }

    /// <summary>
    /// Changes the pivot while moving localPosition back by the same amount, so the picture stays
    /// put on screen. The offset is scaled by the rect's local scale, the zoom times sourceScale.
    /// </summary>
    static void SetPivot(RectTransform rectTransform, Vector2 pivot)
    {
        if (rectTransform == null)
        {
            return;
        }

        Vector2 size = rectTransform.rect.size;
        Vector2 deltaPivot = rectTransform.pivot - pivot;
        // Example: size 800, with the pivot x going from 0.5 to 0.625 at local scale 2, gives -100
        // and then -200, so localPosition.x grows by 200.
        Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y);
        deltaPosition.x = deltaPosition.x * rectTransform.localScale.x;
        deltaPosition.y = deltaPosition.y * rectTransform.localScale.y;
        rectTransform.pivot = pivot;
        rectTransform.localPosition -= deltaPosition;
    }

    /// <summary>
    /// Runs on every subscribed picture for each match, with a 1-based answerOrder. Each picture
    /// hides its magnifier, flags its answer as found and adds its own mark.
    /// </summary>
    protected virtual void OnAnswerMatched(int answerOrder)
    {
        HideHintMagnifier();

        var answer = answers[answerOrder - 1];
        answer.Matched = true;
        var correctMark = CreateMark(answer.Position);

        SendClickMatched(correctMark, answer);
    }

    protected virtual Image CreateMark(int answerOrder)
    {
        var answer = answers[answerOrder - 1];
        return CreateMark(answer.Position);
    }

    protected virtual Image CreateMark(Vector2 position)
    {
        // Marks are parented to the picture so they pan and zoom with it.
        var correctMark = Instantiate(correctMarkPrefab, rawImage.transform);
        correctMark.rectTransform.anchoredPosition = position;
        correctMark.fillAmount = 0;
        corrects.Add(correctMark.gameObject);

        if (correctMark.transform.childCount > 0)
        {
            var target = correctMark.transform.GetChild(0);
            target.localScale = sourceScale;
        }

        return correctMark;
    }

    protected virtual void SendClickMatched(Image correctMark, PictureAnswer answer)
    {
        if (isSelfClicked)
        {
            isSelfClicked = false;
            GameEvents.ClickMatchedPositionEvent.Invoke(new AnswerPosition(correctMark.transform.position, answer.Order + 1));
        }
    }

    void HandleImagePivotChange(Vector2 pivot)
    {
        SetPivot(this.rawImage.rectTransform, pivot);
    }

    void HandleImageScaleChange(float scale)
    {
        this.rawImage.rectTransform.localScale = scale * sourceScale;
    }

    void HandleImageAnchorChange(Vector2 anchorPos)
    {
        rawImage.rectTransform.anchoredPosition = anchorPos;
        LimitToBoundary();
    }

    /// <summary>
    /// Bit i of random sets the flag for answer i. With random 5 (binary 101) and isDown false,
    /// answers 0 and 2 get true and answer 1 gets false. Calling with isDown true and the same
    /// random value gives the opposite flag for each item.
    /// </summary>
    public virtual void SetAnswers(int levelId, PictureAnswer[] answers, int random, bool isDown = false)
    {
        this.answers = answers;

        for (int i = 0; i < answers.Length; i++)
        {
            var item = diffItems[answers[i].Order];
            bool downIsAnother = (random & (1 << i)) == 0;
            item.SetIsAnother(isDown == downIsAnother);
        }

        rawImage.texture = StoryAssetsManager.Instance.GetLevelPicture(levelId);
    }

    public void ShowAutoHint(Vector2 hintPosition)
    {
        var hint = Instantiate(Resources.Load<AutoHintAnim>("Prefabs/Effects/AutoHint"), rawImage.transform);
        hint.GetComponent<RectTransform>().anchoredPosition = hintPosition;
    }

    public void ShowAreaHint(Vector2 hintPosition, Vector2 hintSize)
    {
        var hint = Instantiate(Resources.Load<AreaHintAnim>("Prefabs/Effects/AreaHint"), rawImage.transform);
        var rectTransform = hint.GetComponent<RectTransform>();
        rectTransform.sizeDelta = hintSize;
        rectTransform.anchoredPosition = hintPosition;
    }

    public HintMagnifier ShowHint(Vector2 hintPosition)
    {
        hintMagnifier = HintMagnifier.Zoom(rawImage.transform, hintPosition);
        return hintMagnifier;
    }

    /// <summary>
    /// The pivot is reset at once, which keeps the picture in place on screen. Position and scale
    /// then tween back over 0.4 seconds, and at zoom 1 only the pivot changes.
    /// </summary>
    public void ZoomOut()
    {
        var pivot = new Vector2(0.5f, 0.5f);
        SetPivot(this.rawImage.rectTransform, pivot);
        var anchorPos = Vector2.zero;

        if (scale > 1)
        {
            rawImage.rectTransform.DOAnchorPos(anchorPos, 0.4f);
            rawImage.rectTransform.DOScale(sourceScale, 0.4f);
            scale = 1;
        }
    }

    /// <summary>
    /// Zooms to 2 around the given centre-relative image position and returns the world point where
    /// that position will sit when the tween ends.
    /// </summary>
    public Vector3 ZoomIn(Vector2 position)
    {
        var pivot = new Vector2(0.5f, 0.5f);

        SetPivot(rectTransform, pivot);
        this.scale = 2;
        // Example: position (100, 0) with sourceScale 1 gives an anchor of (-200, 0) before
        // clamping, which puts that point on the anchor after the zoom.
        var anchorPos = position * -this.scale * (Vector2)this.sourceScale;
        anchorPos = AdjustImageAnchorPosition(anchorPos, this.scale, pivot);

        // Calculate clone's position.

        var scale = rectTransform.localScale;
        var anchoredPosition = rectTransform.anchoredPosition;
        // The final scale and anchor are applied briefly to read the world position, then restored
        // so the tweens start from the current state.
        rectTransform.localScale = this.scale * this.sourceScale;
        rectTransform.anchoredPosition = anchorPos + position * this.scale * (Vector2)this.sourceScale;
        Vector3 clonePos = rectTransform.position;

        // Restore original scale and position
        rectTransform.localScale = scale;
        rectTransform.anchoredPosition = anchoredPosition;

        var duration = 0.5f;
        rawImage.rectTransform.DOScale(this.scale * sourceScale, duration);
        rawImage.rectTransform.DOAnchorPos(anchorPos, duration);

        return clonePos;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Taps are ignored during a pinch, during a drag flagged by blocksClick, or when the event
        // system reports a drag.
        if ((isDragging && blocksClick) || isPinching || eventData.dragging)
        {
            return;
        }

        if ((eventData.position - eventData.pressPosition).magnitude > 20)
        {
            return;
        }

        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, eventData.position, imageCamera, out localPos);

        // Shifts the point from pivot-relative to centre-relative coordinates. With pivot x 0.625
        // and width 800, this adds 100 to x.
        var pivot = rawImage.rectTransform.pivot - Vector2.one / 2;
        var imageSize = rectTransform.rect.size;
        localPos = localPos + new Vector2(pivot.x * imageSize.x, pivot.y * imageSize.y);
        var result = MatchAnswer(localPos);

        if (result == MatchResult.Correct)
        {
            CheckIfWin();
            return;
        }
        else if (result == MatchResult.Wrong)
        {
            MatchWrong(localPos);
        }
    }

    protected virtual void MatchWrong(Vector2 position)
    {
        var wrongMark = Instantiate(wrongMarkPrefab, rawImage.transform);
        wrongMark.rectTransform.anchoredPosition = position;
        GameEvents.ClickWrongEvent.Invoke();
    }

    /// <summary>
    /// A hit lies within 100 units of an answer. The first unfound answer in range wins, and found
    /// answers in range give AlreadyMatched.
    /// </summary>
    protected virtual MatchResult MatchAnswer(Vector2 position)
    {
        var result = MatchResult.Wrong;

        for (var i = 0; i < answers.Length; i++)
        {
            var answer = answers[i];

            if (Vector2.Distance(position, answer.Position) < 100)
            {
                if (answer.Matched)
                {
                    result = MatchResult.AlreadyMatched;
                    continue;
                }

                var answerOrder = i + 1;
                // Set before the event is raised so that this picture's OnAnswerMatched knows the
                // tap was its own.
                isSelfClicked = true;
                GameEvents.ClickMatchedEvent.Invoke(answerOrder);
                result = MatchResult.Correct;
                break;
            }
        }

        return result;
    }

    protected virtual void CheckIfWin()
    {
        // Relies on Matched having been set by OnAnswerMatched during MatchAnswer's event.
        // Otherwise every second correct hit raises CreateBlockEvent.
        if (answers.All(x => x.Matched))
        {
            GameEvents.GameWinEvent.Invoke();
            return;
        }
        CorrectTime++;
        if (CorrectTime % 2 == 0)
            GameEvents.CreateBlockEvent.Invoke();
    }

    public void HideHintMagnifier()
    {
        if (hintMagnifier != null)
        {
            Destroy(hintMagnifier.gameObject);
            hintMagnifier = null;
        }
    }

    void AddEffects(Transform parentTransform)
    {
        Instantiate(Resources.Load<GameObject>("Prefabs/CorrectParticle"), parentTransform);
    }

    public List<GameObject> GetCorrects()
    {
        return corrects;
    }
}
