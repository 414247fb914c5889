/*
 * Drives one clue slot on the win dialog by toggling its child images: a "new" badge, a scan-light
 * effect, and a revealed, checked or hidden state. One click callback can be stored and fired.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WinDialogNewClue : MonoBehaviour
{
	public Button btn;

	public Image markImg;

	public Image maskGroup;

	public Image checkGroup;

	public Image newImg;

	public ClueScanLight clueScanLight;

	public RectTransform clueParent;

	private Action onClickEvent;

	public void SetClickEvent(Action onClickEvent)
	{
		this.onClickEvent = onClickEvent;
	}

	public void OnClickEvent()
	{
		onClickEvent?.Invoke();
	}

	public void AlterScanLight(int state)
	{
		// Only state 1 enables the light; any other value turns it off.
		clueScanLight.enabled = state == 1;
	}

	public void New()
	{
		newImg.gameObject.SetActive(value: true);
	}

	public void HideNew()
	{
		newImg.gameObject.SetActive(value: false);
	}

	public void UpdateClueView(bool value)
	{
		maskGroup.gameObject.SetActive(value: false);
		markImg.gameObject.SetActive(value);
		checkGroup.gameObject.SetActive(!value);
	}

	public void Hide()
	{
		maskGroup.gameObject.SetActive(value: true);
		markImg.gameObject.SetActive(value: false);
		checkGroup.gameObject.SetActive(value: false);
		// Disables the Button component, and no method here enables it again.
		btn.enabled = false;
	}
}
