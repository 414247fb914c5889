/*
 * Runs a book-ordering puzzle in which the original child order of bookRack is the solved order.
 * ReadyPlay records every child as a book and then shuffles their sibling order. Two books swap
 * when the player taps one and then another in OnPointerDown, or drags one onto another. Dragging
 * disables the layout group and moves the book to last sibling. A drop that misses every book puts
 * it back at its saved index and position. After each swap or drop, CheckFinish finishes the game
 * once every book's sibling index matches its place in the books list.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BookrackDialog : CMiniGameDialog,IPointerDownHandler,IDragHandler,IBeginDragHandler,IEndDragHandler
{
    [SerializeField] 
    private RectTransform bookRack;
    [SerializeField] 
    private HorizontalLayoutGroup layout;
    [SerializeField] 
    private RectTransform selectFrame;
    
    /// <summary>
    /// Holds books in their scene order before shuffling, which CheckFinish treats as the solution.
    /// </summary>
    private List<Image> books;
    private Image operationBook;
    private int sourceIdx;
    private Camera mainCamera;
    private Vector3 sourcePos;
    private Vector2 startDragOffset;
    
    protected override void ReadyPlay()
    {
        base.ReadyPlay();
        mainCamera = Camera.main;
        books = new List<Image>();
        var indexs = new List<int>();
        
        for (int i = 0; i < bookRack.childCount; i++)
        {
            var t = bookRack.GetChild(i);
            var img = t.GetComponent<Image>();
            books.Add(img);
            indexs.Add(i);
        }

        // Shuffle comes from an extension that is not part of this code; afterward, book indexs[i]
        // is placed at sibling i.
        indexs.Shuffle();
        
        for (int i = 0; i < indexs.Count; i++)
        {
            var t = books[indexs[i]].transform;
            // Placing in ascending order works because each moved book comes from position i or
            // later, so the books already placed at 0..i-1 are not shifted.
            t.SetSiblingIndex(i);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (operationBook == null)
        {
            SelectBook(eventData);
            if (operationBook != null)
            {
                // sourceIdx is saved so the next tap's ChangePos can send the target book to the
                // selected book's old slot.
                sourceIdx = operationBook.transform.GetSiblingIndex();
            }
        }
        else
        {
            var targetBook = GetBookRect(eventData);
            if (targetBook != null)
            {
                ChangePos(targetBook);
                ReleaseBook();
                CheckFinish();
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (operationBook == null)
        {
            SelectBook(eventData);
        }
        // With the layout group on, it would snap the dragged book back into the row on every
        // layout pass.
        layout.enabled = false;
        // Overwrites sourceIdx with the current index and makes the book last sibling so it draws
        // on top; a null book is skipped.
        RecodeBookInfo(operationBook);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (operationBook == null)
        {
            return;
        }
        var worldPos = (Vector2) mainCamera.ScreenToWorldPoint(Input.mousePosition);
        operationBook.transform.position = worldPos - startDragOffset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Re-enabled before the early return so the row is rebuilt even when no book was dragged.
        layout.enabled = true;
        if(operationBook == null)return;
        // The dragged book has raycastTarget off, so this raycast hits the book underneath it.
        var targetBook = GetBookRect(eventData);
        if (targetBook != null)
        {
            ChangePos(targetBook);
        }
        else
        {
            var t = operationBook.transform;
            t.SetSiblingIndex(sourceIdx);
            t.position = sourcePos;
        }
        ReleaseBook();
        CheckFinish();
    }

    private Image SelectBook(PointerEventData eventData)
    {
        if (operationBook == null)
        {
            operationBook = GetBookRect(eventData);
            if (operationBook != null)
            {
                // Parented with worldPositionStays false, then sized and centred on the book, so
                // the frame outlines it.
                selectFrame.transform.SetParent(operationBook.transform,false);
                selectFrame.sizeDelta = operationBook.rectTransform.sizeDelta;
                selectFrame.gameObject.SetActive(true);
                selectFrame.transform.localPosition = Vector3.zero;
                var worldPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                startDragOffset = worldPos - operationBook.transform.position;
            }
        }

        return operationBook;
    }

    private void ReleaseBook()
    {
        // Undoes the raycastTarget change that RecodeBookInfo made for drags.
        operationBook.raycastTarget = true;
        operationBook = null;
        selectFrame.gameObject.SetActive(false);
    }

    /// <summary>
    /// Swaps two books by sibling index. For example, with A B C D and B selected (sourceIdx 1),
    /// tapping D (index 3) gives A C D B, and then D moves to 1, giving A D C B.
    /// </summary>
    private void ChangePos(Image targetBook)
    {
        var idx = targetBook.transform.GetSiblingIndex();
        operationBook.transform.SetSiblingIndex(idx);
        targetBook.transform.SetSiblingIndex(sourceIdx);
    }

    private void RecodeBookInfo(Image book)
    {
        if (book)
        {
            var t = book.transform;
            sourceIdx = t.GetSiblingIndex();
            sourcePos = t.position;
            t.SetAsLastSibling();
            book.raycastTarget = false;
        }
    }
    
    private Image GetBookRect(PointerEventData eventData)
    {
        var o = eventData.pointerCurrentRaycast.gameObject;
        // Only objects whose name contains "Book" count as books; anything else returns null.
        if (o != null && o.name.Contains("Book"))
        {
            return o.GetComponent<Image>();
        }
        else
        {
            return null;
        }
    }

    private void CheckFinish()
    {
        for (int i = 0; i < books.Count; i++)
        {
            if (books[i].transform.GetSiblingIndex() != i)
            {
                return;
            }
        }
        GameFinish();
    }
}
