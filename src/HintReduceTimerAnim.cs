/*
 * Shows a floating "-Ns" penalty label, taking N from UserStrategy. The clock images and text fade
 * out over 1 s while the rect rises 150 units, and then the object destroys itself. The fades are
 * separate 1 s tweens, so they end together with the rise.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintReduceTimerAnim : MonoBehaviour
{
	[SerializeField]
	private Image clock;

	[SerializeField]
	private Image clockPoint;

	[SerializeField]
	private Text reduceText;

	private void Start()
	{
		reduceText.text = $"-{UserStrategy.GetPunishTime()}s";
		clock.DOFade(0f, 1f);
		clockPoint.DOFade(0f, 1f);
		reduceText.DOFade(0f, 1f);
		Sequence sequence = DOTween.Sequence();
		RectTransform rect = GetComponent<RectTransform>();
		float startY = rect.anchoredPosition.y;
		sequence.Append(rect.DOAnchorPosY(startY + 150f, 1f)).OnComplete(delegate
		{
			UnityEngine.Object.Destroy(base.gameObject);
		});
	}
}
