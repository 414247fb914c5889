/*
 * One pipe tile. Taps go to the map, which decides whether to rotate the tile. A rotation animates
 * one 90-degree step, and after the tween ends it calls checkFinish if the tile now matches and
 * counts toward the puzzle.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class WaterPipeCell : MonoBehaviour, IPointerDownHandler
{
    public bool isSource;
    public bool isUseless;
    public bool isRight;
    public int matchAngle;

    public RectTransform seed;

    int rotation;
    bool isAnimating;

    Action checkFinish;
    Action<WaterPipeCell> onPointerClick;
    /// <summary>
    /// Tiles marked isRight also match at 180 degrees off. Example: matchAngle 270 accepts 270 or
    /// (450 % 360) = 90.
    /// </summary>
    public bool IsMatch => isRight ? rotation == matchAngle ||
                                    rotation == (matchAngle + 180) % 360 : rotation == matchAngle;

    public void Setup(int rotation, Action<WaterPipeCell> onPointerClick, Action checkFinish)
    {
        this.rotation = rotation;
        this.checkFinish = checkFinish;
        this.onPointerClick = onPointerClick;
        seed.transform.eulerAngles = new Vector3(0, 0, rotation);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Taps are ignored while a turn is animating, and source tiles never turn.
        if (isAnimating || isSource)
        {
            return;
        }
        onPointerClick?.Invoke(this);
    }

    public void Rotate()
    {
        // Example: 270 + 90 wraps to 0.
        Rotate((rotation + 90) % 360);
    }

    private void Rotate(int rotation)
    {
        isAnimating = true;
        // The stored angle changes before the tween, so IsMatch reflects the target at once;
        // WaterPipeMap relies on this right after calling Rotate.
        this.rotation = rotation;
        seed.transform.DORotate(new Vector3(0, 0, rotation), 0.25f)
            .OnComplete(() =>
            {
                isAnimating = false;
                if (IsMatch && !isUseless)
                {
                    checkFinish?.Invoke();
                }
            });
    }
}
