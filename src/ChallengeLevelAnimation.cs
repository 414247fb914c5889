/*
 * Plays a level-change tween on four UI rects: the two outgoing rects either slide away or shrink,
 * picked at random, while the two incoming rects slide to the origin, and then a callback runs. A
 * single static instance is created on the first ShowAnimation call, and it holds the table of
 * outgoing tweens that AnimationInit fills on first use. GetAnchoredPosiotion supplies random
 * start offsets for the incoming rects.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ChallengeLevelAnimation
{
	/// <summary>
	/// Every tween in this class runs for this length, so the outgoing and incoming motions end
	/// together.
	/// </summary>
	private float duration = 0.5f;

	private static ChallengeLevelAnimation ani;

	private Func<RectTransform, RectTransform, RectTransform, RectTransform, Sequence>[] funcs;

	public static void ShowAnimation(RectTransform old1, RectTransform old2, RectTransform upRect, RectTransform downRect, Action onCompleted)
	{
		if (ani == null)
		{
			ani = new ChallengeLevelAnimation();
		}
		ani.ShowNextLevelAni(old1, old2, upRect, downRect, onCompleted);
	}

	/// <summary>
	/// Picks a random offset of one rect size to the left, none or to the right, and none or one
	/// rect size up; if both random values are zero it draws again.
	/// </summary>
	public static Vector2 GetAnchoredPosiotion(RectTransform rect)
	{
		int xSteps = UnityEngine.Random.Range(-1, 2);
		int ySteps = UnityEngine.Random.Range(0, 2);
		// x falls in -1..1 and y in 0..1, so a (0,0) draw would leave the rect where it is, and
		// the method draws again. For example, a rect at (0,0) with size (100,50), xSteps -1 and
		// ySteps 1 gives (-100,50).
		if (xSteps == ySteps && xSteps == 0)
		{
			return GetAnchoredPosiotion(rect);
		}
		return new Vector2(rect.anchoredPosition.x + rect.sizeDelta.x * xSteps, rect.anchoredPosition.y + rect.sizeDelta.y * ySteps);
	}

	private void ShowNextLevelAni(RectTransform old1, RectTransform old2, RectTransform upRect, RectTransform downRect, Action onCompleted)
	{
		AnimationInit();
		// The incoming slides are joined onto the chosen outgoing sequence, so all four rects move
		// at the same time. onCompleted is invoked without a null check, so callers must pass a
		// delegate.
		funcs[UnityEngine.Random.Range(0, funcs.Length)](old1, old2, upRect, downRect).Join(upRect.DOAnchorPos(Vector2.zero, duration).SetEase(Ease.OutCubic, 1f).SetEase(Ease.InBack)).Join(downRect.DOAnchorPos(Vector2.zero, duration).SetEase(Ease.OutCubic, 1f).SetEase(Ease.InBack))
			.OnComplete(delegate
			{
				onCompleted();
			});
	}

	private Sequence RandomTween1(RectTransform old1, RectTransform old2, RectTransform upRect, RectTransform downRect)
	{
		// Each old rect moves to the negation of its incoming rect's offset, so it leaves on the
		// side opposite the one the new rect comes from. For example, upRect at (-100,50) sends
		// old1 to (100,-50).
		return DOTween.Sequence().Append(old1.DOAnchorPos(-upRect.anchoredPosition, duration).SetEase(Ease.OutCubic, 1f).SetEase(Ease.InBack)).Join(old2.DOAnchorPos(-downRect.anchoredPosition, duration).SetEase(Ease.OutCubic, 1f).SetEase(Ease.InBack));
	}

	private Sequence RandomTween2(RectTransform old1, RectTransform old2, RectTransform upRect, RectTransform downRect)
	{
		return DOTween.Sequence().Append(old1.DOScale(Vector3.one * 0.8f, duration).SetEase(Ease.InBack)).Join(old2.DOScale(Vector3.one * 0.8f, duration).SetEase(Ease.InBack));
	}

	private void AnimationInit()
	{
		if (funcs == null)
		{
			funcs = new Func<RectTransform, RectTransform, RectTransform, RectTransform, Sequence>[2] { RandomTween1, RandomTween2 };
		}
	}
}
