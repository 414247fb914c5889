/*
 * Caches its RectTransform and hides itself in Awake until a puzzle piece shows it.
 */
using UnityEngine;

public class PuzzleHolder : MonoBehaviour
{
    public RectTransform rectTransform { get; private set; }

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        gameObject.SetActive(false);
    }
}
