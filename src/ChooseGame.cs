/*
 * Runs a multiple-choice check. Init wires each option's click to that option's list index.
 * Clicking index answer marks the option correct, blocks any later clicks and calls finishCallback
 * once; clicking any other index plays Wrong.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChooseGame : MonoBehaviour
{
   //membera
   [SerializeField] 
   private List<ChooseOptionSingle> options;
   [SerializeField] 
   private int answer = 1;
   
   private bool isMatched;
   private Action finishCallback;
   
   //func
   public void Init(Action finishCallback)
   {
      this.finishCallback = finishCallback;
      for (int i = 0; i < options.Count; i++)
      {
         // Copies i so each lambda captures its own index rather than the shared loop variable.
         var index = i;
         options[i].Init(() =>
         {
            OnClickEvent(index);
         });
      }
   }

   private void OnClickEvent(int id)
   {
      if (isMatched) return;
      if (id != answer)
      {
         options[id].Wrong();
      }
      else
      {
         options[id].Correct();
         GameFinish();
      }
   }

   private void GameFinish()
   {
      isMatched = true;
      finishCallback?.Invoke();
   }
}
