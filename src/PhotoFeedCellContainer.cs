/*
 * A layout slot that holds at most one PhotoFeedCell. Assigning a new cell detaches and hides the
 * old one, then parents and shows the new one; assigning null only detaches.
 */
using UnityEngine;

public class PhotoFeedCellContainer : MonoBehaviour
{
	private PhotoFeedCell element;

	public PhotoFeedCell Element
	{
		get
		{
			return element;
		}
		set
		{
			if (!(element == value))
			{
				if (element != null)
				{
					element.gameObject.transform.SetParent(null);
					element.gameObject.SetActive(false);
				}
				element = value;
				if (element != null)
				{
					element.gameObject.transform.SetParent(base.transform);
					element.gameObject.SetActive(true);
				}
			}
		}
	}
}
