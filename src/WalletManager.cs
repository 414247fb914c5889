using UnityEngine;
using Utils;

/// <summary>
/// Lazily created singleton that keeps coins, hearts and the heart refill timer, stores them in
/// PlayerPrefs and raises GameEvents when they change.
/// </summary>
public class WalletManager
{
    public const int MoreTimeCoins = 200;
    public const int InitialCoins = 200;
    public const int HintCost = 100;
    public const int EnergyCost = 200;
    private static WalletManager instance;
    private int hearts;
    /// <summary>
    /// Server Unix time in seconds at which the current refill interval started; 0 means no refill
    /// is pending.
    /// </summary>
    private int startCountDownTime;

    public static WalletManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new WalletManager();
            }
            return instance;
        }
    }

    public bool IsCanGoLevel => Hearts > 0 || HeartsInfinite;
    /// <summary>
    /// Score mode uses a cap of 10 hearts and a 1800-second refill instead of 5 hearts and 600
    /// seconds.
    /// </summary>
    public int MaxHeartCount => TestHelper.ShouldScoreMode() ? 10 : 5;
    private int HeartAutoFillSeconds => TestHelper.ShouldScoreMode() ? 1800 : 600;
    public int Coins { get; private set; }

    public int Hearts
    {
        get => hearts;
        // Only a real change raises EnergyChangeEvent and records the count, so setting the same
        // value again is silent.
        private set
        {
            if (value != hearts)
            {
                hearts = value;
                GameEvents.EnergyChangeEvent.Invoke(hearts);
                PlatformUtils.RecordHearts(hearts);
            }
        }
    }

    public bool HeartsInfinite { get; set; }

    public int StartCountDownTime
    {
        get => startCountDownTime;
        private set
        {
            if (value == startCountDownTime)
            {
                return;
            }

            startCountDownTime = value;
            // A positive start restarts the "wmengy" countdown with the seconds left in this
            // interval, e.g. start 1000, refill 600, now 1300 gives 300; zero stops it.
            if (startCountDownTime > 0)
            {
                var nowSeconds = TimeUtil.GetCurrentServerUnixTimeStamp();
                var rest = StartCountDownTime + HeartAutoFillSeconds - nowSeconds;
                CountDownCenter.DefaultCenter.StartCountDown(rest, "wmengy",
                    OnEnergyCountDownUpdate);
            }
            else
            {
                CountDownCenter.DefaultCenter.StopCountDown("wmengy");
            }
        }
    }

    private WalletManager()
    {
        // Runs before loading so the one-time hint-cost setting is fixed on first launch.
        CheckNewUser();


        Coins = PlayerPrefs.GetInt("wm_coins", InitialCoins);
        // A new player starts with a full set of hearts.
        Hearts = PlayerPrefs.GetInt("wm_hearts", MaxHeartCount);
        HeartsInfinite = CPlayerPrefs.GetBool("wm_hearts_infinite", false);
        StartCountDownTime = PlayerPrefs.GetInt("wm_cdt");
        // The saved start time has already restarted the countdown; this catches up on hearts
        // earned while the game was closed.
        if (Hearts < MaxHeartCount)
        {
            AutoFillHearts();
        }
    }

    private void CheckNewUser()
    {
        // The "chk_hfc_enable" flag makes this run once; hint cost in coins is enabled only for a
        // player still at chapter 1, level 1 or lower.
        if (!CPlayerPrefs.GetBool("chk_hfc_enable", false))
        {
            var currentLvl = PlayerPrefs.GetInt("current_lvl", 1);
            var currentChapter = PlayerPrefs.GetInt("current_chapter", 1);
            if (currentChapter > 1)
            {
                UserStrategy.SetHintCostCoinEnable(false);
            }
            else if (currentChapter == 1 && currentLvl > 1)
            {
                UserStrategy.SetHintCostCoinEnable(false);
            }
            else
            {
                UserStrategy.SetHintCostCoinEnable(true);
            }

            CPlayerPrefs.SetBool("chk_hfc_enable", true);
            CPlayerPrefs.Save();
        }
    }

    private void OnEnergyCountDownUpdate(int seconds)
    {
        GameEvents.EnergyCountDownChangeEvent.Invoke(seconds);

        // Each countdown tick also checks whether a full interval has passed and grants hearts.
        AutoFillHearts();
    }

    public void AddHearts(int count)
    {
        Hearts += count;

        if (Hearts >= MaxHeartCount)
        {
            // Outside score mode the count is clamped to the cap, and the timer stops once the cap
            // is reached.
            Hearts = TestHelper.ShouldScoreMode() ? Hearts : MaxHeartCount;

            StartCountDownTime = 0;
        }

        Save();
    }

    public void RefillHearts()
    {
        Hearts = MaxHeartCount;
        StartCountDownTime = 0;
        Save();
    }

    public int ConsumeHeart()
    {
        if (Instance.IsHeartsInfinite())
        {
            return Hearts;
        }

        // The timer starts only when a heart is taken from a full stock, so later consumptions do
        // not reset it.
        if (IsHeartsFull())
        {
            StartCountDownTime = TimeUtil.GetCurrentServerUnixTimeStamp();
        }

        Hearts -= 1;
        Save();
        return Hearts;
    }

    public bool IsHeartsFull()
    {
        return Hearts >= MaxHeartCount;
    }

    public void AutoFillHearts()
    {
        if (Hearts == MaxHeartCount)
        {
            return;
        }

        var nowSeconds = TimeUtil.GetCurrentServerUnixTimeStamp();
        var diffSeconds = nowSeconds - StartCountDownTime;
        if (diffSeconds < HeartAutoFillSeconds)
        {
            return;
        }

        // Whole intervals become hearts and the start moves forward by them, keeping the
        // remainder, e.g. refill 600, start 1000, now 2500 gives 2 hearts, a new start of 2200 and
        // 300 seconds left.
        var newHearts = diffSeconds / HeartAutoFillSeconds;
        var oldHearts = Hearts;
        Hearts += newHearts;
        StartCountDownTime += newHearts * HeartAutoFillSeconds;
        if (Hearts >= MaxHeartCount)
        {
            // In score mode a count already above the cap is kept rather than lowered.
            Hearts = TestHelper.ShouldScoreMode() ? Mathf.Max(oldHearts, MaxHeartCount) : MaxHeartCount;
            StartCountDownTime = 0;
        }


        if (StartCountDownTime > 0)
        {
            var rest = StartCountDownTime + HeartAutoFillSeconds - nowSeconds;
            CountDownCenter.DefaultCenter.StartCountDown(rest, "wmengy",
                OnEnergyCountDownUpdate);
        }
        else
        {
            CountDownCenter.DefaultCenter.StopCountDown("wmengy");
        }

        Save();
    }

    public void SetHeartsInfinite()
    {
        HeartsInfinite = true;
        Save();

        // Hearts is unchanged here, so the event is raised directly to let listeners show the
        // infinite state.
        GameEvents.EnergyChangeEvent.Invoke(Hearts);
    }

    public void AddCoins(int coins)
    {
        Coins += coins;
        GameEvents.CoinChangeEvent.Invoke(Coins);
        Save();
    }

    public void ConsumeCoins(int coins)
    {
        // Spending goes through AddCoins with a negated amount, so the event and save still
        // happen.
        AddCoins(-coins);
    }

    private void Save()
    {
        PlayerPrefs.SetInt("wm_coins", Coins);
        PlayerPrefs.SetInt("wm_hearts", Hearts);
        CPlayerPrefs.SetBool("wm_hearts_infinite", HeartsInfinite);
        PlayerPrefs.SetInt("wm_cdt", StartCountDownTime);
        // Every value is written and flushed together, so the stored state stays consistent.
        PlayerPrefs.Save();
    }

    public bool IsHeartsInfinite()
    {
        // Infinite hearts come from the stored flag or from UserStrategy.
        return HeartsInfinite || UserStrategy.IsInfiniteLifeTime();
    }

    public int GetHeartCountingTimeLeft()
    {
        var nowSeconds = TimeUtil.GetCurrentServerUnixTimeStamp();
        // The same formula used to start the countdown.
        return StartCountDownTime + HeartAutoFillSeconds - nowSeconds;
    }
}
