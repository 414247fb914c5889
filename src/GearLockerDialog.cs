/*
 * Hosts the gear puzzle. Solving it hides the puzzle, shows the chest and shakes the ticket. The
 * collect button then tweens the ticket onto clueImg and ends the mini game.
 */
using DG.Tweening;
using UnityEngine;

public class GearLockerDialog : CMiniGameDialog {
  [SerializeField] private GearLockerGame gearLockerGame;

  [SerializeField] private GameObject chest;

  [SerializeField] private RectTransform ticket;
  
  [SerializeField] private RectTransform clueImg;

  protected override void ReadyPlay() {
    base.ReadyPlay();
    gearLockerGame.Init(OpenChest);
  }

  private void OpenChest() {
    chest.gameObject.SetActive(true);
    gearLockerGame.gameObject.SetActive(false);
    // Shakes only around z, by up to 10 degrees, for 0.5s.
    ticket.DOShakeRotation(0.5f, Vector3.forward * 10f, 10, 90, false);
  }

  public void OnCollectClick() {
    int duration = 3;
    Sequence sequence = DOTween.Sequence();
    // Scale, rotation and movement start together and each last 3s, so the ticket lands on
    // clueImg's transform in one motion.
    sequence.Append(ticket.DOScale(clueImg.localScale, duration));
    // 缓动3D牌的旋转动画
    sequence.Join(ticket.DORotate(clueImg.eulerAngles, duration));
    // 缓动3D牌的移动动画
    sequence.Join(ticket.transform.DOMove(clueImg.transform.position, duration, false));
    // 动画结束调用游戏完成
    sequence.OnComplete(GameFinish);
  }
}
