/*
 * Pipe puzzle board. Init gives each non-source tile a random quarter-turn and sorts the counting
 * tiles into matched and unmatched lists. Taps rotate a tile and move it between the lists. The
 * finish callback fires once no counting tile is left unmatched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WaterPipeMap : MonoBehaviour
{
    [SerializeField]
    private List<WaterPipeCell> cells;

    private List<WaterPipeCell> matchList;
    private List<WaterPipeCell> unMatchList;

    private Action gameFinish;

    public void Init(Action gameFinish)
    {
        this.gameFinish = gameFinish;
        matchList = new List<WaterPipeCell>();
        unMatchList = new List<WaterPipeCell>();
        cells.ForEach(x =>
        {
            if (x.isSource)
            {
                return;
            }
            // The angle is one of 0, 90, 180 or 270. Source tiles keep their placed rotation.
            x.Setup(UnityEngine.Random.Range(0, 4) * 90, OnPointerClick, CheckFinish);
            if (!x.isUseless)
            {
                Allocation(x);
            }
        });
        // A board that happens to start fully matched finishes immediately.
        CheckFinish();
    }

    private void Allocation(WaterPipeCell cell)
    {
        if (cell.IsMatch)
        {
            matchList.Add(cell);
        }
        else
        {
            unMatchList.Add(cell);
        }
    }

    private void Allocation(WaterPipeCell cell, bool lastMatch)
    {
        // A single 90-degree step always breaks a match, since matching angles differ by 0 or 180,
        // so a matched tile always moves to unMatchList.
        if (lastMatch)
        {
            matchList.Remove(cell);
            unMatchList.Add(cell);
        }
        else if (cell.IsMatch)
        {
            unMatchList.Remove(cell);
            matchList.Add(cell);
        }
    }

    private void OnPointerClick(WaterPipeCell cell)
    {
        // Once solved, further taps do nothing.
        if (unMatchList.Count <= 0)
        {
            return;
        }

        // Read before Rotate, which changes IsMatch immediately.
        bool lastMatch = cell.IsMatch;
        cell.Rotate();
        if (!cell.isUseless)
        {
            Allocation(cell, lastMatch);
        }
    }

    private void CheckFinish()
    {
        // Cells call this after their tween ends, so finishing waits for the last turn's
        // animation.
        if (unMatchList.Count == 0)
        {
            gameFinish?.Invoke();
            print("game finish");
        }
    }
}
