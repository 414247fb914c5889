/*
 * Heart-only twin of the coin burst. Static AddHearts overloads load a separate overlay prefab,
 * aim its Canvas at the main camera, choose an icon count and fly that many heart icons to
 * hearGroupImage in a staggered sequence. The hearts are credited in the outer sequence's OnKill,
 * and the overlay destroys itself on completion.
 */
using UnityEngine;
using DG.Tweening;

public class AddHeartsAnimation : MonoBehaviour
{
	public GameObject heartImagePrefab;
	public Transform heartAnimContainer;
    public Transform hearGroupImage;

	// Private methods
	private void PlayHeartsAnimation(int hearts, Vector3 from, int numAnimHearts)
	{
		var sequence = DG.Tweening.DOTween.Sequence();
		sequence.AppendInterval(0.01f);

		for (int i = 0; i < numAnimHearts; ++i)
		{
			var heartAnimObj = Instantiate(heartImagePrefab);
			heartAnimObj.transform.position = from;
			heartAnimObj.transform.SetParent(heartAnimContainer);
			heartAnimObj.SetActive(true);
			// Unlike the coin version, icons start at 5% scale rather than zero and grow to full
			// size in 0.3 s.
			heartAnimObj.transform.localScale = Vector3.one * 0.05f;

			var pos = heartAnimObj.transform.position;
			var targetX = pos.x + UnityEngine.Random.Range(-0.6f, 0.6f);
			heartAnimObj.transform.position = new Vector3(targetX, pos.y, pos.z);

			var toPos = hearGroupImage.transform.position;

			var path = GetMovePath.GetDiamondMovePath(heartAnimObj.transform.position, toPos, ParticleMoveType.LeftUp);

			var groupPath = path.ToArray();

			var seq = DG.Tweening.DOTween.Sequence();
			seq.Append(heartAnimObj.transform.DOScale(Vector3.one, 0.3f));
			seq.Join(heartAnimObj.transform.DOPath(groupPath, 0.8f));
			seq.OnComplete(() => {
                Destroy(heartAnimObj);
			});

            if (i == 0)
			{
                sequence.Join(seq);
			}
			else
			{
                sequence.Join(seq.SetDelay(i * 0.05f));
			}
        }

        // OnKill also fires after normal completion under DOTween's default auto-kill, so the
        // hearts are added whether the sequence finishes or is killed.
        sequence.OnKill(() => {
            WalletManager.Instance.AddHearts(hearts);
        });
		sequence.SetUpdate(true);
		sequence.OnComplete(() => {
			Destroy(gameObject);
		});
    }

	// Static methods
	public static void AddHearts(int hearts, Vector3 from, bool caclCoinNum = true)
	{
		var resPrefab = Resources.Load<AddHeartsAnimation>("Dialogs/AddHeartsAnimation");
		var heartAnimObj = Instantiate(resPrefab);
		var canvas = heartAnimObj.GetComponent<Canvas>();
		canvas.worldCamera = Camera.main;

		var animNum = caclCoinNum ? CalculateAnimHearts(hearts) : hearts;
        heartAnimObj.PlayHeartsAnimation(hearts, from, animNum);
	}

	public static void AddHearts(int hearts, Vector3 from, int heartMultiplier)
	{
		var resPrefab = Resources.Load<AddHeartsAnimation>("Dialogs/AddHeartsAnimation");
		var heartAnimObj = Instantiate(resPrefab);
		var canvas = heartAnimObj.GetComponent<Canvas>();
		canvas.worldCamera = Camera.main;

		// Only the icon count is multiplied; the full hearts value is credited.
		var animNum = CalculateAnimHearts(hearts) * heartMultiplier;
        heartAnimObj.PlayHeartsAnimation(hearts, from, animNum);
	}

	private static int CalculateAnimHearts(int hearts)
	{
		// Same clamp as the coin count: 3 to 20 icons, one per 50 hearts, e.g. 250 hearts give 5.
		return Mathf.Max(Mathf.Min(hearts / 50, 20), 3);
	}
}
