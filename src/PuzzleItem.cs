/*
 * A puzzle piece that remembers its correct position, is shown at another position, and locks once
 * moved back near the correct one. Call Init first: it sets the sprite and the correct position,
 * and sizes the holder as an outline of the correct slot. SetOnClickAction then places the piece,
 * shows the holder and stores the callback that clicks are forwarded to. CheckPos is meant to run
 * after a move, and it marks the piece matched when it is close enough.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class PuzzleItem : MonoBehaviour
{
    [SerializeField]
    private Image itemImage;

    [SerializeField]
    private Image frame;

    [SerializeField]
    private Image selectFrame;

    [SerializeField]
    private Button button;

    public RectTransform rectTransform { get; private set; }
    public Vector2 newPos { get; private set; }
    public Vector2 originPos { get; private set; }

    public PuzzleHolder puzzleHolder { get; private set; }

    public bool isMatched { get; private set; }

    public Action<PuzzleItem> OnClickAction { get; private set; }

    private void Awake()
    {
        // Positions refer to the image's RectTransform, not this object's.
        rectTransform = itemImage.rectTransform;
        originPos = rectTransform.anchoredPosition;
        isMatched = false;
    }

    public void Init(Sprite sprite, Vector2 originPos, PuzzleHolder puzzleHolder)
    {
        itemImage.sprite = sprite;
        itemImage.SetNativeSize();
        this.originPos = originPos;
        rectTransform.anchoredPosition = originPos;
        this.puzzleHolder = puzzleHolder;
        puzzleHolder.rectTransform.sizeDelta = rectTransform.sizeDelta;
        puzzleHolder.rectTransform.anchoredPosition = originPos;
    }

    public void SetOnClickAction(Vector2 newPos, Action<PuzzleItem> onClickAction)
    {
        this.newPos = newPos;
        rectTransform.anchoredPosition = newPos;
        OnClickAction = onClickAction;
        puzzleHolder.gameObject.SetActive(true);
    }

    public void OnClickButton()
    {
        if (isMatched)
            return;

        // Throws if SetOnClickAction has not run yet, because the callback is still null.
        OnClickAction.Invoke(this);
    }

    public void SetSelected(bool isSelected)
    {
        selectFrame.gameObject.SetActive(isSelected);
    }

    public void CheckPos()
    {
        SetSelected(false);

        // Counts as matched within 5 units, so a piece 3 units off locks in place.
        if (Vector2.Distance(rectTransform.anchoredPosition, originPos) < 5f)
        {
            isMatched = true;

            frame.enabled = false;
            button.enabled = false;
            // Once matched, the frame, the button and the outline are all turned off, and later
            // clicks are ignored.
            puzzleHolder.gameObject.SetActive(false);
        }
    }
}
