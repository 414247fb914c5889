/*
 * Slides a UI image in from off-screen, holds it, and slides it back out, using DOTween sequences.
 * Start records the placed x position and parks the element outside the screen, and Show animates
 * it back to that position. Completion reaches onComplete directly after the hold, or after the
 * exit animation when autoMoveOut is set.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class OpeningCharacter : MonoBehaviour {
	public MoveDirection moveDirection;
	public bool autoMoveOut;

	public float moveDuration = 0.45f;
	public float stayDuration = 3f;
	public float startDelay;

	private float initPosX, movePosX;

	private Image image;
	private RectTransform rectTransform;

	private System.Action onComplete;
	private bool isPlayingOutAnim;

	void Awake()
	{
		image = GetComponent<Image>();
		rectTransform = GetComponent<RectTransform>();
	}

	void Start()
	{
		initPosX = rectTransform.anchoredPosition.x;
		// The offset is half the screen width plus half the element's width. For example, a screen
		// 1080 wide and an element 200 wide give 640, so from x 0 the element parks at -640 for
		// LeftToRight.
		movePosX = (Screen.width / 2f) + (rectTransform.rect.width / 2f);
		if (moveDirection == MoveDirection.LeftToRight) {
			movePosX = initPosX - movePosX;
		} else {
			movePosX = initPosX + movePosX;
		}
		rectTransform.anchoredPosition = new Vector2(movePosX, rectTransform.anchoredPosition.y);
	}

	public void Show(int index, System.Action onComplete)
	{
		this.onComplete = onComplete;
		PlayInAnim(index);
	}

	void PlayInAnim(int index)
	{
		Sequence seq = DOTween.Sequence().AppendInterval(startDelay).Append(rectTransform.DOAnchorPosX(initPosX, moveDuration).SetEase(Ease.OutBack))
				.AppendInterval(stayDuration);
		if (autoMoveOut) {
			seq.OnComplete(() => {
				PlayOutAnim(null);
			});
		} else {
			if (onComplete != null) {
				seq.OnComplete(() => {
					onComplete();
				});
			}
		}
	}

	public void PlayOutAnim(System.Action outAnimComplete)
	{
		// Repeated calls are ignored, so the exit tween and the destruction happen once.
		if (isPlayingOutAnim)
			return;
		isPlayingOutAnim = true;
		DOTween.Sequence().Append(rectTransform.DOAnchorPosX(movePosX, moveDuration).SetEase(Ease.InBack))
			.OnComplete(() => {
				Destroy(gameObject);
				if (autoMoveOut) {
					if (onComplete != null) onComplete();
				}
                if (outAnimComplete != null)
					outAnimComplete();
			});
	}
}
