/*
 * Drives the photo editor for a signed-in local player. The flow starts from the feed's create
 * button. Each pick is fed a PNG written into DataDir, passed in through GALLERY_IMAGE. Markers
 * are placed on the two AnswerBuild areas, and the level is sent to the server named by
 * GAME_SERVER_URL. The first create click signs in and a second one opens the editor, so
 * OpenWithPictures calls SignIn and then clicks again. Some private state, such as the result
 * dialog's context and PictureArea's answers, is read by reflection. ImageCrop and LevelGen are
 * also called directly, without the player.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The photo editor with a signed-in user and the game server stand-in: opening it, picking the two
/// pictures, marking the differences, sending the level; the crop, the upload config, the marker limit.
/// </summary>
public class EditorTests : ServerTestGame
{
    /// <summary>
    /// Reads the name of the scene that is active at the moment, after any loads the clicks caused.
    /// </summary>
    static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>A picture file of one colour, as the gallery would hold it.</summary>
    string Photo(string name, Color32 colour, int width = 800, int height = 600)
    {
        // Every pixel gets the same colour, so a later check on any pixel tells which picture it
        // came from.
        var texture = new Texture2D(width, height);
        texture.SetPixels32(Enumerable.Repeat(colour, width * height).ToArray());
        var path = Path.Combine(DataDir, name);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        return path;
    }

    /// <summary>The feed's create button: sign-in the first time (Facebook's, then the server's).</summary>
    void SignIn()
    {
        Start();
        Player.Call("HomeController.OnPhotoBattleClick");
        // The first create click only signs in and stays on BattleMain.
        Player.Click("createBtn");
    }

    void Pick(string side, string photo, string button = "galleryBtn")
    {
        // Set before the pick, so the picker returns this file.
        Environment("GALLERY_IMAGE", photo);
        Player.Click(side + "ContainerButton");
        Player.Click(button);
        // Confirms the crop dialog, which puts the picture into the editor.
        Player.Click("nextBtn");
    }

    void OpenWithPictures()
    {
        SignIn();
        // The second create click, now signed in, opens the editor.
        Player.Click("createBtn");
        Pick("up", Photo("red.png", new Color32(250, 0, 0, 255)));
        Pick("down", Photo("blue.png", new Color32(0, 0, 250, 255)));
    }

    static AnswerBuild Build(string side) => Player.Find(side + "AnswerBuild").GetComponent<AnswerBuild>();

    /// <summary>
    /// Positions are rounded to whole numbers so that float drift does not break the equality
    /// checks.
    /// </summary>
    static Vector2[] Marks(string side) => Build(side).answers.Select(a => a.rect.anchoredPosition)
        .Select(p => new Vector2(Mathf.Round(p.x), Mathf.Round(p.y))).ToArray();

    /// <summary>
    /// Reads each marker's number label in hierarchy order.
    /// </summary>
    static int[] Numbers(string side) =>
        Player.Find(side + "Container").GetComponentsInChildren<AnswerEditor>().Select(m => int.Parse(m.GetComponentInChildren<Text>().text)).ToArray();

    /// <summary>What the open result dialog was given: the new level's id, or the error.</summary>
    static UploadResultDialogContext Result => (UploadResultDialogContext)typeof(Dialog<UploadResultDialogContext>)
        .GetField("dialogContext", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Active<UploadResultDialog>());

    JsonNode Level(string id)
    {
        using var http = new HttpClient();
        // Asks the server for the level's details and returns the "data" node.
        return JsonNode.Parse(http.GetStringAsync(server.Url + "level/details?id=" + id).Result)["data"];
    }

    Texture2D Download(string url)
    {
        using var http = new HttpClient();
        var texture = new Texture2D(2, 2);
        // LoadImage replaces the 2x2 placeholder with the downloaded picture's real size.
        Assert.True(texture.LoadImage(http.GetByteArrayAsync(url).Result));
        return texture;
    }

    [Fact]
    public void TheFeedsCreateButtonAsksForSignInFirstThenOpensTheEditorAsHomesEditorButtonDoes()
    {
        SignIn();
        // After sign-in the player is named, and the game is still on BattleMain.
        Assert.Equal(("BattleMain", "Local Player"), (Scene, LoginHelper.GetLoginUserInfo().Name));
        Player.Click("createBtn");
        Assert.Equal("PhotoEditor", Scene);

        Restart();
        Player.Call("HomeController.OnEditorClick");
        var screen = Player.Show();
        Assert.Contains("stepNum \"STEP 1\"\n  stepInfo \"CHOOSE PHOTO\"", screen);
        // No send button is shown before both pictures are in.
        Assert.DoesNotContain("sendBtn", screen);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void APickedPictureIsShownFittedThenPutInTheEditorAndACancelledPickChangesNothing()
    {
        SignIn();
        Player.Click("createBtn");
        Player.Click("upContainerButton");
        Player.Click("galleryBtn");
        // With no GALLERY_IMAGE set, the picker dialog stays open and no crop follows. Closing it
        // changes nothing.
        Assert.Null(Active<CutPicDialog>());
        Assert.NotNull(Active<PicSelectDialog>());
        Player.Click("closeBtn");

        // An 800x600 photo is fitted to the crop's 1024 width; in the editor it takes the area's width.
        Environment("GALLERY_IMAGE", Photo("red.png", new Color32(250, 0, 0, 255)));
        Player.Click("upContainerButton");
        Player.Click("galleryBtn");
        // 1024 / 800 = 1.28, so the height is 600 × 1.28 = 768.
        Assert.Equal(new Vector2(1024, 768), Active<CutPicDialog>().GetComponentInChildren<RawImage>().rectTransform.sizeDelta);
        Player.Click("nextBtn");
        var up = Player.Find("upPictureArea").GetComponent<RawImage>();
        // The texture keeps its 800 pixels. The area draws it 1000 wide, which gives 600 × 1000 /
        // 800 = 750 high.
        Assert.Equal((800, new Vector2(1000, 750)), (up.texture.width, up.rectTransform.sizeDelta));
        // A filled side loses its container button.
        Assert.Null(Player.Find("upContainerButton"));
        Assert.Contains("STEP 1", Player.Show());

        Pick("down", Photo("blue.png", new Color32(0, 0, 250, 255), 640, 480), "camBtn");
        Assert.Equal(640, Player.Find("downPictureArea").GetComponent<RawImage>().texture.width);
        // Once both pictures are in, the send button shows and step 2 begins.
        Assert.Contains("sendBtn [button]\n  stepNum \"STEP 2\"\n  stepInfo \"MARK THE DIFFERENCES\"", Player.Show());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void AClickMarksBothPicturesUpToFiveAndAMarkerIsDraggedAndRemoved()
    {
        OpenWithPictures();
        Player.Click("upAnswerBuild", 100, 50);
        Player.Click("downAnswerBuild", -200, -100);
        // Each click marks the same spot on both pictures, so the down side holds the marks from
        // both clicks.
        Assert.Equal(new[] { new Vector2(100, 50), new Vector2(-200, -100) }, Marks("down"));
        Assert.Equal(new[] { 1, 2 }, Numbers("up"));

        // A press on a marker shows its panel; a drag moves it, kept inside the picture.
        Player.Click("upContainer/AnswerEditor");
        Assert.NotNull(Active<InteractionController>());
        Player.Drag("upContainer/AnswerEditor", 0, 0, 500, 0);
        // The drag moves x to 500 and leaves y at 50.
        Assert.Equal(new Vector2(500, 50), Marks("up")[0]);
        Player.Click("close_btn");
        // Closing the panel removed marker 1 from both pictures, leaving one marker numbered 2 on
        // each.
        Assert.Equal(new[] { 2, 2 }, Numbers("up").Concat(Numbers("down")));

        // A removed marker's number is given again first; a sixth marker is refused.
        foreach (var x in new[] { -400, -300, 0, 300 }) Player.Click("upAnswerBuild", x, 0);
        Player.Click("upContainer/AnswerEditor");
        Player.Click("upAnswerBuild", 400, 0);
        // The fifth marker is in place, so the click at 400 adds no sixth one.
        Assert.Equal(new[] { 2, 1, 3, 4, 5 }, Numbers("down"));
        Assert.NotNull(Active<UpperLimitDialog>());
        // The marker's panel sorts over the dialogs: its close button still takes a tap.
        Player.Click("close_btn");
        // The pressed marker was number 2, so 1, 3, 4 and 5 remain.
        Assert.Equal(new[] { 1, 3, 4, 5 }, Numbers("down"));
        Player.Click("okBtn");
        Assert.Null(Active<UpperLimitDialog>());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void SendUploadsTheCroppedPicturesAndTheMarksAFailureRetriesAndTheLevelIsPostedAndPlayable()
    {
        OpenWithPictures();
        Player.Click("upAnswerBuild", 100, 50);
        Player.Click("upAnswerBuild", -200, -100);
        Player.Click("sendBtn");
        Assert.NotNull(Active<AffirmSendDialog>());

        // The server can't be reached: the result offers a retry, which sends again once it can.
        Environment("GAME_SERVER_URL", "http://127.0.0.1:1/");
        Player.Click("AffirmSendDialog/sendBtn");
        Player.Wait(2);
        // A failed send gives the result dialog no level id and a non-empty error.
        Assert.Equal((null, true), (Result.LevelId, Result.ErrorMsg.Length > 0));
        // With the URL restored, the retry succeeds and the server gives the level id 13.
        Environment("GAME_SERVER_URL", server.Url);
        Player.Click("btnRetry");
        Player.Wait(2);
        var id = Result.LevelId;
        Assert.Equal("13", id);

        var level = Level(id);
        // Each pos pairs the first picture's mark with the second's, in two decimals. The pairs
        // match because one click marks both pictures.
        Assert.Equal("[[\"100.00\",\"50.00\"],[\"100.00\",\"50.00\"]]|[[\"-200.00\",\"-100.00\"],[\"-200.00\",\"-100.00\"]]",
            string.Join("|", level["ext"].AsArray().Select(e => e["pos"].ToJsonString())));
        var up = Download(level["imgUrl1"].GetValue<string>());
        // The uploaded pictures are cropped to 1024x700.
        Assert.Equal((1024, 700), (up.width, up.height));
        // The centre pixel tells the pictures apart: the first is red and the second blue.
        Assert.True(up.GetPixel(512, 350).r > 0.9f && Download(level["imgUrl2"].GetValue<string>()).GetPixel(512, 350).b > 0.9f);
        Assert.EndsWith(".jpg", level["imgUrl1"].GetValue<string>());

        var log = new StringWriter();
        // Captures the debug output so the share line can be read.
        Debug.Out = log;
        Player.Click("btnShare");
        Assert.Contains("share: 13", log.ToString());
        Assert.Equal("BattleMain", Scene);

        Player.Click("userInfoBtn");
        Player.Click("myLevelBtn");
        var posts = Active<UserPostsList>();
        // The user's posts list holds only the new level.
        Assert.Equal(new[] { "13" }, posts.feedModels.Select(m => m.LevelID));
        Player.Click("previewImage");
        Player.Wait(2);
        Assert.Equal("PhotoBattle", Scene);
        var area = Player.Find("upContainer").GetComponentsInChildren<PhotoPictureArea>().Last();
        // The 1024x700 picture takes the area's height (700) at its own aspect.
        Assert.Equal(new Vector2(1024, 700), area.rawImage.rectTransform.sizeDelta);
        // Reads the private answers of the last picture area under upContainer.
        var answers = (PictureAnswer[])typeof(PictureArea).GetField("answers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(area);
        // The marks come back in the positions they were placed.
        Assert.Equal(new[] { new Vector2(100, 50), new Vector2(-200, -100) }, answers.Select(a => a.Position));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void SendWithNoMarkAsksForTheDifferencesAndUploadsNothing()
    {
        OpenWithPictures();
        Player.Click("sendBtn");
        // With no marks, no confirm dialog opens.
        Assert.Null(Active<AffirmSendDialog>());
        Assert.Contains("title \"Please mark the differences before saving levels\"", Player.Show());
        Player.Wait(3);
        Assert.Null(Active<UploadResultDialog>());
        // The server has no level 13, so nothing was uploaded.
        Assert.Equal(404, (int)new HttpClient().GetAsync(server.Url + "level/details?id=13").Result.StatusCode);
    }

    [Fact]
    public void ImageCropScalesToCoverTheSizeAndKeepsTheCentre()
    {
        // 2048x700 to 1024x700: the middle half; 500x1000: scaled to 1024 wide, the middle rows (329 to 670).
        var wide = new Texture2D(2048, 700);
        wide.SetPixels32(Enumerable.Range(0, 2048 * 700).Select(i => i % 2048 < 512 || i % 2048 >= 1536 ? new Color32(0, 0, 255, 255) : new Color32(0, 255, 0, 255)).ToArray());
        // ImageCrop.W and ImageCrop.H give the 1024x700 size asserted next.
        var crop = ImageCrop.ResampleAndCrop(ImageCrop.MakeTextureReadable(wide), ImageCrop.W, ImageCrop.H);
        Assert.Equal((1024, 700), (crop.width, crop.height));
        // Only the middle half is green, so every pixel being green shows the blue outer quarters
        // were cut off.
        Assert.All(crop.GetPixels32(), c => Assert.Equal(255, c.g));

        var tall = new Texture2D(500, 1000);
        tall.SetPixels32(Enumerable.Range(0, 500 * 1000).Select(i => i / 500 < 320 || i / 500 >= 680 ? new Color32(255, 0, 0, 255) : new Color32(0, 0, 255, 255)).ToArray());
        crop = ImageCrop.ResampleAndCrop(tall, 1024, 700);
        Assert.Equal((1024, 700), (crop.width, crop.height));
        // Every pixel is blue, so none of the red bands at the top and bottom remain.
        Assert.All(crop.GetPixels32(), c => Assert.Equal(255, c.b));
    }

    [Fact]
    public void LevelGensUploadConfigPairsEachMarkOfTheFirstPictureWithTheSecondsInTwoDecimals()
    {
        var gen = new LevelGen();
        gen.SetPictures("a.png", "b.png");
        // AddItem returns the item, which RemoveItem takes later.
        var first = gen.AddItem(new Vector2(1.234f, -5), new Vector2(1.234f, -5));
        gen.AddItem(new Vector2(-300, 120.5f), new Vector2(10, 20));
        Assert.Equal("[{\"pos\":[[\"1.23\",\"-5.00\"],[\"1.23\",\"-5.00\"]]},{\"pos\":[[\"-300.00\",\"120.50\"],[\"10.00\",\"20.00\"]]}]",
            gen.GetUploadConfig().ToString().Replace(" ", ""));
        // RemoveItem returns true, and one entry is left in the config.
        Assert.True(gen.RemoveItem(first));
        Assert.Equal(1, gen.GetUploadConfig().Count);
    }
}
