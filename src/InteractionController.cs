/*
 * Shows one shared close popup above a chosen AnswerEditor, loading the prefab on first use and
 * later reparenting the same instance and replaying its scale-in tween. The static sceneItem marks
 * the popup's owner; the close button removes and destroys that item, and Hide clears it.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class InteractionController : MonoBehaviour
{
    private static InteractionController controller;
    [SerializeField]
    private Button close_btn;

    private static AnswerEditor sceneItem;
    private static RectTransform rect;

    public static void Show(AnswerEditor item)
    {
        // A repeat Show for the current owner is skipped; Hide clears the owner so the same item
        // can show the popup again.
        if (sceneItem == item)
        {
            return;
        }

        if (null == controller)
        {
            controller = Instantiate(Resources.Load<InteractionController>("Prefabs/Interaction"));
            rect = controller.GetComponent<RectTransform>();
        }

        RectTransform item_rect = item.GetComponent<RectTransform>();

        controller.transform.position = item.transform.position;
        controller.transform.SetParent(item.transform);

        if (null != rect)
        {
            // Shifts the popup half the item's width right, and up by half of each height: an item
            // of 200x100 with a 50x40 popup adds (100, 70).
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + item_rect.sizeDelta.x * 0.5f,
                rect.anchoredPosition.y + (item_rect.sizeDelta.y * 0.5f + rect.sizeDelta.y * 0.5f));
        }

        controller.OnShow(item);
    }

    public static void Hide()
    {
        if (null != controller)
        {
            controller.OnHide();
        }
    }

    void Start()
    {
        close_btn.onClick.AddListener(delegate
        {
            if(sceneItem)
            {
                sceneItem.Remove();
                GameObject.Destroy(sceneItem.gameObject);

                transform.DOScaleY(0, 0.3f).SetEase(Ease.InBack);
            }
        });

        var canvas = gameObject.AddComponent<Canvas>();
        // A nested canvas needs its own raycaster for the close button to receive clicks.
        gameObject.AddComponent<GraphicRaycaster>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "Dialog";
        canvas.sortingOrder = 1;
    }

    private void OnShow(AnswerEditor item)
    {
        sceneItem = item;
        transform.localScale = new Vector3(1, 0, 1);
        transform.DOScaleY(1, 0.3f).SetEase(Ease.OutBack);
    }

    private void OnHide()
    {
        transform.DOScaleY(0, 0.3f).SetEase(Ease.InBack);

        sceneItem = null;
    }
}
