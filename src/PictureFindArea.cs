/*
 * Lets the player tap spots on a picture to find answer regions. A tap is turned into image-local
 * coordinates measured from the image centre and hit-tested against each answer's box. The first
 * unmatched hit is marked as matched and raises ClickMatchedEvent. This object also listens for
 * that event: it places a correct mark and, for its own taps, re-raises the mark's world position.
 * It then checks for a win. A miss places a wrong mark. Pivot, scale and position changes arrive
 * as global events, and each position change is clamped so the scaled image covers its frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


	public class PictureFindArea : LevelArea, IPointerClickHandler {

	    public Image rawImage;
	    public GameObject correctMarkPrefab;
	    public GameObject wrongMarkPrefab;
	    private NewModePictureAnswer[] answers;
	    private Camera imageCamera;
	    
	    private bool isPinching  = false;
	    private bool isDragging = false;
	    /// <summary>
	    /// Set through BlockClick. While true, taps are ignored.
	    /// </summary>
	    private bool blocksClick = false;
	    
	    private Vector2 dragStartPos;
	    
	    private HintMagnifier hintMagnifier;

	    private float zoomSpeed = 0.001f;
	    private float scale = 1f;
	    
	    /// <summary>
	    /// Set just before this area raises a match. A match event that no tap here caused leaves
	    /// it false, so no position event is sent.
	    /// </summary>
	    private bool isSelfClicked = false;

	    void Awake() {
	        // Cached once and used as the event camera when screen taps are converted into the
	        // image's local space.
	        imageCamera = Camera.main;
	    }


	    // Use this for initialization
	    void Start() {
	        GameEvents.ClickMatchedEvent.AddListener(OnAnswerMatched);
	        GameEvents.ImagePivotEvent.AddListener(HandleImagePivotChange);
	        GameEvents.ImageScaleEvent.AddListener(HandleImageScaleChange);
	        GameEvents.ImageAnchorEvent.AddListener(HandleImageAnchorChange);
	    }

	    void OnDestroy() {
	        GameEvents.ClickMatchedEvent.RemoveListener(OnAnswerMatched);
	        GameEvents.ImagePivotEvent.RemoveListener(HandleImagePivotChange);
	        GameEvents.ImageScaleEvent.RemoveListener(HandleImageScaleChange);
	        GameEvents.ImageAnchorEvent.RemoveListener(HandleImageAnchorChange);
	    }

	    public void BlockClick(bool isBlock) {
	        blocksClick = isBlock;
	    }
	    
	    
	    /// <summary>
	    /// Re-clamps the current position using the current pivot and scale.
	    /// </summary>
	    private void LimitToBoundary() {
	        Vector2 pivot = rawImage.rectTransform.pivot;
	        Vector2 targetAnchorPos = rawImage.rectTransform.anchoredPosition;
	        float targetScale = rawImage.rectTransform.localScale.x;
	        rawImage.rectTransform.anchoredPosition = AdjustImageAnchorPosition(targetAnchorPos, targetScale, pivot);
	    }

	    private Vector2 AdjustImageAnchorPosition(Vector2 targetPos, float targetScale, Vector2 pivot) {
	        Vector2 rawImageSize = rawImage.rectTransform.rect.size;
	        Vector2 targetSize = rawImageSize * targetScale;

	        Vector2 pivotPos = new Vector2(pivot.x * targetSize.x, pivot.y * targetSize.y);
	        Vector2 adjustPos = targetPos;
	        // left, move to right
	        Vector2 cornerPos = adjustPos + rawImageSize / 2f - pivotPos;
	        // cornerPos is the scaled image's lower-left edge, where 0 means flush with the
	        // unscaled frame. With size 100, scale 2 and pivot 0.5, targetSize is 200 and pivotPos
	        // is 100. An x of 60 gives a corner of 10, which leaves a gap on the left, so x
	        // becomes 50 and the corner becomes 0.
	        if (cornerPos.x > 0) {
	            adjustPos.x = pivotPos.x - rawImageSize.x / 2f;
	        }
	        // right, move to left
	        else if (cornerPos.x + targetSize.x < rawImageSize.x) {
	            // With the same numbers, x = -60 puts the right edge at 90, short of 100. x
	            // becomes 100 - 50 + 100 - 200 = -50, which brings the right edge to 100.
	            adjustPos.x = pivotPos.x - rawImageSize.x / 2f + rawImageSize.x - targetSize.x;
	        }

	        // up,move to down
	        if (cornerPos.y > 0) {
	            // The vertical clamps mirror the horizontal ones: a gap below pushes the image
	            // down, and a gap at the top pushes it up.
	            adjustPos.y = pivotPos.y - rawImageSize.y / 2f;
	        }
	        // down, move to up
	        else if (cornerPos.y + targetSize.y < rawImageSize.y) {
	            adjustPos.y = pivotPos.y - rawImageSize.y / 2f + rawImageSize.y - targetSize.y;
	        }
	        return adjustPos;
	    }

	    /**
	     * pivot use  0.0-1.0
	     */

	    private static void SetPivot(RectTransform rectTransform, Vector2 pivot) {
	        if (rectTransform == null) return;

	        var size = rectTransform.rect.size;
	        var deltaPivot = rectTransform.pivot - pivot;
	        // Changing only the pivot would shift the rect, so the position moves back by the
	        // pivot change times size and scale. Size 100, scale 2 and pivot 0.5 to 0 gives 0.5 ×
	        // 100 × 2 = 100. Only localScale.x is used, which fits the uniform scale that
	        // HandleImageScaleChange sets.
	        var deltaPosition = new Vector3(deltaPivot.x * size.x, deltaPivot.y * size.y) * rectTransform.localScale.x;
	        rectTransform.pivot = pivot;
	        rectTransform.localPosition -= deltaPosition;
	    }


	    private void OnAnswerMatched(int answerOrder) {
	        HideHintMagnifier();

	        // answerOrder is 1-based, matching the i + 1 that MatchAnswer raises.
	        var pos = answers[answerOrder - 1].Position;

	        var correctMark = Instantiate(correctMarkPrefab, rawImage.transform);
	        var markRectTransform = correctMark.GetComponent<RectTransform>();
	        markRectTransform.anchoredPosition = pos;
	        // The position event carries the mark's world position only when this area's own tap
	        // caused the match.
	        if (isSelfClicked) {
	            isSelfClicked = false;
	            GameEvents.ClickMatchedPositionEvent.Invoke(new AnswerPosition(correctMark.transform.position, answerOrder));
	        }
	    }

	    private void HandleImagePivotChange(Vector2 pivot) {
	        SetPivot(rawImage.rectTransform, pivot);
	    }

	    private void HandleImageScaleChange(float scale) {
	        rawImage.rectTransform.localScale = scale * Vector3.one;
	    }

	    private void HandleImageAnchorChange(Vector2 anchorPos) {
	        rawImage.rectTransform.anchoredPosition = anchorPos;
	        // Only anchor changes are clamped here. Pivot and scale events change the image
	        // without re-clamping.
	        LimitToBoundary();
	    }


	    public void SetAnswers(int levelId, NewModePictureAnswer[] answers) {
	        // The array order defines the 1-based answer orders that every match event carries.
	        this.answers = answers;
	    }

	    public HintMagnifier ShowHint(Vector2 hintPosition) {
	        hintMagnifier = HintMagnifier.Zoom(rawImage.transform, hintPosition);
	        return hintMagnifier;
	    }

	    public void OnPointerClick(PointerEventData eventData) {
	        // Taps during a drag or pinch, or while blocked, are ignored.
	        if (isDragging || blocksClick || isPinching || eventData.dragging) return;
	        
	        // A release more than 20 pixels from the press is taken as a drag, not a tap.
	        if ((eventData.position - eventData.pressPosition).magnitude > 20) return;
	        Vector2 localPos;

	        RectTransformUtility.ScreenPointToLocalPointInRectangle(rawImage.rectTransform, eventData.position,
	            imageCamera, out localPos);
	        // The local point is measured from the pivot. Adding (pivot - 0.5) × size moves it to
	        // be measured from the rect centre, as the answer positions are. With pivot (0,0) and
	        // size 400×300, a point at (100,50) becomes (-100,-100).
	        var pivot = rawImage.rectTransform.pivot - Vector2.one / 2;
	        var size = rawImage.rectTransform.rect.size;
	        localPos += new Vector2(pivot.x * size.x, pivot.y * size.y);

	        var result = MatchAnswer(localPos);
	        switch (result) {
	            case MatchResult.Correct:
	                // AlreadyMatched falls through the switch and leaves no mark.
	                CheckIfWin();
	                return;
	            case MatchResult.Wrong:
	                var wrongMark = Instantiate(wrongMarkPrefab, rawImage.transform);
	                var markRectTransform = wrongMark.GetComponent<RectTransform>();
	                markRectTransform.anchoredPosition = localPos;
	                break;
	        }
	    }


	    private MatchResult MatchAnswer(Vector2 position) {
	        MatchResult result = MatchResult.Wrong;
	        // Box edges are exclusive, so a tap exactly on an edge counts as a miss.
	        for (var i = 0; i < answers.Length; i++) {
	            var answer = answers[i];

	            var answerRect = answer.RrectTransform.rect;
	            var left = answer.Position.x - answerRect.width / 2;
	            var right = answer.Position.x + answerRect.width / 2;
	            var up = answer.Position.y + answerRect.height / 2;
	            var down = answer.Position.y - answerRect.height / 2;
	            if (position.x > left && position.x < right && position.y > down && position.y < up) {
	                // A hit on an already-matched box is remembered, but the loop keeps going so
	                // an overlapping unmatched box can still be matched.
	                if (answer.Matched)
	                    result = MatchResult.AlreadyMatched;
	                else {
	                    answer.Matched = true;
	                    var order = i + 1;
	                    isSelfClicked = true;
	                    // The event runs its listeners before this returns, so OnAnswerMatched has
	                    // placed the correct mark before CheckIfWin runs.
	                    GameEvents.ClickMatchedEvent.Invoke(order);
	                    result = MatchResult.Correct;
	                    break;
	                }
	            }
	        }

	        return result;
	    }

	    private void CheckIfWin() {
	        // The win event fires once every answer is matched.
	        var allMatched = answers.All(x => x.Matched);
	        if (allMatched)
	            GameEvents.GameWinEvent.Invoke();
	    }


	    public void HideHintMagnifier() {
	        if (hintMagnifier != null) {
	            // The reference is cleared so later calls don't destroy the same object again.
	            Destroy(hintMagnifier.gameObject);
	            hintMagnifier = null;
	        }
	    }

	    private void AddEffects(Transform parentTransform) {
	        var ps = Resources.Load<GameObject>("Prefabs/CorrectParticle");
	        Instantiate(ps, parentTransform);
	    }
	}
