/*
 * Plays a correct-match mark by filling markImg from empty to full in 0.5s and holding for 0.5s,
 * so onComplete runs after 1s.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FindShoeprintsOption : DragChooseOption {
  [SerializeField] private Image markImg;

  public override void MatchCorrect(Action onComplete) {
    markImg.fillAmount = 0f;
    markImg.gameObject.SetActive(true);
    Sequence sequence = DOTween.Sequence();
    sequence.Append(markImg.DOFillAmount(1f, 0.5f));
    sequence.AppendInterval(0.5f);
    sequence.OnComplete(() => { onComplete?.Invoke(); });

  }
}
