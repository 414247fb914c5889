/*
 * Spins the object about its forward axis at speed degrees per second until StopAnim is called.
 */
using UnityEngine;

public class RotateAnimation : MonoBehaviour
{
    public float speed = -75f;
    
    private float lastTime;
    private bool isCancled;
    
    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        if (isCancled)
            return;
        
        // Uses real time since startup, so the spin ignores Time.timeScale and keeps going while
        // the game is paused.
        float dTime = Time.realtimeSinceStartup - lastTime;
        transform.Rotate(this.transform.forward * (dTime * speed));
        lastTime = Time.realtimeSinceStartup;
    }

    public void StopAnim()
    {
        isCancled = true;
    }
}
