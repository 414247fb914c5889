/*
 * Sends drags to the gear that was pressed last. After each drag ends, it finishes once every gear
 * sits at its target angle. Start gives each gear the main camera and the press callback, while
 * the finish action comes from Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GearLockerGame : MonoBehaviour, IDragHandler, IEndDragHandler {
  [SerializeField] private List<GearItem> gearItems;

  private const float ratio = 3;

  private Camera mainCamera;

  private GearItem operationGear;

  private Action finish;

  public void Init(Action finish) { this.finish = finish; }

  private void Start() {
    mainCamera = Camera.main;
    gearItems.ForEach(x => { x.Init(OnBeginDrag, mainCamera); });
  }

  private void OnBeginDrag(GearItem gear) { operationGear = gear; }

  public void OnDrag(PointerEventData eventData) {
    // No gear is the target before the first pointer down. After that, the last pressed gear stays
    // the target.
    if (operationGear == null) return;
    Vector3 mousePosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
    operationGear.Rotate(mousePosition);
  }

  public void OnEndDrag(PointerEventData eventData) { CheckFinish(); }

  private void CheckFinish() {
    // An empty gear list counts as solved.
    if (gearItems.TrueForAll(x => x.IsMatched)) {
      GameFinish();
    }
  }

  private void GameFinish() { finish?.Invoke(); }
}
