/*
 * Cycles a highlight through the child Images: all start dimmed to half alpha, and every tiemr
 * seconds the lit one is dimmed and the next, wrapping around, is set fully opaque.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ArrowAnimation : MonoBehaviour
{
    [SerializeField]
    private float tiemr;

    Image[] arr;
    Image currenSprite;
    int index;

	float darkAlpha = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        arr = transform.GetComponentsInChildren<Image>();
        foreach (var img in arr)
		{
			UnityUtil.SetAlpha(img, darkAlpha);
        }
        StartCoroutine("Timer");
    }

    IEnumerator Timer()
    {
        while (true)
        {
            yield return new WaitForSeconds(tiemr);
            UnityUtil.SetAlpha(arr[index % arr.Length], darkAlpha);
            // The pre-increment moves index on, so with 3 images it lights 1, 2, 0, 1 ... while
            // dimming the previous one.
            UnityUtil.SetAlpha(arr[++index % arr.Length], 1f);
        }
    }

	private void OnDisable()
	{
        StopCoroutine("Timer");
	}
}
