/*
 * Spawns a fireworks prefab from Resources at a start point and flies it along a diamond-shaped
 * path to a target, then destroys it and runs an optional callback. Show creates the prefab and
 * places it, and PlayAnim builds the path from one of two move types chosen at random.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ClueFireworksAnim : MonoBehaviour
{
	public static void Show(Vector3 from, Vector3 to, Action onComplete = null)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Effects/ClueFireworks"));
		gameObject.transform.position = from;
		gameObject.GetComponent<ClueFireworksAnim>().PlayAnim(from, to, onComplete);
	}

	public void PlayAnim(Vector2 from, Vector2 to, Action onComplete)
	{
		// The object stays hidden at the start of the flight, and the callback inserted at 0.4 s
		// into the 1.5 s path shows it.
		base.gameObject.SetActive(false);
		ParticleMoveType particleMoveType = ((UnityEngine.Random.Range(0, 2) == 1) ? ParticleMoveType.LeftBottomUp : ParticleMoveType.LeftBottomMove);
		// The path begins at the current transform position, which Show has already set to the
		// start point.
		Vector3[] paths = GetMovePath.GetDiamondMovePath(base.transform.position, to, particleMoveType).ToArray();
		DOTween.Sequence().Append(base.transform.DOPath(paths, 1.5f).SetEase(Ease.OutCubic)).InsertCallback(0.4f, delegate
		{
			base.gameObject.SetActive(true);
		})
			.AppendInterval(0.15f)
			.OnComplete(delegate
			{
				// This runs after the 1.5 s flight and a 0.15 s pause.
				UnityEngine.Object.Destroy(base.gameObject);
				if (onComplete != null)
				{
					onComplete();
				}
			});
	}
}
