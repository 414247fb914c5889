/*
 * Runs a drag-to-answer game. Pressing a DragChooseOption shows optionItem as a copy of that
 * option's sprite at the option's position, and OnDrag moves the copy with the mouse. OnEndDrag
 * tests the copy against target, using bounds taken in root's space. On overlap, it checks whether
 * the option's index in options equals answer, then calls MatchCorrect (finishCallback plus the
 * option's effect) or MatchWrong. Init must run first, since it sets the camera and the press
 * callbacks. Subclasses can override the answer hooks and use locked to ignore presses.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragChooseGame : MonoBehaviour,IDragHandler,IEndDragHandler
{
    //member
    [SerializeField]
    private int answer;
    [SerializeField] 
    private RectTransform root;
    [SerializeField] 
    private RectTransform target;
    [SerializeField]
    private Image optionItem;
    [SerializeField]
    private DragChooseOption[] options;
    private Camera mainCamera;
    private Vector2 startDragOffset;
    protected DragChooseOption operationOption;
    private Action finishCallback;
    protected bool locked;

    //func
    public virtual void Init(Action finishCallback)
    {
        this.finishCallback = finishCallback;
        mainCamera = Camera.main;
        foreach (var item in options)
        {
            item.Init(OnPointerDown);
        }
    }

    private void OnPointerDown(DragChooseOption option)
    {
        if(locked)return;
        operationOption = option;
        optionItem.gameObject.SetActive(true);
        optionItem.sprite = option.sprite;
        optionItem.SetNativeSize();
        optionItem.transform.position = option.transform.position;
        var worldPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        // Keeping the grab offset stops the copy from jumping so its pivot sits under the cursor.
        startDragOffset = worldPos - optionItem.transform.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (operationOption != null)
        {
            var worldPos = (Vector2) mainCamera.ScreenToWorldPoint(Input.mousePosition);
            optionItem.transform.position = worldPos - startDragOffset;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // A drop counts only while the drag image shows, from a press on an option to its drop;
        // operationOption stays set after it for the answer's later effects.
        if (operationOption != null && optionItem.gameObject.activeSelf)
        {
            var t = optionItem.rectTransform;
            var pos = t.anchoredPosition;
            // Flattens local z to 0 so the bounds are measured on root's plane.
            t.localPosition = new Vector3(pos.x, pos.y, 0);
            var optionBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(root, t);
            var targetBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(root, target);
            if (optionBounds.Intersects(targetBounds))
            {
                // index is the option's position in the serialized options array and is compared
                // with answer.
                var index = options.ToList().IndexOf(operationOption);
                CheckAnswer(operationOption,index == answer);
            }
            
            // The copy is hidden whether or not it hit, so the next drag needs a new press on an
            // option.
            optionItem.gameObject.SetActive(false);
        }
    }

    protected virtual void CheckAnswer(DragChooseOption option,bool isCorrect)
    {
        if (isCorrect)
        {
            MatchCorrect();
        }
        else
        {
            MatchWrong();
        }
    }

    protected virtual void MatchCorrect()
    {
        // finishCallback runs before the option's own MatchCorrect effect.
        finishCallback?.Invoke();
        operationOption.MatchCorrect();
    }

    protected virtual void MatchWrong()
    {
        operationOption.MatchWrong();
    }
}
