/*
 * Hides the object and runs the stored action on the click that brings clickCount to zero. Later
 * clicks do nothing, and a count set to zero or less never fires.
 */
using System;
using UnityEngine;

public class NecklaceClick : MonoBehaviour{

	[SerializeField]
	private int clickCount = 1;

	private Action OnClickAction;
	public void SetOnClickAction(Action onClickAction)
	{
		this.OnClickAction = onClickAction;
	}
	public void OnClickButton()
	{
		if(clickCount > 0)
		{
			clickCount--;
			if(clickCount == 0)
			{
				this.gameObject.SetActive(false);
				this.OnClickAction.Invoke();
			}
		}
	}
}
