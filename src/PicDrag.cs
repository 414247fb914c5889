/*
 * Pans a picture inside a container by dragging. It keeps the offset from where the drag began and
 * clamps the position so the picture's edges stop at the container's edges.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class PicDrag : MonoBehaviour ,IDragHandler,IBeginDragHandler
{
    [SerializeField]
    private RectTransform container;
    private Vector2 offect;

    private RectTransform rect;
    private Camera cameraMain;

    void Start()
    {
        rect = GetComponent<RectTransform>();
        cameraMain = Camera.main;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Vector2 out_point;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(container, eventData.position, cameraMain, out out_point);
        offect = rect.anchoredPosition - out_point;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 out_point;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(container, eventData.position, cameraMain, out out_point);   
        out_point = out_point + offect;

        // Each limit is half the size difference. Example: a picture 1000 wide in a container 600
        // wide moves x within −200..200. If the picture is narrower than the container, the
        // minimum exceeds the maximum, and the Min/Max pair pins x to the minimum.
        float minX = -(rect.sizeDelta.x - container.sizeDelta.x) / 2;
        float maxX = (rect.sizeDelta.x - container.sizeDelta.x) / 2;
        out_point.x = Mathf.Max(minX, Mathf.Min(maxX, out_point.x));

        float minY = -(rect.sizeDelta.y - container.sizeDelta.y) / 2;
        float maxY = (rect.sizeDelta.y - container.sizeDelta.y) / 2;
        out_point.y = Mathf.Max(minY, Mathf.Min(maxY, out_point.y));

        rect.anchoredPosition = out_point;
    }
}
