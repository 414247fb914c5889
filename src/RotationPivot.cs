/*
 * Provides a method that sets the world rotation of this object directly.
 */
using UnityEngine;
 
public class RotationPivot : MonoBehaviour
{
    public Transform target;
 
    public void SetRotation(Quaternion newRotation)
    {
        transform.rotation = newRotation;
    }
}
