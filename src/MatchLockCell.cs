/*
 * A pair-matching button identified by matchId. IsMatch is set while the cell is picked and also
 * once it is paired. Clicks are ignored whenever IsMatch is set, so neither kind of cell can be
 * picked again.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MatchLockCell : MonoBehaviour, IPointerClickHandler {
  public int matchId;

  public bool IsMatch { get; private set; }

  [SerializeField]
  private Image btnImg;

  [SerializeField]
  private Sprite selectSprite;

  private Sprite unSelectSprite;

  private Action<MatchLockCell> onClickEvent;

  public void Init(Action<MatchLockCell> onClickEvent) {
    this.onClickEvent = onClickEvent;
    unSelectSprite = btnImg.sprite;
  }

  public void OnPointerClick(PointerEventData eventData) {
    if (IsMatch) return;
    onClickEvent?.Invoke(this);
  }

  public void Selected() {
    IsMatch = true;
    btnImg.sprite = selectSprite;
  }

  public void UnSelected() {
    IsMatch = false;
    btnImg.sprite = unSelectSprite;
  }

  public void Matched() {
    IsMatch = true;
  }
}
