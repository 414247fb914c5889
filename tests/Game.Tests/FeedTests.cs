/*
 * Opens BattleMain from Home and checks the popular feed that the client loads from the server. It
 * covers the first page's order and cells, paging when a scroll reaches the end, and the list's
 * state after visiting a level and coming back. It also checks that refresh reuses the same cell
 * objects and that a cached page is served until its expiry in DataDir/HttpCache/dic has passed.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>BattleMain's popular feed against the game server stand-in, run in-process.</summary>
public class FeedTests : ServerTestGame
{
    /// <summary>
    /// Lists the loaded level ids in feed order.
    /// </summary>
    static string[] Ids(BasePhotoList list) => list.feedModels.Select(m => m.LevelID).ToArray();

    [Fact]
    public void OnlineButtonOpensBattleMainListingTheMostPlayedLevels()
    {
        Start();
        Player.Call("HomeController.OnPhotoBattleClick");
        var screen = Player.Show();
        Assert.StartsWith("Scene BattleMain", screen);
        Assert.Contains("authorText \"Leo Park\"\n              hotTag [shown]\n              likeText \"30 LIKES\"\n              playersText \"120 PLAYERS\"", screen);
        // The first page holds ten ids, in the order the server returns them.
        Assert.Equal(new[] { "2", "7", "4", "10", "1", "8", "12", "5", "11", "3" }, Ids(Active<PhotoLevelList>()));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void ScrollingToTheEndOfAPageLoadsTheNextUntilTheLast()
    {
        Start();
        Player.Call("HomeController.OnPhotoBattleClick");
        var feed = Active<PhotoLevelList>();
        // The server reports two pages, and only the first is loaded so far.
        Assert.Equal((10, 1, 2), (feed.feedModels.Count, feed.loadedPage, feed.totalPages));

        // Dragging past the end loads page 2, which adds two levels.
        Player.Drag("scrollRect", 0, -600, 0, 800);
        Assert.Equal((12, 2, 2), (feed.feedModels.Count, feed.loadedPage, feed.totalPages));
        Assert.Equal(new[] { "9", "6" }, Ids(feed).Skip(10));

        Player.Drag("scrollRect", 0, -600, 0, 800);
        // The last page is already loaded, so another drag adds nothing.
        Assert.Equal(12, feed.feedModels.Count);
    }

    [Fact]
    public void BackFromALevelTheFeedKeepsItsPageAndLoadsTheNextAndRefreshReusesItsCells()
    {
        Start();
        Player.Call("HomeController.OnPhotoBattleClick");
        Player.Click("previewImage");
        Player.Click("backBtn");
        // Coming back from the level and opening the list again keeps page 1 as it was.
        Player.Click("btnLevelList");
        var feed = Active<PhotoLevelList>();
        Assert.Equal((10, 1, 2), (feed.feedModels.Count, feed.loadedPage, feed.totalPages));
        Player.Drag("scrollRect", 0, -600, 0, 800);
        Assert.Equal(new[] { "9", "6" }, Ids(feed).Skip(10));

        var content = Player.Find("photoLevelList/scrollRect/content");
        // Scrolls back toward the top, then records which cell objects are showing.
        Player.Drag("scrollRect", 0, 800, 0, -1400);
        var shown = content.GetComponentsInChildren<PhotoFeedCell>().ToHashSet();
        Player.Click("refreshBtn");
        // Refresh keeps those same cell objects instead of creating new ones.
        Assert.Equal(shown, content.GetComponentsInChildren<PhotoFeedCell>().ToHashSet());
    }

    [Fact]
    public void AFeedPageComesFromTheCacheUntilItExpires()
    {
        Start();
        Player.Call("HomeController.OnPhotoBattleClick");
        Assert.Equal(30, Active<PhotoLevelList>().feedModels[0].LikeCount);
        // Another player likes the level.
        using (var http = new HttpClient()) http.Send(new HttpRequestMessage { RequestUri = new Uri(server.Url + "counter/upload?id=2&type=1") }).EnsureSuccessStatusCode();

        Restart();
        Player.Call("HomeController.OnPhotoBattleClick");
        // After the restart the old count is still shown, so the page came from the cache.
        Assert.Equal(30, Active<PhotoLevelList>().feedModels[0].LikeCount);

        // Ten minutes on: every entry of the cache's index has passed its expiry.
        var index = Path.Combine(DataDir, "HttpCache", "dic");
        var json = JsonNode.Parse(File.ReadAllText(index));
        var caches = json["caches"].AsObject();
        Assert.NotEmpty(caches);
        foreach (var key in caches.Select(c => c.Key).ToList())
            caches[key] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1;
        File.WriteAllText(index, json.ToJsonString());

        Restart();
        Player.Call("HomeController.OnPhotoBattleClick");
        // With the cache expired, the page is fetched again and shows the new like.
        Assert.Equal(31, Active<PhotoLevelList>().feedModels[0].LikeCount);
    }
}
