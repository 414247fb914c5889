/*
 * Moves a rect around an ellipse centred on its starting anchored position. timeCounter advances
 * by speed per second, and each frame the rect eases toward the current point on the ellipse.
 */
using UnityEngine;

public class HomeLightAnimation : MonoBehaviour
{
	[SerializeField]
	private Transform canvas;

	[SerializeField]
	private RectTransform rect;

	[SerializeField]
	private float moveCircleWidth = 30f;

	[SerializeField]
	private float moveCircleHeight = 30f;

	[SerializeField]
	private float speed = 2f;

	private bool isComplete;

	private float timeCounter;

	private Vector2 offset;

	private void Start()
	{
		// The start position is kept as the centre of the ellipse.
		offset = rect.anchoredPosition;
	}

	private void Update()
	{
		timeCounter += speed * Time.deltaTime;
		PlayAnim(rect, timeCounter, moveCircleWidth, moveCircleHeight);
	}

	private void PlayAnim(RectTransform transform, float timeCounter, float circleWidth, float circleHeight)
	{
		float x = Mathf.Cos(timeCounter) * circleWidth;
		float y = Mathf.Sin(timeCounter) * circleHeight;
		Vector2 target = new Vector2(x + offset.x, y + offset.y);
		// A Lerp factor of deltaTime closes only a small share of the gap each frame, about 1/60
		// at 60 fps. The rect therefore trails the target and traces a smaller, lagging loop.
		transform.anchoredPosition = Vector3.Lerp(transform.anchoredPosition, target, Time.deltaTime);
	}
}
