/*
 * Does the same loading/video image swap as the ad button. The Button property looks up the Button
 * component on this object each time it is read.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RewardedVideoButton : MonoBehaviour
{
	public Button Button {
		get
		{
			return GetComponent<Button>();
		}
	}

	public Image loading;
	public Image videoImg;

	public void ShowLoading(bool isLoading)
	{
		loading.gameObject.SetActive(isLoading);
		videoImg.gameObject.SetActive(!isLoading);
	}
}
