/*
 * Drives one placed answer marker. Init sets its id, label and starting position inside the
 * container, and SetImage styles its Image. Dragging moves the marker within the container's
 * bounds. Pressing it passes the marker to InteractionController.Show, and Remove raises
 * AnswerRemoveEvent so the owning list destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AnswerEditor : MonoBehaviour, IPointerDownHandler, IDragHandler,IBeginDragHandler,IEndDragHandler
{
    [SerializeField]
    private Text number;

    private int id;

    private Camera cameraMain;
    private Vector2 offect;
    private Image image;
    private RectTransform rect;
    private RectTransform container;

    void Start()
    {
        cameraMain = Camera.main;
    }

    /// <summary>
    /// Must run before any drag, because rect and container are assigned only here.
    /// </summary>
    public void Init(int id, RectTransform container, Vector2 anchoredPosition)
    {
        this.id = id;
        this.container = container;
        rect = GetComponent<RectTransform>();
        rect.anchoredPosition = anchoredPosition;
        number.text = id.ToString();
    }

    public void SetImage(float fillAmount, Color color)
    {
        image = GetComponent<Image>();
        image.fillAmount = fillAmount;
        image.color = color; 
    }

    public RectTransform GetRectTransform(){ 
        return rect;
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        Vector2 out_point;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(container, eventData.position, cameraMain, out out_point);
        // The grab offset keeps the point under the pointer in place instead of snapping the
        // marker's position to the pointer. Moving the marker to the last sibling draws it above
        // the other markers.
        offect = rect.anchoredPosition - out_point;
        transform.SetSiblingIndex(transform.parent.childCount - 1);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 out_point;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(container, eventData.position, cameraMain, out out_point);   
        out_point = out_point + offect;

        // Clamps to half the container's size on each axis, which matches its bounds when the
        // container's centre is the reference point. Example: a 400×300 container keeps x within
        // −200..200 and y within −150..150.
        float minX = -container.sizeDelta.x / 2;
        float maxX = container.sizeDelta.x / 2;
        out_point.x = Mathf.Max(minX, Mathf.Min(maxX, out_point.x));

        float minY = -container.sizeDelta.y / 2;
        float maxY = container.sizeDelta.y / 2;
        out_point.y = Mathf.Max(minY, Mathf.Min(maxY, out_point.y));

        rect.anchoredPosition = out_point;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        InteractionController.Show(this);
    }

    public void Remove(){
        GameEvents.AnswerRemoveEvent.Invoke(id);
    }
}
