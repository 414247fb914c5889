/*
 * Fills a radial image from empty when it starts. Each frame adds the sine of a growing time
 * counter to the fill until the fill reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class CorrectAnim : MonoBehaviour
{
	public float speed = 1f;

	private Image circleImg;

	private bool isStart;

	private float timeCounter;

	private void Start()
	{
		circleImg = GetComponent<Image>();
		Play();
	}

	private void Update()
	{
		timeCounter += Time.deltaTime * speed;
		if (isStart)
		{
			// For example, at a timeCounter of 0.5 a frame adds about 0.48, so the fill usually
			// completes within a few frames.
			circleImg.fillAmount += Mathf.Sin(timeCounter);
			if (circleImg.fillAmount >= 1f)
			{
				isStart = false;
			}
		}
	}

	public void Play()
	{
		circleImg.fillAmount = 0f;
		isStart = true;
	}

	public void Stop()
	{
		circleImg.fillAmount = 1f;
		isStart = false;
	}
}
