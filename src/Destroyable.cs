/*
 * Base behaviour whose overridable Destroy removes the whole GameObject.
 */
using UnityEngine;

public class Destroyable : MonoBehaviour
{
	protected virtual void Destroy()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
