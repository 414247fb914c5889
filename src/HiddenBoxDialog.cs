/*
 * Lets the player rotate tiles until each shows its answer angle at rest, then reveals an open
 * button that ends the game.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HiddenBoxDialog : CMiniGameDialog {
  [SerializeField]
  private List<HiddenBoxCell> cells;

  [SerializeField]
  private GameObject openBtn;

  protected override void ReadyPlay() {
    base.ReadyPlay();
    cells.ForEach(x => x.Init(CellClickEvent));
  }

  private void CellClickEvent(HiddenBoxCell cell) {
    // A dialog opened as already matched ignores tile clicks.
    if (dialogContext.isMatched) return;
    cell.Rotate(CheckFinish);
  }

  private void CheckFinish() {
    // Runs after each tile's rotation finishes, so a tile still turning blocks the button.
    if (cells.TrueForAll(x => x.IsMatch && !x.IsAnimating)) {
      openBtn.gameObject.SetActive(true);
    }
  }

  public void OnOpenClick(){
    GameFinish();
  }
}
