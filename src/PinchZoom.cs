using UnityEngine;

public class PinchZoom : MonoBehaviour
{
    public float orthoZoomSpeed = 0.001f;
    private float scale = 1.0f;
 
    void Update()
    {
        // Acts only with exactly two touches, so three or more fingers do nothing.
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
 
            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
 
            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
 
            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
 
            // Fingers moving apart make the difference negative, so the scale grows. For example,
            // spreading 100 pixels at speed 0.001 adds 0.1.
            scale -= deltaMagnitudeDiff * orthoZoomSpeed;
            // Keeps the scale between 1 and 2, so the view never shrinks below its original size.
            scale = Mathf.Min(2.0f, Mathf.Max(1.0f, scale));
            transform.localScale = scale * Vector3.one;
        }
    }
}
