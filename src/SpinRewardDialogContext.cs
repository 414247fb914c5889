using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Options that travel with a spin reward dialog.
/// </summary>
public class SpinRewardDialogContext : DialogContext
{
    // 引导轮盘
    public bool IsGuideSpin;
    // 禁止再次轮盘
    public bool DisableSpinAgain;
    // 播放动画
    public bool PopupWithAnimation;
}
