/*
 * A tip opens vertically over 0.25 s, waits 3 s, collapses over 0.25 s and then destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class HintTipAnim : MonoBehaviour
{
	private void Start()
	{
		base.transform.localScale = new Vector3(1f, 0f, 1f);
		base.transform.DOScale(Vector3.one, 0.25f);
		base.transform.DOScale(new Vector3(1f, 0f, 1f), 0.25f).SetDelay(3f).OnComplete(delegate
		{
			// Unity's bool check on the object is false once it has been destroyed, so a second
			// Destroy is skipped.
			if (base.gameObject)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		});
	}
}
