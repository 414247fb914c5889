/*
 * A tile that rotates on click. Each click adds the step eulerAngles to an integer angle, wraps it
 * by 360, tweens the tile there and reports back when done. IsMatch compares that integer with
 * answerAngles.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HiddenBoxCell : MonoBehaviour, IPointerClickHandler {
  [SerializeField]
  private int eulerAngles;

  [SerializeField]
  private int answerAngles;

  public bool IsMatch => rotation == answerAngles;

  public bool IsAnimating;

  private int rotation;

  private Action<HiddenBoxCell> clickEvent;

  public void Init(Action<HiddenBoxCell> clickEvent) {
    this.clickEvent = clickEvent;
    // A tile at 359.7 degrees rounds to 360 and is stored as 0, so with a positive step the angle
    // stays within 0 to 359.
    rotation = Mathf.RoundToInt(transform.eulerAngles.z) % 360;
  }

  public void OnPointerClick(PointerEventData eventData){
    clickEvent?.Invoke(this);
  }

  public void Rotate(Action onComplete) {
    rotation += eulerAngles;
    Rotate(rotation % 360, onComplete);
  }

  private void Rotate(int rotation, Action onComplete) {
    // IsAnimating is cleared before onComplete, so the finish check sees this tile at rest.
    IsAnimating = true;
    this.rotation = rotation;
    transform.DORotate(new Vector3(0, 0, rotation), 0.25f).OnComplete(() => {
      IsAnimating = false;
      onComplete?.Invoke();
    });
  }
}
