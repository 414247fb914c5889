/*
 * Passes pointer clicks to the action given in Init; Correct and Wrong are empty hooks that
 * subclasses override for feedback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ChooseOptionSingle : MonoBehaviour,IPointerClickHandler
{
   private Action onClickEvent;
   
   public virtual void Init(Action onClickEvent)
   {
      this.onClickEvent = onClickEvent;
   }

   public virtual void Correct()
   {
      
   }

   public virtual void Wrong()
   {
   }

   public void OnPointerClick(PointerEventData eventData)
   {
      onClickEvent?.Invoke();
   }
}
