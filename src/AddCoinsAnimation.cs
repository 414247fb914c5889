/*
 * Flies a burst of coin or heart icons from a world position to a wallet icon, then credits the
 * wallet. The static entry points load the overlay prefab from Resources, point its Canvas at the
 * main camera, pick an icon count and call a private player. Both coins and hearts end in one
 * generic PlayCoinsAnimation that takes the icon prefab, the target and the credit action. Each
 * icon gets its own scale-and-path sequence joined into one outer sequence, and the overlay
 * destroys itself when that outer sequence completes.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class AddCoinsAnimation : MonoBehaviour
{
    public GameObject coinImagePrefab;
    public GameObject heartImagePrefab;
	public Transform coinAnimContainer;
    public Transform coinGroupImage;
    public Transform heartGroupImage;

    protected void Awake()
	{
        ScreenHelper.HighlyAdapted(this);
	}

    #region Private methods

    private void PlayHeartAnimation(int hearts, Vector3 from, int numAnimHearts){
        PlayCoinsAnimation(hearts, from, numAnimHearts, heartImagePrefab, heartGroupImage, () => {
            WalletManager.Instance.AddHearts(hearts);
        });
    }

	private void PlayCoinsAnimation(int coins, Vector3 from, int numAnimCoins)
	{
        PlayCoinsAnimation(coins, from, numAnimCoins, coinImagePrefab, coinGroupImage, () => {
            WalletManager.Instance.AddCoins(coins);
        });
	}

    /// <summary>
    /// The amount is only used by onComplete; numAnimCoins only decides how many icons fly.
    /// </summary>
    private void PlayCoinsAnimation(int coins, Vector3 from, int numAnimCoins, GameObject prefab, Transform target, Action onComplete){
		var sequence = DG.Tweening.DOTween.Sequence();
		// The short interval gives the outer sequence a length even when numAnimCoins is 0, so it
		// still completes, credits the wallet and destroys the overlay.
		sequence.AppendInterval(0.01f);

        for (int i = 0; i < numAnimCoins; ++i)
		{
            var coinAnimObj = Instantiate(prefab);
            coinAnimObj.transform.position = from;
            coinAnimObj.transform.SetParent(coinAnimContainer);
            coinAnimObj.SetActive(true);
            // Icons start invisible at scale zero and grow to full size in 0.3 s while following
            // the 0.8 s path.
            coinAnimObj.transform.localScale = Vector3.zero;

            var pos = coinAnimObj.transform.position;
            // A random horizontal offset of up to 0.6 units either side keeps the icons from
            // stacking on one track.
            var targetX = pos.x + UnityEngine.Random.Range(-0.6f, 0.6f);
            coinAnimObj.transform.position = new Vector3(targetX, pos.y, pos.z);

            var toPos = target.transform.position;

            var path = GetMovePath.GetDiamondMovePath(coinAnimObj.transform.position, toPos, ParticleMoveType.LeftUp);

            var groupPath = path.ToArray();

            var seq = DG.Tweening.DOTween.Sequence();
            seq.Append(coinAnimObj.transform.DOScale(Vector3.one, 0.3f));
            seq.Join(coinAnimObj.transform.DOPath(groupPath, 0.8f));
            seq.OnComplete(() => {
                Destroy(coinAnimObj);
            });

            // Each icon after the first is given a delay of i × 0.05 s, e.g. 0.1 s for the third,
            // to stagger them.
            if (i == 0)
            {
                sequence.Join(seq);
            }
            else
            {
                sequence.Join(seq.SetDelay(i * 0.05f));
            }
		}

		// The credit runs in OnKill, which DOTween fires after completion under its default
		// auto-kill and also if the sequence is killed early, so the wallet is credited either
		// way.
		sequence.OnKill(()
        => {
			onComplete?.Invoke();
		});
		// Unscaled time lets the animation run while Time.timeScale is 0.
		sequence.SetUpdate(true);
		sequence.OnComplete(() =>
		{
			Destroy(gameObject);
		});
    }
#endregion

#region Static methods
	public static void AddCoins(int coins, Vector3 from, bool caclCoinNum = true)
	{
        var resPrefab = Resources.Load<AddCoinsAnimation>("Dialogs/AddCoinsAnimation");
        var coinAnimObj = Instantiate(resPrefab);
        var canvas = coinAnimObj.GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;

        // With caclCoinNum false there is one icon per coin, e.g. 7 coins give 7 icons.
        var animNum = caclCoinNum ? CalculateAnimCoins(coins) : coins;
		coinAnimObj.PlayCoinsAnimation(coins, from, animNum);
	}

    public static void AddHearts(int hearts, Vector3 from, bool caclCoinNum = true)
	{
        var resPrefab = Resources.Load<AddCoinsAnimation>("Dialogs/AddCoinsAnimation");
        var coinAnimObj = Instantiate(resPrefab);
        var canvas = coinAnimObj.GetComponent<Canvas>();
        canvas.worldCamera = Camera.main;

        var animNum = caclCoinNum ? CalculateAnimCoins(hearts) : hearts;
        coinAnimObj.PlayHeartAnimation(hearts, from, animNum);
	}

    /// <summary>
    /// Only the icon count is multiplied, not the amount credited: 200 coins with multiplier 2 give
    /// 4 × 2 = 8 icons and still add 200.
    /// </summary>
    public static void AddCoins(int coins, Vector3 from, int coinMultiplier)
	{
        var resPrefab = Resources.Load<AddCoinsAnimation>("Dialogs/AddCoinsAnimation");
		var coinAnimObj = Instantiate(resPrefab);
		var canvas = coinAnimObj.GetComponent<Canvas>();
		canvas.worldCamera = Camera.main;

		var animNum = CalculateAnimCoins(coins) * coinMultiplier;
		coinAnimObj.PlayCoinsAnimation(coins, from, animNum);
	}

	private static int CalculateAnimCoins(int coins)
	{
		// Integer division by 50 clamped to 3..20: 100 coins give 3 icons, 500 give 10, 5000 give
		// 20, and zero or negative input gives 3.
		return Mathf.Max(Mathf.Min(coins / 50, 20), 3);
	}
#endregion
}
