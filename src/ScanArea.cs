/*
 * Animates a UI element. Setup makes its rect three times larger, then tweens it back over one
 * second. After Play, Update eases its local position toward a point moving around an ellipse.
 */
using UnityEngine;
using DG.Tweening;

public class ScanArea : MonoBehaviour
{
    public RectTransform rectTransform;

    public float width = 350;
    public float height = 180;

    public float angleSpeed = 0.3F;

    float angle;

    float z;
    float y;
    float x;

    Vector3 pos;
    bool isPlay;

    public void Setup()
    {
        PlayAnimation();
    }

    public void Play()
    {
        isPlay = true;
    }

    void PlayAnimation()
    {
        int sizeRatio = 3;
        Vector2 size = rectTransform.sizeDelta;

        rectTransform.sizeDelta = new Vector2(size.x * sizeRatio, 
                         size.y * sizeRatio);

        rectTransform.DOSizeDelta(size, 1);
    }
    void Start()
    {
        angle = 0;
    }

    void Update()
    {
        if (!isPlay)
            return;

        // angle is in radians, so sine and cosine trace an ellipse with half-axes width and
        // height. Lerp by Time.deltaTime covers only part of the gap each frame, so the element
        // trails the point smoothly.
        angle += Time.deltaTime * angleSpeed;
        x = width * Mathf.Sin(angle);
        y = height * Mathf.Cos(angle);
        pos = new Vector2(x, y);

        transform.localPosition = Vector3.Lerp(transform.localPosition, pos, Time.deltaTime);
    }

}
