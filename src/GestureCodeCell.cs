/*
 * A gesture-lock cell that forwards pointer entry to the dialog. It swaps between its selected
 * sprite and the sprite it had at Init, so Init must run before Release.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GestureCodeCell : MonoBehaviour {
  [SerializeField]
  private Image image;

  [SerializeField]
  private Sprite selectSprite;

  private Action onPointerEnter;

  private Action onPointerUp;

  private Sprite unSelectSprite;

  public void Init(Action onPointerEnter){
    this.onPointerEnter = onPointerEnter;
    unSelectSprite = image.sprite;
  }

  public void OnPointerEnter(){
    onPointerEnter?.Invoke();
  }

  public void Selected(){
    image.sprite = selectSprite;
  }

  public void Release(){
    image.sprite = unSelectSprite;
  }
}
