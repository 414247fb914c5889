/*
 * Delays the inherited answer check behind a scan sweep. A chosen option first starts a line that
 * moves down and back. Only when that sweep ends does a correct option play its match animation,
 * or the wrong-answer flash run. locked stays set and the line stays visible during the sweep, and
 * both are undone in its completion callback after the result callback has run.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FindShoeprintsGame : DragChooseGame {
  [SerializeField] private RectTransform scanLine;

  [SerializeField] private Image wrongImg; 

  private const float moveHeight = 600f;

  private const float offset = 20f;

  private Sequence mainTween;

  public override void Init(Action finishCallback) {
    base.Init(finishCallback);
    scanLine.gameObject.SetActive(false);
  }

  protected override void CheckAnswer(DragChooseOption option, bool isCorrect) {
    ScanAnimation(() => {
      if (isCorrect) {
        option.MatchCorrect(MatchCorrect);
      }
      else {
        MatchWrong();
      }
    });
  }

  protected override void MatchWrong() {
    base.MatchWrong();
    WrongAnim();
  }

  private void WrongAnim() {
    mainTween = DOTween.Sequence();
    // Four yoyo loops of 0.25s take 1s and end at the starting alpha.
    mainTween.Append(wrongImg.DOFade(1f, 0.25f).SetLoops(4, LoopType.Yoyo));
  }

  private void ScanAnimation(Action onComplete = null) {
    ChangeUp();
    locked = true;
    scanLine.gameObject.SetActive(true);
    mainTween = DOTween.Sequence();
    // The line moves 600 down over 2s, and the yoyo loop of 2 brings it back, so a sweep takes 4s.
    mainTween.Append(scanLine.DOAnchorPosY(scanLine.anchoredPosition.y - moveHeight, 2f, false).SetEase(Ease.Linear))
        .SetLoops(2, LoopType.Yoyo);
    mainTween.OnComplete(() => {
      onComplete?.Invoke();
      scanLine.gameObject.SetActive(false);
      locked = false;
    });
  }

  private void ChangeUp() {
    scanLine.anchorMin = new Vector2(0.5f, 1f);
    scanLine.anchorMax = new Vector2(0.5f, 1f);
    scanLine.pivot = new Vector2(0.5f, 1f);
    // With top-centre anchors and pivot, this puts the line's top edge 20 below the parent's top,
    // so the sweep runs from -20 to -620.
    scanLine.anchoredPosition = new Vector2(scanLine.anchoredPosition.x, -offset);
  }
}
