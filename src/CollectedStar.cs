/*
 * Marks a star as collected only once. It plays a sound chosen by order, fades the image in while
 * popping it to double size and back, then starts the particles. The sequence is killed if the
 * object is destroyed before it finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CollectedStar : MonoBehaviour
{
	[SerializeField]
	private Image collectedImg;

	[SerializeField]
	private ParticleSystem particle;

	private Sequence showTween;

	private bool isCollected;

	public void Init()
	{
		collectedImg.gameObject.SetActive(value: false);
	}

	public void Collected(int order)
	{
		if (!isCollected)
		{
			isCollected = true;
			SoundManager.ProStar(order);
			UnityUtil.SetAlpha(collectedImg, 0f);
			collectedImg.gameObject.SetActive(value: true);
			float growDuration = 0.2f;
			showTween = DOTween.Sequence();
			showTween.Append(collectedImg.DOFade(1f, 0.1f));
			// The 0.2 s grow runs alongside the 0.1 s fade, then a 0.1 s shrink back to normal
			// size follows.
			showTween.Join(collectedImg.transform.DOScale(2f, growDuration).SetEase(Ease.InSine));
			showTween.Append(collectedImg.transform.DOScale(1f, growDuration / 2f).SetEase(Ease.OutSine));
			showTween.AppendCallback(delegate
			{
				particle.Play();
			});
		}
	}

	private void OnDestroy()
	{
		showTween?.Kill();
	}
}
