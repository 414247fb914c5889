/*
 * Plays the home intro through the Animator only once per run, tracked by the static isDisplayed.
 * OnAnimEnd sets the flag, raises the end event, removes the Animator and starts an endless
 * lightning flicker. Later instances skip straight to the flicker in Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomeAnim : MonoBehaviour
{
	public static bool isDisplayed;

	public Image lightning;

	private Animator animator;

	private void Awake()
	{
		animator = GetComponent<Animator>();
		if (isDisplayed)
		{
			UnityEngine.Object.Destroy(animator);
			PlayLoopAnim();
		}
	}

	public void OnAnimEnd()
	{
		isDisplayed = true;
		GameEvents.HomeAnimEndEvent.Invoke();
		UnityEngine.Object.Destroy(animator);
		PlayLoopAnim();
	}

	public void PlayLoopAnim()
	{
		// Each loop dims to 0.1 over 1 s, flashes up, drops, flashes up again and holds for 1.2 s.
		// A loop count of -1 repeats it forever.
		DOTween.Sequence().Append(lightning.DOFade(0.1f, 1f)).Append(lightning.DOFade(1f, 0.2f).SetEase(Ease.Flash))
			.Append(lightning.DOFade(0.1f, 0.1f))
			.Append(lightning.DOFade(1f, 0.2f).SetEase(Ease.Flash))
			.AppendInterval(1.2f)
			.SetLoops(-1);
	}
}
