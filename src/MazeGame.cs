/*
 * Runs a swipe-driven maze on a grid of MazePoint stops. Each swipe is reduced to one of four
 * directions, which rotates the player and slides it to the nearest stop in that line that accepts
 * that direction. The move is tweened, and further swipes are ignored until it ends. Reaching the
 * finish column either completes the puzzle at the exact answer point or sends the player back to
 * the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class MazeGame : ChapterPuzzleContent, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    private RectTransform player;

    [SerializeField]
    private GameObject map;

    [SerializeField]
    private GameObject mazeAnswer;

    [SerializeField]
    private GameObject selectGroup;

    [SerializeField]
    private RecordingPen recordingPen;

    [SerializeField]
    private List<MazePoint> availablePoints;

    private bool isAnimating;

    /// <summary>
    /// Grid coordinates of the player; it starts at sourcePoint (0, 6) and is updated when a move
    /// begins, not when it ends.
    /// </summary>
    private Vector2Int playerPoint = sourcePoint;

    /// <summary>
    /// Last requested direction; since it starts as left, a first left swipe does nothing.
    /// </summary>
    private PointDirEnum playerDir = PointDirEnum.left;

    /// <summary>
    /// World position captured in OnPlayClick and used by Reset to put the player back.
    /// </summary>
    private Vector2 sourcePos;

    private static readonly Vector2Int sourcePoint = new Vector2Int(0, 6);

    /// <summary>
    /// Target cell (7, 0); reaching column 7 anywhere else resets the maze.
    /// </summary>
    private static readonly Vector2Int answerPos = new Vector2Int(7, 0);

    private Vector2 startDragPos;

    protected override void ShowSelected()
    {
        base.ShowSelected();
        selectGroup.gameObject.SetActive(true);
        map.gameObject.SetActive(true);
        mazeAnswer.gameObject.SetActive(true);
        recordingPen.gameObject.SetActive(false);
    }

    protected override void ShowAnswer()
    {
        base.ShowAnswer();
        recordingPen.ShowAnswer();
    }

    public void OnPlayClick()
    {
        // The start position is recorded before the map is shown, so Reset depends on this click
        // having happened.
        sourcePos = player.transform.position;
        map.gameObject.SetActive(true);
        recordingPen.gameObject.SetActive(false);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        startDragPos = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isAnimating)
        {
            return;
        }
        // The dominant axis decides the direction. For example, a swipe of (30, -50) has |y| > |x|
        // and a negative y, giving down with a rotation of -90; ties go to the vertical axis.
        Vector2 swipe = eventData.position - startDragPos;
        float absX = Mathf.Abs(swipe.x);
        float absY = Mathf.Abs(swipe.y);
        int z = 0;
        PointDirEnum dir;
        if (absX > absY)
        {
            z = ((swipe.x > 0f) ? 0 : 180);
            dir = ((swipe.x > 0f) ? PointDirEnum.right : PointDirEnum.left);
        }
        else
        {
            z = ((swipe.y > 0f) ? 90 : (-90));
            dir = ((swipe.y > 0f) ? PointDirEnum.up : PointDirEnum.down);
        }
        player.transform.eulerAngles = Vector3.forward * z;
        TryMove(dir);
    }

    private void TryMove(PointDirEnum dir)
    {
        // A swipe in the same direction as the previous one is ignored. playerDir is updated even
        // when no target is found.
        if (playerDir == dir)
        {
            return;
        }
        playerDir = dir;
        MazePoint targetPoint = GetTargetPoint(dir);
        if (targetPoint != null)
        {
            isAnimating = true;
            playerPoint = targetPoint.pos;
            Vector3 position = targetPoint.transform.position;
            float distance = Vector2.Distance(player.transform.position, position);
            // Duration is distance divided by 5, so moves run at a constant world-space speed.
            player.transform.DOMove(position, distance / 5f).OnComplete(delegate
            {
                isAnimating = false;
                CheckFinish();
            });
        }
    }

    /// <summary>
    /// Looks along the player's row for horizontal moves and along its column for vertical moves. A
    /// candidate must list dir among its dirs and lie on that side of the player. After sorting by
    /// the moving coordinate, right and up take the first entry and left and down take the last,
    /// which is the nearest stop. For example, from (0, 6), a right swipe with qualifying stops at
    /// (2, 6) and (5, 6) picks (2, 6). With no candidate, the result is null.
    /// </summary>
    private MazePoint GetTargetPoint(PointDirEnum dir)
    {
        MazePoint mazePoint = null;
        List<MazePoint> list;
        if (dir == PointDirEnum.left || dir == PointDirEnum.right)
        {
            list = availablePoints.FindAll((MazePoint x) => x.pos.y == playerPoint.y);
            if (list.Count > 0)
            {
                list = list.FindAll((MazePoint x) => x.dirs.Contains(dir) && ((dir == PointDirEnum.right) ? (x.pos.x > playerPoint.x) : (x.pos.x < playerPoint.x)));
                if (list.Count > 0)
                {
                    list = list.OrderBy((MazePoint x) => x.pos.x).ToList();
                    if (list.Count > 0)
                    {
                        mazePoint = ((dir == PointDirEnum.right) ? list.First() : list.Last());
                    }
                }
            }
        }
        else
        {
            list = availablePoints.FindAll((MazePoint x) => x.pos.x == playerPoint.x);
            if (list.Count > 0)
            {
                list = list.FindAll((MazePoint x) => x.dirs.Contains(dir) && ((dir == PointDirEnum.up) ? (x.pos.y > playerPoint.y) : (x.pos.y < playerPoint.y)));
                if (list.Count > 0)
                {
                    list = list.OrderBy((MazePoint x) => x.pos.y).ToList();
                    if (list.Count > 0)
                    {
                        mazePoint = ((dir == PointDirEnum.up) ? list.First() : list.Last());
                    }
                }
            }
        }
        return mazePoint;
    }

    private void CheckFinish()
    {
        // Only column 7 matters: (7, 0) finishes, and any other cell in that column resets.
        if (playerPoint.x == answerPos.x)
        {
            if (playerPoint == answerPos)
            {
                finish?.Invoke();
            }
            else
            {
                Reset();
            }
        }
    }

    private void Reset()
    {
        // Sends the player back to the grid start, the captured world position and zero rotation;
        // playerDir is left unchanged.
        playerPoint = sourcePoint;
        player.position = sourcePos;
        player.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Left empty, but it must be implemented, because Unity's event system only delivers begin and
    /// end drag to objects that handle IDragHandler.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }
}
