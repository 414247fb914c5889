/*
 * Shows the wallet coin count in a text field and updates it on coin-change events. A decrease is
 * shown at once, while an increase counts up over half a second in Update. The displayed text is
 * itself the animation state and is parsed back every frame. A tap opens the shop and logs a tag
 * if one has been set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinGroup : MonoBehaviour
{
	private const float AnimationDuration = 0.5f;

	public Image image;

	public Text text;

	public bool onClickEnabled;

	private float countDownTime;

	private float lastTime;

	private string mTag;

	private void Start()
	{
		text.text = WalletManager.Instance.Coins.ToString();
		GameEvents.CoinChangeEvent.AddListener(UpdateCoinCount);
	}

	private void OnDestroy()
	{
		GameEvents.CoinChangeEvent.RemoveListener(UpdateCoinCount);
	}

	private void Update()
	{
		if (countDownTime > 0f)
		{
			// lastTime is reset at the end of every frame, so this is the real-time length of one
			// frame, unaffected by time scale.
			float elapsed = Time.realtimeSinceStartup - lastTime;
			float displayCount = GetCurrentDisplayCount();
			// The step covers the share of the remaining gap that this frame takes from the time
			// left. For example, a display of 100, a target of 200 and 0.1 s of 0.5 s left gives a
			// step of 20, which shows 120. The cast truncates, so the last steps can stall until
			// the snap below.
			int step = (int)(elapsed / countDownTime * (WalletManager.Instance.Coins - displayCount));
			countDownTime -= elapsed;
			int newCount = (int)(displayCount + step);
			if (countDownTime <= 0f)
			{
				newCount = WalletManager.Instance.Coins;
			}
			text.text = newCount.ToString();
		}
		lastTime = Time.realtimeSinceStartup;
	}

	private void UpdateCoinCount(int coins)
	{
		if ((float)GetCurrentDisplayCount() >= (float)coins)
		{
			text.text = coins.ToString();
		}
		else
		{
			countDownTime = AnimationDuration;
		}
	}

	private int GetCurrentDisplayCount()
	{
		// Empty text counts as 0. Text that is not a number makes int.Parse throw.
		if (string.IsNullOrEmpty(text.text))
		{
			return 0;
		}
		return int.Parse(text.text);
	}

	public void OnClick()
	{
		if (!onClickEnabled)
		{
			return;
		}
		if (!string.IsNullOrEmpty(mTag))
		{
			FirebaseAnalyticsUtil.recordUserBehavior(mTag);
		}
		// The in-game tag pauses play and opens the shop with a context that asks it to resume the
		// timer.
		if (string.Equals(mTag, "Play_coins"))
		{
			GameEvents.GamePauseEvent.Invoke();
			DialogUtil.ShowDialogWithContext("ShopDialog", new ShopDialogContext(resumeTimer: true));
		}
		else
		{
			DialogUtil.ShowDialog("ShopDialog");
		}
	}

	public void SetLogTag(string tag)
	{
		mTag = tag;
	}
}
