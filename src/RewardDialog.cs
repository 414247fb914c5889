/*
 * Shows a coin reward. ShowReward opens the dialog with the coin count in its context, and Show
 * prints it as "+N" and sets the time scale to 0. Close runs only once because of isClosing: it
 * plays the coin animation from the coin icon and waits one real-time second. It then restores the
 * time scale and calls the base Close.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class RewardDialogContext : DialogContext
{
     public int Coins { get; set; }

     public RewardDialogContext() : base(null)
     {
     }
}

public class RewardDialog : Dialog<RewardDialogContext>
{

	#region Fields
	public Text coinText;
	public Transform coinsIconTransform;

	private bool isClosing = false;
	#endregion

	#region Public Functions
	public static void ShowReward(int coins)
	{
		DialogUtil.ShowDialogWithContext<RewardDialogContext>("RewardDialog", new RewardDialogContext() { Coins = coins}, null);
	}
	public override void Show()
	{
		base.Show();
		coinText.text = string.Format("+{0}", dialogContext.Coins);
		Time.timeScale = 0;
	}

	public override void Close()
	{
		if (isClosing)
		{
			return;
		}
		isClosing = true;
		AddCoinsAnimation.AddCoins(dialogContext.Coins, coinsIconTransform.position, true);
		// Real-time scheduling is needed here because the time scale is still 0, so a scaled timer
		// would never fire.
		Timer.ScheduleRealtime(1.0f, () =>
		{
			Time.timeScale = 1.0f;
			base.Close();
		}, this);
	}
	#endregion
}
