/*
 * Plays a flipbook by swapping an Image's sprite through an array on an endlessly looping DOTween
 * sequence.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnimatorSequence : MonoBehaviour
{
	[SerializeField] private Image image;
	[SerializeField] private Sprite[] sprites;
	[SerializeField] private bool playOnAwake = true;
	/// <summary>
	/// Despite its name, this is used as seconds per frame and passed to Play as duration.
	/// </summary>
	[SerializeField] private float fps = 0.02f;
	private Sequence mainTween;
	
	private void Awake()
	{
		if (playOnAwake)
		{
			Play(fps);
		}
	}
	
	private Sequence Play(float duration = 0.02f)
	{
		mainTween = DOTween.Sequence();
		for (var i = 0; i < sprites.Length; i++)
		{
			// Each frame waits duration before its sprite is set, so sprite 0 appears only after
			// the first interval. spriteIndex copies i so each callback keeps its own index.
			mainTween.AppendInterval(duration);
			var spriteIndex = i;
			mainTween.AppendCallback(() => { image.sprite = sprites[spriteIndex]; });
		}

		// -1 loops forever, so the tween lives until Stop or OnDestroy kills it.
		return mainTween.SetLoops(-1);
	}

	public void Stop(bool isDestroy = true)
	{
		mainTween?.Kill();
		if (isDestroy)
		{
			Destroy(gameObject);
		}
	}
	private void OnDestroy()
	{
		mainTween?.Kill();
	}
}
