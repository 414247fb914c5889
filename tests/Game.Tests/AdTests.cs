/*
 * Exercises the game's ad flows through the test harness: rewarded video slots, interstitial
 * gating, and cross-promotion offers (the in-house dialog and the floating video ad).
 * Interstitials are gated by level tier, retry count, interval, rewarded views and purchases.
 * Helpers build state before each scenario: Config writes a remote-config file, Offers writes a
 * picture and an offers file named by AD_OFFERS, and WinLevel plays a chosen level up to the win
 * dialog. Tests point Debug.Out at the shared log only after setup, so "[Android] ..." assertions
 * read output from the later steps. The image field links Offers to WinLevel's wait for the
 * downloaded media.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Rewarded slots, interstitials and cross-promotion offers, through the ad bridge's stand-in.</summary>
public class AdTests : TestGame
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with an empty log; within one
    /// test, lines from every redirected step accumulate.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// Starts the game, presses play, then waits so the level is on screen before any tap.
    /// </summary>
    void Play()
    {
        Start();
        Player.Call("HomeController.OnPlayButtonClicked");
        Player.Wait(15);
    }

    /// <summary>
    /// Player.Click takes a hierarchy path, so the path is built from the grandparent, parent and
    /// own names of the DiffItem that Active returns.
    /// </summary>
    void TapADifference()
    {
        var item = Active<DiffItem>().transform;
        Player.Click($"{item.parent.parent.name}/{item.parent.name}/{item.name}");
    }

    /// <summary>
    /// The returned path is what tests hand to Environment("REMOTE_CONFIG", ...); each call
    /// overwrites the same file.
    /// </summary>
    string Config(string json)
    {
        var path = Path.Combine(DataDir, "config.json");
        File.WriteAllText(path, json);
        return path;
    }

    /// <summary>
    /// Stays null unless Offers runs; WinLevel reads null as "no media to wait for".
    /// </summary>
    string image;

    /// <summary>One offer for an app that is not installed, its picture a file the test writes.</summary>
    void Offers(string name = "offer.png")
    {
        // Both imgUrl and videoUrl below point at this 4x4 PNG, which is why later tests expect a
        // texture width of 4; appId 42 and id 7 reappear in logged events as "42_7".
        image = Path.Combine(DataDir, name);
        File.WriteAllBytes(image, new Texture2D(4, 4).EncodeToPNG());
        var path = Path.Combine(DataDir, "offers.json");
        File.WriteAllText(path, "{\"offers\":[{\"id\":7,\"appId\":42,\"pkg\":\"com.example.other\",\"title\":\"Other Game\",\"callToAction\":\"Play Now\","
            + $"\"imgUrl\":\"file://{image}\",\"videoUrl\":\"file://{image}\",\"link\":\"market://details?id=com.example.other\"}}]}}");
        Environment("AD_OFFERS", path);
    }

    /// <summary>Plays the level at chapter, level (0: the chapter's last) and taps every difference.</summary>
    void WinLevel(int chapter, int level)
    {
        Start();
        // A level of 0 becomes the chapter's LevelList.Length, its last level; WinLevel(4, 0)
        // therefore plays chapter 4's final level.
        LevelManager.Instance.SetCurrentLevel(chapter, level > 0 ? level : LevelManager.Instance.GetChapter(chapter).LevelList.Length);
        Player.Call("HomeController.OnPlayButtonClicked");
        // The level fetches the offer's media on a thread of its own (DownloadManager), in real time.
        for (int i = 0; image != null && i < 300 && !File.Exists(DownloadManager.GetLocalFile("file://" + image)); i++) System.Threading.Thread.Sleep(10);
        // A short extra real-time pause after the file appears, before the game's clock is
        // advanced.
        System.Threading.Thread.Sleep(50);
        Player.Wait(15);
        // Redirected only now, so the log holds output from the taps, the win and what follows.
        Debug.Out = log;
        // Every DiffItem in the scene is tapped, which completes the level.
        foreach (var item in Object.FindObjectsOfType<DiffItem>())
            Player.Click($"{item.transform.parent.parent.name}/{item.transform.parent.name}/{item.name}");
        Player.Wait(3);
        // The win dialog confirms all differences were counted.
        Assert.NotNull(Active<WinDialog>());
    }

    [Fact]
    public void ReliveVideoFromTheLivesDialogLoadsShowsAndGivesAHeartIntoTheLevel()
    {
        Start();
        CPlayerPrefs.SetBool("lives_fill_up_first_time", false);
        // Spends five hearts so the lives dialog offers the video; after the reward the test
        // expects exactly one heart.
        for (int i = 0; i < 5; i++) WalletManager.Instance.ConsumeHeart();
        Active<HomeController>().energyGroupButton.GetComponent<EnergyGroup>().OnClick();
        var dialog = Active<EnergyDialog>();
        Assert.True(dialog.adButton.loading.gameObject.activeSelf);
        Player.Frames(2);
        Assert.True(dialog.adButton.videoImage.gameObject.activeSelf);
        Assert.False(dialog.adButton.loading.gameObject.activeSelf);

        Player.Click("videoButton");
        Player.Wait(1);
        Assert.Equal(1, WalletManager.Instance.Hearts);
        // The scene text starting with "Scene Game" shows the reward also took the player into the
        // level.
        Assert.StartsWith("Scene Game", Player.Show());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void HintVideoFromTheFreeCoinsGuidePaysCoinsThroughRewardDialog()
    {
        Play();
        Player.Call("GameController.OnGetCoinsClick");
        Player.Click("watchButton");
        // The reward dialog shows +100 before the claim; after claiming, the wallet is expected to
        // hold 300 coins.
        Assert.Contains("coinText \"+100\"", Player.Show());
        Player.Click("claimButton");
        Player.Wait(2);
        Assert.Equal(300, WalletManager.Instance.Coins);
        Assert.Null(Active<RewardDialog>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void DoubleVideoOnTheWinDialogPaysTheLevelVideoCoinsOrASpin()
    {
        // Display level 14 ends in 4 and is past the first ten: its win page offers the video.
        WinLevel(4, 2);
        var coins = WalletManager.Instance.Coins;
        // The Double slot must already be loaded by the time the win dialog offers it.
        Assert.True(AppRewardAd.Double.IsLoadedWhenShow());
        Player.Call("WinDialog.OnRewardVideoClicked");
        Player.Wait(2);
        // The reward is either the level-video coins or a spin dialog, so either outcome passes.
        Assert.True(WalletManager.Instance.Coins == coins + RewardManager.GetLevelFinishVideoRewardCoins() || Active<SpinRewardDialog>() != null);
        Assert.Contains("[Android] show ad 7", log.ToString());
    }

    [Fact]
    public void EachRewardedSlotLoadsShowsAndDispatchesItsOwnEvents()
    {
        Start();
        // The loop covers all five rewarded slots, each with its own listeners and event names.
        foreach (var ad in new[] { AppRewardAd.Hint, AppRewardAd.FreeCoin, AppRewardAd.Double, AppRewardAd.Relive, AppRewardAd.MoreTime })
        {
            var events = new System.Collections.Generic.List<string>();
            Reg.EventDispatcher.AddEventListener<AppEvent>(ad.EventLoaded, e => events.Add(e.type));
            Reg.EventDispatcher.AddEventListener<AppEvent<string>>(ad.EventRewarded, e => events.Add(e.type));
            Reg.EventDispatcher.AddEventListener<AppEvent>(ad.EventClosed, e => events.Add(e.type));

            // Showing must fail before the slot has been loaded.
            Assert.False(VideoController.Instance.TryLookVideo(ad));
            VideoController.Instance.LoadAd(ad);
            Player.Frames(2);
            Assert.True(VideoController.Instance.IsLoaded(ad));
            Assert.True(VideoController.Instance.TryLookVideo(ad));
            // Shown, rewarded, closed, then loaded again as the bridge asks on close.
            Player.Frames(4);
            Assert.Equal(new[] { ad.EventLoaded, ad.EventRewarded, ad.EventClosed, ad.EventLoaded }, events);
        }
        // Each slot's reward is counted once, five in all.
        Assert.Equal(5, PlayerPrefs.GetInt("reward_times"));
    }

    [Fact]
    public void InterstitialShowsBeforeARetryWhenTheLevelTierAllows()
    {
        // One tier, up to level 10, needing one retry, with at most one interstitial per level.
        Environment("REMOTE_CONFIG", Config("{\"interstial\": {\"multiple\": [{\"level\": 10, \"times\": 1}], \"level_times\": 1}}"));
        Play();
        // The first difference found loads the interstitial for the end of the level.
        TapADifference();
        Player.Call("GameController.OnTimeout");
        Player.Click("closeButton");
        Debug.Out = log;
        // The retry goes through the interstitial, with a loading dialog shown meanwhile.
        Active<LoseEnergyDialog>().OnRetryClick();
        Assert.NotNull(Active<LoadingDialog>());
        Player.Wait(3);
        Assert.Contains("[Android] show ad 2", log.ToString());
        Assert.Null(Active<LoadingDialog>());
        // After the ad the retried level restarts with no differences found.
        Assert.Contains("foundCount \"(0/", Player.Show());
        // The interstitial is loaded again after being shown.
        Assert.True(AppInterstialAd.IsAdLoadedWhenShow(2));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void InterstitialFrequencyFollowsTheLevelTiersAndTheRetryCount()
    {
        Start();
        (int level, int needed)[] tiers = { (10, 50), (15, 2), (30, 1), (1000, 1) };
        foreach (var (level, needed) in tiers)
        {
            UserStrategy.retryCountForAd = needed - 1;
            Assert.False(UserStrategy.ShouldShowInterstialAd(level));
            UserStrategy.retryCountForAd = needed;
            Assert.True(UserStrategy.ShouldShowInterstialAd(level));
        }
        // A level past the last tier, 1000, matches none and never allows one.
        Assert.False(UserStrategy.ShouldShowInterstialAd(1001));
    }

    [Fact]
    public void InterstitialWaitsForTheIntervalAndAfterARewardedVideo()
    {
        Environment("REMOTE_CONFIG", Config("{\"interstial\": {\"multiple\": [{\"level\": 1000, \"times\": 1}], \"level_times\": 1, \"test_mode\": 2, \"interval\": 90}}"));
        Start();
        UserStrategy.retryCountForAd = 1;
        Assert.True(UserStrategy.ShouldShowInterstialAd(5));
        // Recording a show now puts the next check inside the 90-second interval.
        CPlayerPrefs.RecordInterstialShowTime();
        Assert.False(UserStrategy.ShouldShowInterstialAd(5));
        // Back-dated by exactly 90 seconds, the interval counts as passed.
        PlayerPrefs.SetInt("last_interstitial_show_time", Utils.TimeUtil.GetCurrentServerUnixTimeStamp() - 90);
        Assert.True(UserStrategy.ShouldShowInterstialAd(5));

        // A rewarded view recorded after the last interstitial blocks it again.
        CPlayerPrefs.AddRewardTimes();
        Assert.False(UserStrategy.ShouldShowInterstialAd(5));
    }

    [Fact]
    public void NoInterstitialForAnAdFreeOrBundleUser()
    {
        // Both SKUs are checked; each pass restarts the game.
        foreach (var sku in new[] { "no_ads", "no_ads_unlimited_lives" })
        {
            Start();
            Android.Billing.PayForTests = true;
            PaymentController.Instance.PurchaseItem(sku, Vector3.zero);
            Player.Wait(1);
            // Fifty retries exceed every tier's requirement, so only the purchase can block the
            // ad.
            UserStrategy.retryCountForAd = 50;
            AndroidAdBridge.Instance.LoadAd(2);
            Player.Frames(2);
            Assert.False(AppInterstialAd.IsAdLoadedWhenShow(2));
            Debug.Out = log;
            bool retried = false;
            // The callback still runs without an ad, so the retry itself goes ahead.
            AdHelper.ShowInterstialAd(() => retried = true, Active<HomeController>(), "Retry_interstitial_ad_show");
            Assert.True(retried);
            Assert.DoesNotContain("show ad 2", log.ToString());
        }
    }

    [Fact]
    public void InHouseAdAfterTheLastLevelOpensTheStoreForAnOfferNotInstalled()
    {
        Offers();
        WinLevel(4, 0);
        // Three seconds after the win dialog opens.
        Player.Wait(2);
        var dialog = Active<InHouseAdDialog>();
        // Width 4 comes from the picture Offers wrote.
        Assert.Equal(4, dialog.largeImg.sprite.texture.width);
        Assert.Contains("[Android] event iha show 42_7", log.ToString());
        Player.Click("playBtn");
        // The offered app is not installed, so the button opens its market link.
        Assert.Contains("[Android] open in market market://details?id=com.example.other", log.ToString());
        Player.Wait(1);
        Assert.Null(Active<InHouseAdDialog>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void FloatVideoAdOfALevelShowsOnTheWinDialogAndOpensTheStore()
    {
        // Its URL's Base64 holds a '/' (as "¿¿" makes it wherever it falls).
        Offers("oferta¿¿.png");
        // Level 3 of chapter 4 is a float-ad level, shown on its win dialog.
        WinLevel(4, 3);
        var ad = Active<FloatVideoAd>();
        Assert.Contains("title \"Other Game\"", Player.Show());
        // Checks localScale.x equals 0.01 to three decimal places.
        Assert.Equal(0.01f, ad.transform.localScale.x, 3);
        Assert.Contains("[Android] event ig_float_ads show 42_7", log.ToString());
        Player.Click("callToAction");
        Assert.Contains("[Android] open in market market://details?id=com.example.other", log.ToString());
    }

    [Fact]
    public void WithoutOffersNeitherCrossPromotionShows()
    {
        // Without Offers, image is null and WinLevel does not wait for media.
        WinLevel(4, 3);
        Assert.Null(Active<FloatVideoAd>());
        // The same test plays a second level; the log keeps lines from both.
        WinLevel(4, 0);
        Player.Wait(2);
        Assert.Null(Active<InHouseAdDialog>());
        Assert.DoesNotContain("open in market", log.ToString());
    }

    [Fact]
    public void FloatAdIsMadeOnLevelsThreeAndEightFromChapterFourAndTheInHouseAdOnTheLastLevel()
    {
        Start();
        // Chapter 3 level 3 and chapter 4 level 2 get no float ad; chapter 4 level 3 and chapter 5
        // level 8 do.
        foreach (var (chapter, level, floatAd) in new[] { (3, 3, false), (4, 2, false), (4, 3, true), (5, 8, true) })
        {
            LevelManager.Instance.SetCurrentLevel(chapter, level);
            Assert.Equal(floatAd, UserStrategy.IsShowFloatAd());
        }
        var last = LevelManager.Instance.ChapterCount;
        var levels = LevelManager.Instance.GetChapter(last).LevelList.Length;
        // Only the very last level of the last chapter qualifies for the in-house ad; the one
        // before it does not.
        LevelManager.Instance.SetCurrentLevel(last, levels - 1);
        Assert.False(UserStrategy.IsShowInHouseAdInFinal());
        LevelManager.Instance.SetCurrentLevel(last, levels);
        Assert.True(UserStrategy.IsShowInHouseAdInFinal());
    }
}
