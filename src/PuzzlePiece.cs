/*
 * A tappable puzzle piece: each press turns it a further 90 degrees with a short tween, and it
 * reports to its owner when a turn ends at zero degrees.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PuzzlePiece : MonoBehaviour ,IPointerDownHandler
{
    [SerializeField]
    private Image image;

    private int rotation;

    private bool isAnimating;
    
    private Action onPieceCorrect;

    public bool IsCorrect => rotation == 0;

    public void Setup(Sprite sprite, int rotation,Action onPieceCorrect)
    {
        image.sprite = sprite;
        this.rotation = rotation;
        this.onPieceCorrect = onPieceCorrect;
        transform.localRotation = Quaternion.Euler(0, 0, rotation);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (isAnimating)
        {
            return;
        }
        
        // Taps during the 0.25 s tween are ignored; 270 turns to (270 + 90) % 360 = 0, the upright
        // state.
        var newRotation = (rotation + 90) % 360;
        Rotate(newRotation);
    }

    private void Rotate(int rotation)
    {
        isAnimating = true;
        // The field changes before the tween starts, so IsCorrect is already true while it plays;
        // the callback fires only when the tween finishes at 0.
        this.rotation = rotation;
        transform.DORotate(new Vector3(0, 0, rotation), 0.25f).OnComplete(() =>
        {
            isAnimating = false;
            if (rotation == 0)
            {
                onPieceCorrect?.Invoke();
            }
        });
    }
}
