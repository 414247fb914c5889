/*
 * Shows or hides the assigned handObject, which must be set in the inspector.
 */
using UnityEngine;

public class HandGuide : MonoBehaviour
{

    public GameObject handObject;
    
    public void SetHandActive(bool active)
    {
        handObject.SetActive(active);
    }
}
