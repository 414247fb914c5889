/*
 * Switches an ad button between its loading image and its video icon, so exactly one of the two is
 * active.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RewardedAdButton : MonoBehaviour
{
	public Image loading;
	public Image videoImage;

	public void ShowLoading(bool isLoading)
	{
		loading.gameObject.SetActive(isLoading);
		videoImage.gameObject.SetActive(!isLoading);
	}
}
