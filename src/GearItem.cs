/*
 * Makes a gear that turns by dragging. A pointer down reports the gear to its owner through
 * beginDrag and records the pointer angle and the gear angle. The owner then feeds world pointer
 * positions to Rotate, which turns this gear and turns each gear in connectGear by the same
 * change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GearItem : MonoBehaviour, IPointerDownHandler {
  [SerializeField] private List<GearItem> connectGear;

  [SerializeField] private RectTransform gear;

  [SerializeField] private RectTransform target;

  private Action<GearItem> beginDrag;

  private float offsetAngle;

  private float startAngle;

  private Camera mainCamera;

  /// <summary>
  /// Matched when the gear's z angle is within 5 degrees of the target's, across 0, so a gear at
  /// 358 matches a target at 2.
  /// </summary>
  public bool IsMatched => Mathf.Abs(Mathf.DeltaAngle(gear.transform.eulerAngles.z, target.eulerAngles.z)) < 5f;

  public void Init(Action<GearItem> beginDrag, Camera mainCamera) {
    this.beginDrag = beginDrag;
    this.mainCamera = mainCamera;
  }

  public void OnPointerDown(PointerEventData eventData) {
    beginDrag?.Invoke(this);
    Vector3 mousePosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
    Vector3 gearPos = gear.transform.position;
    // The angle is measured against the gear's own position vector, which stays fixed during a
    // drag, so only changes in this angle matter.
    offsetAngle = Vector2.SignedAngle(mousePosition - gearPos, gearPos);
    startAngle = gear.transform.eulerAngles.z;
  }

  public void Rotate(Vector3 pos) {
    Transform gearTransform = gear.transform;
    Vector3 gearPos = gearTransform.position;
    float newAngle = Vector2.SignedAngle(pos - gearPos, gearPos);
    // If the pointer swings 30 degrees counterclockwise around the gear, the angle from it to the
    // fixed vector drops by 30, so the gear turns +30.
    float currentAngle = startAngle - (newAngle - offsetAngle);
    // The delta is read before this gear's angle is set. Connected gears apply it without passing
    // it on, so linking reaches only one level.
    connectGear.ForEach(x => { x.Rotate(currentAngle - gearTransform.eulerAngles.z); });
    gearTransform.eulerAngles = new Vector3(0, 0, currentAngle);
  }

  private void Rotate(float angle) {
    Transform gearTransform = gear.transform;
    gearTransform.eulerAngles = new Vector3(0, 0, gearTransform.eulerAngles.z + angle);
  }
}
