/*
 * Shows the player's hearts in one of three modes: permanent infinite, timed infinite with a
 * countdown, or a count with a refill timer. The display refreshes once a second and on
 * energy-change events, always rereading from WalletManager. ConsumeEnergy spends a heart and
 * plays either a flying-heart animation or, when finishing, a falling count, then calls back. A
 * tap opens the energy dialog or the buy-lives dialog.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class EnergyGroup : MonoBehaviour
{
	public Text energyCount;

	public Text energyTime;

	public Text energyCountAnim;

	public Image infinteLiveBgImage;

	public Image infinteLiveImage;

	public Image animationLiveImage;

	public ParticleSystem animationParticle;

	public Sprite infinteLivesBg;

	public Sprite normalLives;

	private float timeCount;

	private string mTag;

	private void Start()
	{
		RefreshEnergyCount();
		GameEvents.EnergyChangeEvent.AddListener(UpdateEnergyCount);
	}

	private void Update()
	{
		// Scaled time accumulates, and a refresh happens once it reaches 1 s, so the countdown
		// text ticks every second.
		timeCount += Time.deltaTime;
		if (!(timeCount < 1f))
		{
			RefreshEnergyCount();
			timeCount = 0f;
		}
	}

	private void OnDestroy()
	{
		GameEvents.EnergyChangeEvent.RemoveListener(UpdateEnergyCount);
	}

	/// <summary>
	/// The passed value is ignored, and the state is read again from WalletManager.
	/// </summary>
	private void UpdateEnergyCount(int energy)
	{
		RefreshEnergyCount();
	}

	private void RefreshEnergyCount()
	{
		// Permanent infinite hearts are checked before the timed mode, so they take priority.
		if (WalletManager.Instance.HeartsInfinite)
		{
			infinteLiveBgImage.sprite = infinteLivesBg;
			infinteLiveImage.gameObject.SetActive(value: true);
			energyCount.text = "";
			energyTime.text = "";
			UnityUtil.SetColor(energyTime, "#fffcc3");
		}
		else if (UserStrategy.IsInfiniteLifeTime())
		{
			infinteLiveBgImage.sprite = infinteLivesBg;
			infinteLiveImage.gameObject.SetActive(value: true);
			energyCount.text = "";
			// The seconds left are the end timestamp minus the current server time.
			int time = UserStrategy.GetInfiniteLifeEndTime() - TimeUtil.GetCurrentServerUnixTimeStamp();
			energyTime.text = TimeUtil.TimeFormatInMinSec(time);
			UnityUtil.SetColor(energyTime, "#fffcc3");
		}
		else
		{
			infinteLiveBgImage.sprite = normalLives;
			infinteLiveImage.gameObject.SetActive(value: false);
			energyCount.text = WalletManager.Instance.Hearts.ToString();
			if (WalletManager.Instance.IsHeartsFull())
			{
				energyTime.text = "Full";
			}
			else
			{
				int heartCountingTimeLeft = WalletManager.Instance.GetHeartCountingTimeLeft();
				// A time left of zero or less shows blank text.
				energyTime.text = ((heartCountingTimeLeft > 0) ? TimeUtil.TimeFormatInMinSec(heartCountingTimeLeft) : "");
			}
			UnityUtil.SetColor(energyTime, "#fffcc3");
		}
	}

	public void OnClick()
	{
		// In score mode, full hearts open the energy dialog and anything else opens the buy-lives
		// dialog. The tag is logged only in the other mode.
		if (TestHelper.ShouldScoreMode())
		{
			if (WalletManager.Instance.IsHeartsFull())
			{
				EnergyDialog.ShowDialog();
			}
			else
			{
				BuyLiveDialog.ShowDialog();
			}
		}
		else
		{
			if (!string.IsNullOrEmpty(mTag))
			{
				FirebaseAnalyticsUtil.recordUserBehavior(mTag);
			}
			EnergyDialog.ShowDialog();
		}
	}

	public void SetLogTag(string tag)
	{
		mTag = tag;
	}

	/// <summary>
	/// Returns true only when a heart was spent. With infinite hearts the callback runs at once and
	/// false is returned. With no hearts the buy-lives dialog opens and the callback is never
	/// called.
	/// </summary>
	public bool ConsumeEnergy(Vector3 animationPos, Action onComplete, bool isFinish = false)
	{
		if (!WalletManager.Instance.IsHeartsInfinite())
		{
			if (WalletManager.Instance.Hearts > 0)
			{
				WalletManager.Instance.ConsumeHeart();
				PlayConsumeAnimation(animationPos, onComplete, isFinish);
				return true;
			}
			BuyLiveDialog.ShowDialog();
		}
		else if (onComplete != null)
		{
			onComplete();
		}
		return false;
	}

	private void PlayConsumeAnimation(Vector3 animationPos, Action onComplete, bool isFinish)
	{
		float moveDuration = 0.8f;
		float fadeDuration = 0.15f;
		Vector3 position = animationLiveImage.transform.position;
		// The control point is the midpoint shifted one unit left, and CatmullRom bends the path
		// through it. For example, a start at (0,0) and an end at (4,2) give (1,1).
		Vector3 controlPoint = (position + animationPos) / 2f;
		controlPoint.x--;
		Vector3[] paths = new Vector3[3] { position, controlPoint, animationPos };
		Sequence sequence = DOTween.Sequence();
		if (isFinish)
		{
			RefreshEnergyCount();
			base.gameObject.SetActive(value: true);
			// ConsumeHeart has already run, so Hearts + 1 is the count before spending. It floats
			// down and fades while the real count fades in from 0.3 s.
			energyCountAnim.text = (WalletManager.Instance.Hearts + 1).ToString();
			energyCountAnim.gameObject.SetActive(value: true);
			UnityUtil.SetAlpha(energyCount, 0f);
			sequence.Append(energyCountAnim.GetComponent<RectTransform>().DOAnchorPosY(-100f, 1f).SetEase(Ease.OutCirc)).Join(energyCountAnim.DOFade(0f, 1f).SetEase(Ease.OutCirc))
				.Insert(0.3f, energyCount.DOFade(1f, 0.6f));
			// Independent update keeps this sequence running when the time scale is zero.
			sequence.SetUpdate(isIndependentUpdate: true);
			sequence.OnComplete(delegate
			{
				onComplete?.Invoke();
			});
		}
		else
		{
			SoundManager.ConsumeHeart();
			animationLiveImage.gameObject.SetActive(value: true);
			// The heart scales to 1 while flying for 0.8 s, grows to 3 over 0.5 s, then shrinks
			// and fades over 0.15 s. After that the particles and sound play and 0.5 s passes
			// before the callback, about 1.95 s in total.
			sequence.Append(animationLiveImage.transform.DOScale(1f, moveDuration));
			sequence.Join(animationLiveImage.transform.DOPath(paths, moveDuration, PathType.CatmullRom));
			sequence.Append(animationLiveImage.transform.DOScale(3f, 0.5f).SetEase(Ease.OutQuad));
			sequence.Append(animationLiveImage.transform.DOScale(0.6f, fadeDuration));
			sequence.Join(animationLiveImage.DOFade(0f, fadeDuration));
			sequence.AppendCallback(delegate
			{
				animationParticle.Play();
				SoundManager.ConsumeHeartDrop();
			});
			sequence.AppendInterval(0.5f);
			sequence.OnComplete(delegate
			{
				onComplete?.Invoke();
			});
		}
	}
}
