using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls a background leftwards along local X. Despite the tooltip, speed is applied to X.
/// </summary>
public class DirectMoving : MonoBehaviour
{
    [Tooltip("Moving speed on Y axis in local space")]
    public float speed;
    public float verticalSize;

    RectTransform rect;
    void Start()
    {
        rect = GetComponent<RectTransform>();
    }

    void Update()
    {
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x - (Time.deltaTime * speed), rect.anchoredPosition.y);
        // Once x passes -verticalSize it jumps forward by verticalSize. For a seamless loop, verticalSize
        // should match the repeating width.
        if(rect.anchoredPosition.x < -verticalSize)
        {
            RepositionBackground();
        }
    }

    private void RepositionBackground()
    {
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + verticalSize, rect.anchoredPosition.y);
    }
}
