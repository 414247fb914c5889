/*
 * Plays the online features against a game server that runs in the same process. OpenFeed starts
 * the game and opens the photo battle feed, and the tests then tap cells, buttons and pictures
 * through Player. Area, Tap and Unfound work on the newest PhotoPictureArea of a side; Unfound
 * reads PictureArea's private answers by reflection to learn where the unfound differences are,
 * and FindAll taps them all. Level fetches a level's details from the server to check what the
 * game sent. Some tests dispose of the server partway through to drive the failure paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// The online side against the game server stand-in, run in-process: BattleMain with the server down,
/// photo battles from the feed, likes, sign-in and the profile bar, the online battle, the daily
/// challenge and the seek level.
/// </summary>
public class OnlineTests : ServerTestGame
{
    void OpenFeed()
    {
        Start();
        // Calls the home controller's handler directly rather than clicking a button.
        Player.Call("HomeController.OnPhotoBattleClick");
    }

    /// <summary>The feed's first cell: the most played level, 2 (120 plays, 30 likes in the seed).</summary>
    static PhotoFeedCell FirstCell => Player.Find("photoLevelList/scrollRect/content").GetComponentInChildren<PhotoFeedCell>();

    /// <summary>A tap on a button of the first cell.</summary>
    static void Press(string button)
    {
        Player.Click(button);
        // Gives the press one second to load its result.
        Player.Wait(1);
    }

    /// <summary>
    /// The active Unity scene's name, used to check where a tap has led.
    /// </summary>
    static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>The picture area in play on that side (the newest, while a challenge swaps them).</summary>
    static PhotoPictureArea Area(string side) => Player.Find(side + "Container").GetComponentsInChildren<PhotoPictureArea>().Last();

    /// <summary>
    /// at is an anchored position on that side's newest area, for example one from Unfound.
    /// </summary>
    static void Tap(string side, Vector2 at) => Player.Click(side + "Container/" + Area(side).name, at.x, at.y);

    /// <summary>Where the differences still to find are on the pictures in play.</summary>
    static Vector2[] Unfound() =>
        ((PictureAnswer[])typeof(PictureArea).GetField("answers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Area("up")))
            .Where(a => !a.Matched).Select(a => a.Position).ToArray();

    static void FindAll()
    {
        // Unfound is read once before the taps, so each tap on the upper picture finds one of the
        // positions taken at the start.
        foreach (var at in Unfound()) Tap("up", at);
        // Three seconds lets the win show.
        Player.Wait(3);
    }

    static BottomBar Bar => Active<BottomBar>();

    /// <summary>Wins the level in play and taps the win page's next, n times.</summary>
    static void WinAndNext(int n)
    {
        for (int i = 0; i < n; i++)
        {
            FindAll();
            Player.Click("nextBtn");
            // Two seconds lets the next level load.
            Player.Wait(2);
        }
    }

    /// <summary>
    /// Gives the level ids in the list's order, for comparing pages.
    /// </summary>
    static string[] Ids(BasePhotoList list) => list.feedModels.Select(m => m.LevelID).ToArray();

    /// <summary>Where a marker of the battle bar is along it.</summary>
    static float X(string path) => Player.Find(path).GetComponent<RectTransform>().anchoredPosition.x;

    /// <summary>
    /// Makes a blocking GET of level/details for id and returns the data node; for example,
    /// Level("2")["playCount"] confirms that a play reached the server.
    /// </summary>
    JsonNode Level(string id)
    {
        using var http = new HttpClient();
        return JsonNode.Parse(http.GetStringAsync(server.Url + "level/details?id=" + id).Result)["data"];
    }

    [Fact]
    public void WithTheServerDownACachedCellsPlayAndTheChallengeGiveSearchFailureAndRefreshOffersRetry()
    {
        // The feed opens once with the server up, so its page is cached before the server goes
        // away.
        OpenFeed();
        // Disposing of the server stops it, while its URL stays set for the restarted game, which
        // then fails on each request.
        server.Dispose();
        Environment("GAME_SERVER_URL", server.Url);
        Restart();
        Player.Call("HomeController.OnPhotoBattleClick");
        // Playing a cached cell still needs the level from the server, so the search failure
        // dialog opens.
        Press("previewImage");
        Assert.NotNull(Active<SearchFailureDialog>());
        Player.Click("closeBtn");
        Assert.Equal(("BattleMain", null), (Scene, Active<SearchFailureDialog>()));

        Player.Click("challengeBtn");
        Assert.NotNull(Active<SearchFailureDialog>());
        Player.Click("closeBtn");
        // A refresh cannot load, so the list stays empty and a retry button is offered.
        Player.Click("refreshBtn");
        Assert.Contains("retryBtn [button]", Player.Show());
        Assert.Empty(Active<PhotoLevelList>().feedModels);
    }

    [Fact]
    public void AFeedCellPlaysItsLevelAndAWinOffersShareNextAndHome()
    {
        OpenFeed();
        Press("previewImage");
        Assert.Equal("PhotoBattle", Scene);
        Assert.NotNull(Area("up").rawImage.texture);
        Assert.NotNull(Area("down").rawImage.texture);
        Assert.Contains("foundCount \"(0/5)\"", Player.Show());
        // The play is kept in local history and also sent to the server, so the seed's 120 plays
        // become 121.
        Assert.Equal(new[] { "2" }, UserFav.Instance.GetPlayHistory(20));
        Assert.Equal(121, (int)Level("2")["playCount"]);

        // A wrong tap costs the punish time; a difference tapped on either picture counts.
        var left = Bar.GetTimeLeft();
        // No difference lies at (0, 0), so this tap is a miss.
        Tap("up", Vector2.zero);
        // The expected time is compared to one decimal place.
        Assert.Equal(left - 1 - UserStrategy.GetPunishTime(), Bar.GetTimeLeft(), 1);
        // A position from the upper picture's answers, tapped on the lower picture, still counts.
        Tap("down", Unfound()[0]);
        Assert.Contains("foundCount \"(1/5)\"", Player.Show());
        FindAll();
        Assert.NotNull(Active<PhotoBattleWinDialog>());

        var log = new StringWriter();
        // Captures debug output to see the message the share button writes.
        Debug.Out = log;
        Player.Click("shareBtn");
        Assert.Contains("share level 2", log.ToString());
        // Next plays the feed's following cell, level 7.
        Player.Click("nextBtn");
        Player.Wait(2);
        Assert.Equal(("PhotoBattle", "7"), (Scene, SceneNavigator.feedModel.LevelID));
        Assert.Null(Active<PhotoBattleWinDialog>());
        FindAll();
        Player.Click("homeBtn");
        Assert.Equal("BattleMain", Scene);
        // History keeps levels in the order they were played, oldest first.
        Assert.Equal(new[] { "2", "7" }, UserFav.Instance.GetPlayHistory(20));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void NextPastTheFeedsLastCellPlaysItsNextPageThenReturnsToTheFeedWithBothPages()
    {
        OpenFeed();
        Press("previewImage");
        // Ten wins walk through the first page; the tenth next loads the feed's second page and
        // plays its first cell, level 9.
        WinAndNext(10);
        Assert.Equal(("PhotoBattle", "9"), (Scene, SceneNavigator.feedModel.LevelID));
        // Winning 9 plays 6, and winning 6, the last cell, goes back to BattleMain.
        WinAndNext(2);
        Assert.Equal("BattleMain", Scene);
        // The drag scrolls the feed down so that it shows, and holds, both pages.
        Player.Drag("scrollRect", 0, -600, 0, 800);
        // The first ten ids are page one, and the last two are the second page, in order.
        Assert.Equal(new[] { "9", "6" }, Ids(Active<PhotoLevelList>()).Skip(10));
    }

    [Fact]
    public void WhenTheNextPageFailsTheLoadingClosesUnderTheFailureDialog()
    {
        OpenFeed();
        Press("previewImage");
        // Nine wins reach the first page's last cell.
        WinAndNext(9);
        // With the server gone, the next after this win fails while fetching the second page.
        server.Dispose();
        WinAndNext(1);
        Assert.NotNull(Active<SearchFailureDialog>());
        // The loading transition is closed rather than left under the dialog.
        Assert.Null(Active<LevelTransitionDialog>());
    }

    [Fact]
    public void TimeOutOffersRetryOfTheSameLevelOrBackToTheFeed()
    {
        OpenFeed();
        Press("previewImage");
        // A single find is made so that the retry's reset back to five unfound shows.
        Tap("up", Unfound()[0]);
        // 150 s outlasts the level's clock, so the time runs out.
        Player.Wait(150);
        Assert.NotNull(Active<PhotoBattleFailDialog>());
        Player.Click("retryBtn");
        Assert.Equal(("PhotoBattle", 5), (Scene, Unfound().Length));
        // The retried level's fresh clock has run for less than 10 s.
        Assert.InRange(Bar.GetTimeLeft(), 140, 150);

        Player.Wait(150);
        Player.Click("backBtn");
        Assert.Equal("BattleMain", Scene);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void HintIsFreeThenCostsCoinsThenOpensTheShopAndPauseStopsTheClock()
    {
        OpenFeed();
        Press("previewImage");
        // The first hint uses up the free hint and leaves the 200 coins untouched.
        Player.Click("hintButton");
        Assert.Equal((0, 200), (UserStrategy.GetFreeHint(), WalletManager.Instance.Coins));
        Assert.NotNull(Active<AreaHintAnim>());
        // Two paid hints, each with time for its animation, spend all 200 coins.
        Player.Click("hintButton");
        Player.Wait(3);
        Player.Click("hintButton");
        Player.Wait(3);
        Assert.Equal(0, WalletManager.Instance.Coins);
        // With no coins left, a hint opens the shop instead.
        Player.Click("hintButton");
        Assert.NotNull(Active<ShopDialog>());

        // Back closes the shop, and backBtn then opens the pause dialog.
        Player.Back();
        Player.Click("backBtn");
        Assert.NotNull(Active<PauseDialog>());
        var left = Bar.GetTimeLeft();
        Player.Wait(5);
        // While paused, five seconds pass with the clock unchanged.
        Assert.Equal(left, Bar.GetTimeLeft());
        Player.Click("btnContinue");
        Assert.True(Bar.GetTimeLeft() < left);
        Player.Click("backBtn");
        Player.Click("btnLevelList");
        Assert.Equal("BattleMain", Scene);
    }

    [Fact]
    public void ALikeIsSentOnceShownAndKept()
    {
        OpenFeed();
        // Likes the first cell, level 2, moving its 30 likes to 31 locally and on the server.
        Press("likeBtn");
        Assert.Equal("31 LIKES", FirstCell.likeText.text);
        Assert.Equal(31, (int)Level("2")["likeCount"]);
        // The like button is disabled, so the level cannot be liked twice.
        Assert.False(FirstCell.likeImage.transform.parent.GetComponent<UnityEngine.UI.Button>().enabled);

        // The feed's page comes from the cache: the count is the old one, the like is remembered.
        Restart();
        Player.Call("HomeController.OnPhotoBattleClick");
        Assert.Equal("30 LIKES", FirstCell.likeText.text);
        // The liked sprite shows, taken from the locally kept like.
        Assert.Same(FirstCell.likeSprite, FirstCell.likeImage.sprite);
        Assert.False(FirstCell.likeImage.transform.parent.GetComponent<UnityEngine.UI.Button>().enabled);
    }

    [Fact]
    public void SignInThroughFacebookAndTheServerOpensTheProfileWithPostsAndPlayedAndLogoutClearsIt()
    {
        OpenFeed();
        // The create path asks for sign-in: Facebook's, then the game server's, which adds the user.
        Player.Click("createBtn");
        // The server gives the newly added user id 4.
        var user = LoginHelper.GetLoginUserInfo();
        Assert.Equal(("4", "Local Player", AuthType.Facebook), (user.Id, user.Name, user.AuthType));
        Assert.Equal("BattleMain", Scene);

        // A level made by the user, uploaded as the editor does; and a level played.
        var pictures = new[] { "a.png", "b.png" }.Select(n => Path.Combine(DataDir, n)).ToArray();
        // Writes two blank 500 by 350 PNGs to serve as the level's pictures.
        foreach (var p in pictures) File.WriteAllBytes(p, new Texture2D(500, 350).EncodeToPNG());
        // A single difference, at the same point on both pictures.
        var upload = new ApiUploadLevel(Active<BattleMainController>().gameObject, SimpleJSON.JSONNode.Parse("[{\"pos\": [[-376, 176], [-376, 176]]}]").AsArray);
        upload.AddPics(pictures[0], pictures[1]);
        // The upload adds the level on the server, which the posts tab later shows as 13.
        upload.Request();
        // Plays level 2, then leaves through the pause dialog's level list, so it lands in the
        // played history.
        Press("previewImage");
        Player.Click("backBtn");
        Player.Click("btnLevelList");

        Player.Click("userInfoBtn");
        Assert.Contains("userName \"Local Player\"", Player.Show());
        Player.Click("myLevelBtn");
        Assert.Equal(new[] { "13" }, Ids(Active<UserPostsList>()));
        Player.Click("playedBtn");
        Assert.Null(Active<UserPostsList>());
        Assert.Equal(new[] { "2" }, Ids(Active<UserPlayHistoryList>()));
        // The online battle of the only level posted plays it alone; back, the posts tab is open.
        Player.Click("myLevelBtn");
        Press("onlineBattleBtn");
        Assert.Equal(("OnlineBattle", 1), (Scene, SceneNavigator.feedModelGroup.Count));
        Player.Click("backBtn");
        Player.Click("btnLevelList");
        Assert.NotNull(Active<UserPostsList>());

        // Logging out clears both the game's user and the Facebook session, and returns to the
        // feed without the profile bar.
        Player.Click("logoutBtn");
        Player.Wait(1);
        Assert.Null(LoginHelper.GetLoginUserInfo());
        Assert.False(Facebook.Unity.FB.IsLoggedIn);
        Assert.NotNull(Active<PhotoLevelList>());
        Assert.Null(Active<UserInfoBar>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void TheOnlineButtonPlaysThreeLevelsAgainstTheRobotsAndAWinOpensTheWinDialog()
    {
        OpenFeed();
        Press("onlineBattleBtn");
        Assert.Equal("OnlineBattle", Scene);
        var levels = SceneNavigator.feedModelGroup.Select(m => m.LevelID).ToList();
        // The battle holds three different levels, with the feed's first level first.
        Assert.Equal(3, levels.Distinct().Count());
        Assert.Equal("2", levels[0]);
        // The clock starts under a minute, so its text begins with 00:5.
        Assert.Contains("digitTime \"00:5", Player.Show());

        // The robots score every 3 to 5 seconds and move along the bar; the player moves on a find.
        Player.Wait(6);
        // After six seconds each robot's marker has moved past 0, while the player's stays at 0
        // until a find.
        Assert.All(new[] { 0, 1, 2 }, i => Assert.True(X($"battleFrame/robots{i}/selfRect") > 0));
        Assert.Equal(0, X("battleFrame/userSelf/selfRect"));
        Tap("up", Unfound()[0]);
        Assert.True(X("battleFrame/userSelf/selfRect") > 0);

        FindAll();
        // Finishing one level does not win; the next level's count matches the number of answers
        // the server holds for it.
        Assert.Null(Active<PhotoBattleWinDialog>());
        Assert.Contains($"foundCount \"(0/{Level(levels[1])["ext"].AsArray().Count})\"", Player.Show());
        FindAll();
        FindAll();
        // Only after all three levels does the win dialog open.
        Assert.NotNull(Active<PhotoBattleWinDialog>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void InTheOnlineBattleATimeOutMovesOnAndOnTheLastLevelLoses()
    {
        OpenFeed();
        Press("onlineBattleBtn");
        // After 62 s the first level's time out has moved play on instead of failing, and the
        // second level's clock has just begun.
        Player.Wait(62);
        Assert.Null(Active<PhotoBattleFailDialog>());
        Assert.InRange(Bar.GetTimeLeft(), 55, 60);
        // Another 125 s runs out the other two levels, and the last one's time out loses.
        Player.Wait(125);
        Assert.NotNull(Active<PhotoBattleFailDialog>());
    }

    [Fact]
    public void APauseAndContinueJustAfterAWinLeaveTheClockStopped()
    {
        OpenFeed();
        Press("previewImage");
        // Finds everything, then pauses at once, before the win shows.
        foreach (var at in Unfound()) Tap("up", at);
        Player.Back();
        Player.Call("PauseDialog.OnClosedClicked");
        // Waiting past the time that is left still gives a win and no fail, so the clock stayed
        // stopped after the win.
        Player.Wait(Bar.GetTimeLeft() + 1);
        Assert.NotNull(Active<PhotoBattleWinDialog>());
        Assert.Null(Active<PhotoBattleFailDialog>());
    }

    [Fact]
    public void TheChallengeButtonPlaysTheDailyLevelsInARowInPhotoBattleOnceEveryPictureHasLoaded()
    {
        OpenFeed();
        using var http = new HttpClient();
        // The daily lists are read straight from the server.
        var lists = JsonNode.Parse(http.GetStringAsync(server.Url + "level/dailyLists").Result)["data"]["lists"].AsArray();
        // A picture the server lacks: the failure dialog, then the feed, free to try again.
        var picture = Path.Combine(server.DataDir, "pictures", lists[0]["level"]["imgUrl2"].ToString().Split('/').Last());
        // Moving the file aside leaves the server without that picture.
        File.Move(picture, picture + ".away");
        Player.Click("challengeBtn");
        Player.Wait(1);
        Assert.NotNull(Active<SearchFailureDialog>());
        Player.Click("closeBtn");
        // No transition dialog is left open, so the challenge can be tried again.
        Assert.Equal(("BattleMain", null), (Scene, Active<LevelTransitionDialog>()));
        File.Move(picture + ".away", picture);
        Player.Click("challengeBtn");
        Player.Wait(2);
        Assert.Equal(("PhotoBattle", OnlineType.ChallengeLevel), (Scene, OnlineGameManager.Instance.GetOnlineType()));
        // The daily levels play one after another; only after the third does the challenge win
        // dialog open.
        FindAll();
        Assert.Null(Active<ChallengeWinDialog>());
        Assert.NotEmpty(Unfound());
        FindAll();
        FindAll();
        Assert.NotNull(Active<ChallengeWinDialog>());
        var daily = lists.Select(l => l["level"]["levelId"].ToString());
        // A single play is recorded, and it is one of the daily levels.
        Assert.Contains(UserFav.Instance.GetPlayHistory(20).Single(), daily);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void SeekPlaysTheLevelOfTheIdTypedAndAnUnknownIdGivesTheFailureDialog()
    {
        Start();
        Player.Click("seekButton");
        Player.Find("inputField").GetComponent<UnityEngine.UI.InputField>().text = "7";
        Player.Click("enterBtn");
        Player.Wait(2);
        Assert.Equal("PhotoBattle", Scene);
        // Level 7 has four differences, and it is the only play recorded.
        Assert.Equal(("7", 4), (UserFav.Instance.GetPlayHistory(20).Single(), Unfound().Length));

        Restart();
        Player.Click("seekButton");
        // Level 99 does not exist, so the search fails.
        Player.Find("inputField").GetComponent<UnityEngine.UI.InputField>().text = "99";
        Player.Click("enterBtn");
        Assert.NotNull(Active<SearchFailureDialog>());
        Player.Click("closeBtn");
        Assert.Equal("BattleMain", Scene);
    }

    [Fact]
    public void LevelResConfigReadsOnePointAPicturePerDifferenceAndNullWithoutTheirArray()
    {
        // Each pos holds one point per picture: GenerateAnswers(i) takes the i-th point of every
        // difference, and Order numbers the differences from 0.
        var level = LevelResConfig.Parse(SimpleJSON.JSONNode.Parse("{\"imgUrl1\": \"a.png\", \"imgUrl2\": \"b.png\", \"ext\": [{\"pos\": [[1, 2], [3, 4]]}, {\"pos\": [[5.5, 6], [7, 8]]}]}"));
        Assert.Equal(new[] { "a.png", "b.png" }, level.Pictures);
        Assert.Equal(new[] { new Vector2(1, 2), new Vector2(5.5f, 6) }, level.GenerateAnswers(0).Select(a => a.Position));
        Assert.Equal(new[] { (new Vector2(3, 4), 0), (new Vector2(7, 8), 1) }, level.GenerateAnswers(1).Select(a => (a.Position, a.Order)));
        // An ext that is not an array makes Parse return null.
        Assert.Null(LevelResConfig.Parse(SimpleJSON.JSONNode.Parse("{\"imgUrl1\": \"a.png\", \"ext\": \"none\"}")));

        var list = LevelResConfig.ParseList(SimpleJSON.JSONNode.Parse("{\"lists\": [{\"id\": 3, \"ext\": [{\"pos\": [[1, 2], [1, 2]]}]}, {\"id\": 4, \"ext\": []}]}"));
        // Ids come back as strings, and ItemsPos counts the entries of ext, which may be empty.
        Assert.Equal(new[] { ("3", 1), ("4", 0) }, list.Select(l => (l.LevelId, l.ItemsPos.Count)));
        // A single entry with a bad ext makes the whole list null.
        Assert.Null(LevelResConfig.ParseList(SimpleJSON.JSONNode.Parse("{\"lists\": [{\"id\": 3, \"ext\": []}, {\"id\": 4, \"ext\": 0}]}")));
    }

    [Fact]
    public void PlayedHistoryAndLikesKeepEachLevelOnceTheNewestTwoHundredAndAreSaved()
    {
        Start();
        // 201 plays, one over the cap of 200.
        for (int i = 1; i <= 201; i++) UserFav.Instance.SavePlayHistory(i.ToString());
        // Replaying 5 adds no duplicate.
        UserFav.Instance.SavePlayHistory("5");
        UserFav.Instance.SaveLikes("7");
        // Liking 7 again adds no second entry.
        UserFav.Instance.SaveLikes("7");

        Restart();
        var history = UserFav.Instance.GetPlayHistory(200);
        // The oldest play, 1, is dropped; 201 remains the last entry, so the replayed 5 kept its
        // first place.
        Assert.Equal((200, "2", "201"), (history.Count, history[0], history[199]));
        // The played tab asks for the first twenty: the oldest kept.
        Assert.Equal(Enumerable.Range(2, 20).Select(i => i.ToString()), UserFav.Instance.GetPlayHistory(20));
        Assert.Equal(new[] { "7" }, UserFav.Instance.GetLikes(10));
        Assert.True(UserFav.Instance.IsLike("7"));
        Assert.False(UserFav.Instance.IsLike("5"));
    }
}
