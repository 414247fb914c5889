/*
 * Runs a balance puzzle where cells are dragged onto the left pan and the pole tilts by how far
 * their summed weight is from the target. ReadyPlay must run first, since it sets the camera and
 * the list of placed cells. OnBeginDrag picks the cell under the pointer and OnDrag makes it
 * follow the mouse. OnEndDrag either parents the cell to the left pan, if BalanceCell.Intersects
 * reports overlap with the pan's bounds, or resets it, then updates totalWeight and starts
 * BalanceAnimation. When that tween completes, CheckFinish ends the game at exactly the target
 * weight or resets everything when the weight is over it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class BalanceDialog : CMiniGameDialog, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    [SerializeField] 
    private RectTransform root;
    [SerializeField] 
    private RectTransform pole;
    [SerializeField] 
    private RectTransform leftPan;
    [SerializeField] 
    private RectTransform rightPan;
    [SerializeField]
    private List<BalanceCell> balanceCells;

    private Camera mainCamera;
    private Vector2 startDragOffset;
    private BalanceCell operationCell;
    private Sequence finishTween;
    /// <summary>
    /// Starting at the resting tilt makes the first animation's duration count from that angle.
    /// </summary>
    private int rotation = sourceRotation;
    private List<BalanceCell> currentCells;
    private int totalWeight;
    /// <summary>
    /// Turns the weight difference into degrees with integer division: 150 gives (150 - 200) / 10 =
    /// -5, and 195 gives -5 / 10 = 0.
    /// </summary>
    private const int ratio = 10;
    private const int targetWeight = 200;
    /// <summary>
    /// Equals (0 - 200) / 10, the angle the formula gives for an empty pan, so Reset returns the
    /// pole to the same tilt.
    /// </summary>
    private const int sourceRotation = -20;

    protected override void ReadyPlay()
    {
        base.ReadyPlay();
        mainCamera = Camera.main;
        balanceCells.ForEach(x =>
        {
            x.Init();
        });
        currentCells = new List<BalanceCell>();
    }

    private void OnDestroy()
    {
        finishTween?.Kill();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (dialogContext.isMatched || eventData.pointerCurrentRaycast.gameObject == null)
        {
            return;
        }

        operationCell = eventData.pointerCurrentRaycast.gameObject.GetComponent<BalanceCell>();
        if (operationCell)
        {
            var worldPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            // Keeping the grab offset stops the cell's pivot from jumping to the cursor.
            startDragOffset = worldPos - operationCell.transform.position;
            operationCell.transform.SetParent(panel.transform);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if(operationCell == null) return;

        var worldPos = (Vector2) mainCamera.ScreenToWorldPoint(Input.mousePosition);
        operationCell.transform.position = worldPos - startDragOffset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (operationCell == null)
        {
            return;
        }

        var t = operationCell.transform;
        var pos = t.localPosition;
        // Flattens local z to 0 so the cell lies on its parent's plane before the bounds test.
        t.localPosition = new Vector3(pos.x, pos.y, 0);
        var rootBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(root, leftPan);
        if (operationCell.Intersects(root,rootBounds))
        {
            operationCell.transform.SetParent(leftPan);
            // A cell moved again inside the pan is already counted, so its weight is not added
            // twice.
            if (!currentCells.Contains(operationCell))
            {
                totalWeight+= operationCell.weight;
                currentCells.Add(operationCell);
            }
        }
        else
        {
            operationCell.Reset();
            // Weight is subtracted only for a cell that was counted.
            if (currentCells.Contains(operationCell))
            {
                totalWeight-= operationCell.weight;
                currentCells.Remove(operationCell);
            }
        }
       
        BalanceAnimation((totalWeight - targetWeight) / ratio, CheckFinish);
        operationCell = null;
    }

    private void CheckFinish()
    {
        if (totalWeight == targetWeight)
        {
            GameFinish();
        }
        else if (totalWeight > targetWeight)
        {
            // Under the target nothing happens, so the player can keep adding cells.
            Reset();
        }
    }

    private void Reset()
    {
        totalWeight = 0;
        currentCells.Clear();
        // No callback is passed, so the reset tween never triggers CheckFinish.
        BalanceAnimation(sourceRotation);
        balanceCells.ForEach(x =>
        {
            x.Reset();
        });
    }

    private void BalanceAnimation(int angle, System.Action onComplete = null)
    {
        // Takes 0.1 s per degree, so going from -20 to -5 lasts 1.5 s; an unchanged angle gives a
        // zero-length tween.
        var time = Mathf.Abs(rotation - angle) * 0.1f;
        rotation = angle;
        // Killing the previous sequence drops its pending CheckFinish; the new tween's check reads
        // the new weight.
        finishTween?.Kill();
        finishTween = DOTween.Sequence();
        finishTween.Append(pole.transform.DORotate(Vector3.forward * angle, time));
        finishTween.OnComplete(() =>
        {
            onComplete?.Invoke();
        });
        // Resets the pans' world rotation every frame so they stay level while the pole turns.
        finishTween.OnUpdate(() =>
        {
            leftPan.transform.eulerAngles = Vector3.zero;
            rightPan.transform.eulerAngles = Vector3.zero;
        });
    }
}
