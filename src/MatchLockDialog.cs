/*
 * Pairs cells two clicks at a time. The first click is held. A second click with the same matchId
 * locks both cells and checks whether all are paired. Any other second click clears every cell,
 * matched pairs included.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchLockDialog : CMiniGameDialog {
  [SerializeField]
  private List<MatchLockCell> cells;

  private MatchLockCell operationCell;

  protected override void ReadyPlay() {
    base.ReadyPlay();
    Init();
  }

  private void Init() {
    cells.ForEach(x => x.Init(OnClickEvent));
  }

  private void OnClickEvent(MatchLockCell cell) {
    cell.Selected();
    if (operationCell == null) {
      operationCell = cell;
      return;
    }

    if (!TryMatch(cell)) {
      cells.ForEach(x => x.UnSelected());
      operationCell = null;
    }
  }

  private bool TryMatch(MatchLockCell cell) {
    if (operationCell != null && operationCell.matchId == cell.matchId) {
      operationCell.Matched();
      cell.Matched();
      operationCell = null;
      CheckFinish();
      return true;
    }

    return false;
  }

  private void CheckFinish() {
    // Runs only after a successful pair, since a lone picked cell also reports IsMatch.
    if (cells.TrueForAll(x => x.IsMatch)) {
      GameFinish();
    }
  }
}
