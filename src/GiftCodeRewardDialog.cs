/*
 * Dialog that reveals a gift box with a reward amount and grants the stored reward as coins when
 * it closes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GiftCodeRewardDialog : Dialog
{
    public Text titleText;
    public CanvasGroup rewardContent;
    public Text rewardText;
    public Text tipText;
    public GameObject rewardButton;
    public Animator giftBoxAnimator;

    /// <summary>
    /// True from Awake until Close begins, so the monitor opens or closes the dialog only while it
    /// is live.
    /// </summary>
    public bool IsAvailable { get; private set; }

    private int reward;

    protected override void Awake()
    {
        base.Awake();
        IsAvailable = true;
    }

    public void OpenBox(int reward)
    {
        this.reward = reward;

        giftBoxAnimator.SetBool("isOpen", true);
        titleText.text = "REWARD";
        rewardText.text = $"{reward}";

        rewardContent.alpha = 0;
        rewardContent.DOFade(1, 0.5f);
        tipText.DOFade(0, 0.5f);

        rewardButton.SetActive(true);
    }

    /// <summary>
    /// Coins are added only if OpenBox stored a positive reward. IsAvailable drops first, so later
    /// checks skip this dialog.
    /// </summary>
    public override void Close()
    {
        IsAvailable = false;

        if (reward > 0)
        {
            AddCoinsAnimation.AddCoins(reward, Vector3.zero, true);
        }

        base.Close();
    }
}
