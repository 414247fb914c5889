/*
 * Drives one clue image on the opening screen. The image starts invisible and appears after
 * showDelay with one of four animations chosen by anim. When the opening-out event fires, it fades
 * and may slide off-screen. Start registers the event listener and OnDestroy removes it. Rotate
 * clues also spin in Update until rotatedAngle reaches finalAngle.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OpeningClues : MonoBehaviour
{
	public OpeningClueAnim anim;
	public bool isWithOutAnim;
	public float autoFadeDelay;
	private float rotateSpeed = 900f;
	private int rotationState = -1;
	private float finalAngle = 360f;
	public float showDelay = 3f;
	private Image image;
	private RectTransform rectTransform;
	private float initPosY;
	private float rotatedAngle;
	private bool isPlayingOutAnim;

	void Start()
	{
		image = GetComponent<Image>();
		// Kept invisible until PlayInAnim fades it in.
		image.SetAlpha(0f);
		rectTransform = GetComponent<RectTransform>();
		initPosY = rectTransform.anchoredPosition.y;
		if (anim == OpeningClueAnim.Rotate)
		{
			// Rotate clues start already turned 120 degrees and rotatedAngle counts that, so the spin
			// in Update covers only the remaining 240 degrees before reaching finalAngle (360).
			rectTransform.Rotate(0f, 0f, 120f);
			rotatedAngle += 120f;
		}
		// Timer is scheduled on this component, so the in-animation starts showDelay seconds after
		// Start.
		Timer.Schedule(showDelay, PlayInAnim, this);
		GameEvents.OpeningOutEvent.AddListener(OnOpeningOut);
	}
	void Update()
	{
		// rotationState: -1 waits for PlayInAnim, 0 spins, 2 stops for good. Other animations
		// never set it, and their rotatedAngle stays 0.
		if (rotationState == 2) { return; }
		if (rotationState == 0)
		{
			// At 900 degrees per second, the remaining 240 degrees take about 0.27 seconds. The
			// step is added whole, so the final frame can carry the angle a little past 360.
			float angleStep = rotateSpeed * Time.deltaTime;
			rectTransform.Rotate(0f, 0f, angleStep);
			rotatedAngle += angleStep;
		}
		if (rotatedAngle >= finalAngle)
		{
			rotationState = 2;
		}
	}
	void OnDestroy()
	{
		GameEvents.OpeningOutEvent.RemoveListener(OnOpeningOut);
	}
	public void PlayInAnim()
	{
		// The Update spin is switched on before the switch statement. An anim value outside the
		// four cases plays nothing, and the image stays at alpha 0.
		if (anim == OpeningClueAnim.Rotate)
		{
			rotationState = 0;
		}
		switch (anim)
		{
			case OpeningClueAnim.Scale:
				AnimScale();
				break;
			case OpeningClueAnim.Shake:
				AnimShake();
				break;
			case OpeningClueAnim.Scale_Shake:
				AnimScaleAndShake();
				break;
			case OpeningClueAnim.Rotate:
				AnimRotate();
				break;
		}
	}
	void OnOpeningOut()
	{
		// The fade to transparent starts 1.2 seconds after the event. It runs alongside OutAnim,
		// which may return without doing anything.
		DOTween.Sequence().AppendInterval(1.2f).Append(image.DOFade(0f, 0.25f));
		OutAnim();
	}
	private void AnimScale()
	{
		// Only the Scale animation fades itself out again, through FadeOutAuto once the fade-in
		// completes.
		image.DOFade(1f, 0.3f).OnComplete(delegate
		{
			FadeOutAuto();
		});
		// Pulses from scale 1 to 1.2 and back every 0.7 seconds, forever.
		DOTween.Sequence()
			.Append(rectTransform.DOScale(1.2f, 0.35f))
			.Append(rectTransform.DOScale(1f, 0.35f))
			.SetLoops(-1);
	}
	private void AnimShake()
	{
		image.DOFade(1f, 0.3f);
		DOTween.Sequence()
			.Join(rectTransform.DOShakeAnchorPos(1f, 18f, 60, 90f, false, true))
			.SetLoops(-1);
	}
	private void AnimScaleAndShake()
	{
		image.DOFade(1f, 0.3f);
		DOTween.Sequence()
			.Append(rectTransform.DOScale(1.2f, 0.35f))
			.Join(rectTransform.DOShakeAnchorPos(1f, 18f, 60, 90f, false, true))
			.Append(rectTransform.DOScale(1f, 0.35f))
			.SetLoops(-1);
	}
	private void AnimRotate()
	{
		// The clue starts at 3.5 times its size and shrinks to 1 in 0.15 seconds while fading in
		// over 0.25 seconds. The Update spin runs at the same time.
		rectTransform.localScale = Vector3.one * 3.5f;
		DOTween.Sequence()
			.Append(image.DOFade(1f, 0.25f).SetEase(Ease.OutCirc))
			.Join(
				rectTransform.DOScale(1f, 0.15f).SetEase(Ease.OutCirc)
			)
			.AppendInterval(UnityEngine.Random.Range(0f, 0.15f))
			.OnComplete(() => { });
	}
	private void OutAnim()
	{
		// isPlayingOutAnim makes repeated events slide the clue only once. Clues with
		// isWithOutAnim false never slide and only get the fade.
		if (isPlayingOutAnim)
			return;
		if (!this.isWithOutAnim)
			return;
		this.isPlayingOutAnim = true;
		DOTween.Sequence()
		  .AppendInterval(UnityEngine.Random.Range(0f, 0.5f))
		  .Append(rectTransform.DOAnchorPosX(-(Screen.width + rectTransform.rect.width), 0.3f)
				   .SetEase(Ease.InBack));
	}
	private void FadeOutAuto()
	{
		// An autoFadeDelay of zero or less keeps the Scale clue visible.
		if (autoFadeDelay > 0f)
		{
			Timer.Schedule(autoFadeDelay, delegate
			{
				image.DOFade(0f, 0.3f);
			}, this);
		}
	}
}
