/*
 * Remembers where a draggable cell started, in local position and parent, so that Reset can put it
 * back there after it has been reparented or moved. Intersects tests the cell's rect against
 * bounds expressed in another transform's space.
 */
using UnityEngine;

public class BalanceCell : MonoBehaviour
{
    public int weight;

    [SerializeField]
    private RectTransform rect;

    private Vector3 sourcePos;

    private Transform sourceParent;

    public void Init()
    {
        Transform transform = base.transform;
        sourcePos = transform.localPosition;
        sourceParent = transform.parent;
    }

    public bool Intersects(RectTransform root, Bounds bounds)
    {
        // Converts the cell's rect into root's local space, so the bounds passed in must also be
        // in root's space for the test to mean anything.
        Bounds relBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(root, rect);
        return bounds.Intersects(relBounds);
    }

    /// <summary>
    /// Restores the parent before the local position, because localPosition is relative to
    /// whichever parent is current.
    /// </summary>
    public void Reset()
    {
        Transform transform = base.transform;
        transform.SetParent(sourceParent);
        transform.localPosition = sourcePos;
    }
}
