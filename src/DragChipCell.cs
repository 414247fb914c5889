using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A chip the player drags about; each drop calls the action given to Init, which checks where
/// the chips lie.
/// </summary>
public class DragChipCell : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private Action onDrop;

    private Vector3 dragOffset;

    public void Init(Action onDrop)
    {
        this.onDrop = onDrop;
    }

    /// <summary>
    /// True when the chip's centre is within distance of the target's, measured in the target's
    /// parent space (canvas units).
    /// </summary>
    public bool CheckDistance(RectTransform target, float distance)
    {
        Vector3 position = target.parent != null ? target.parent.InverseTransformPoint(transform.position) : transform.position;
        return Vector2.Distance(position, target.localPosition) <= distance;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Keeps the grab point under the finger, so the chip does not jump to it.
        dragOffset = transform.position - Camera.main.ScreenToWorldPoint(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The canvas renders through the camera, so the pointer's screen point goes to the world through it.
        transform.position = Camera.main.ScreenToWorldPoint(eventData.position) + dragOffset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onDrop?.Invoke();
    }
}
