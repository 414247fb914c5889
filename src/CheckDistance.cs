/*
 * From the context menu, prints the distance between the local positions of this object and
 * target, then removes itself.
 */
using UnityEngine;


using DG.Tweening;


public class CheckDistance : MonoBehaviour
{
    [SerializeField] private Transform target;

    [ContextMenu("Check %e")]
    public void LogDistance()
    {
       print(Vector2.Distance(transform.localPosition,target.localPosition));
       DestroyImmediate(this);
    }
}
