/*
 * Instantiates a telescope prefab and moves its telescope to the target. It then scales the
 * telescope up to fill the camera view, destroys the object and calls onComplete.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class OpeningTelescope : MonoBehaviour
{
	public Transform telescope;
	public Transform target;
	public static void Show(GameObject prefab, Action onComplete)
	{
		// The prefab's root must carry an OpeningTelescope component.
		var go = UnityEngine.Object.Instantiate(prefab);
		if (go)
		{
			go.GetComponent<OpeningTelescope>().PlayAnim(onComplete);
		}
	}

	public void PlayAnim(Action onComplete)
	{
		float targetScale;

		// Visible world height. viewWidth is the matching width, e.g. size 5 at 1080x1920 gives 10 high
		// and 5.625 wide.
		float viewHeight = Camera.main.orthographicSize * 2.0f;
		float viewWidth = viewHeight / Screen.height * Screen.width;

		// Portrait screens scale by view height, and landscape or square screens by view width.
		// With viewHeight 10, the scale is 10 / 12 * 2, about 1.67.
		if (Screen.height > Screen.width)
		{
			targetScale = viewHeight / 12f * 2f;
		}
		else
		{

			targetScale = viewWidth / 12f * 2f;
		}
		
		DOTween.Sequence()
			.AppendInterval(0.5f)
			.Append(telescope.DOLocalMove(target.localPosition, 1.2f, false).SetEase(Ease.OutBack))
			.AppendInterval(0.35f)
			.Append(telescope.DOScale(targetScale, 0.65f).SetEase(Ease.InCirc))
			.AppendInterval(0.5f)
			.OnComplete(delegate
		{
			// The object is destroyed only when onComplete is given. With a null onComplete, it
			// stays in the scene.
			if (onComplete != null)
			{
				Destroy(gameObject);
				onComplete();
			}
		});
	}
}
