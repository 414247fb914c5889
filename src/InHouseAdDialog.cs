using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InHouseAdDialogContext:DialogContext
{
    public InHouseAdLargeImg InHouseAdLargeImg{ get; set;}
    /// <summary>
    /// Passes null to the base context; the dialog reads only the wrapped preload.
    /// </summary>
    public InHouseAdDialogContext(InHouseAdLargeImg inHouseAdLargeImg) : base(null){
        InHouseAdLargeImg = inHouseAdLargeImg;
    }
}

public class InHouseAdDialog : Dialog<InHouseAdDialogContext>
{
    public const string L_CATE = "iha";
    public const string L_SHOW = "show";
    public const string L_CLICK = "click";

    public Image largeImg;
    public Button playBtn;

    AdContent adContent;

    public static void ShowAd(InHouseAdLargeImg inHouseAdLargeImg){
        InHouseAdDialogContext adContext = new InHouseAdDialogContext(inHouseAdLargeImg);
        DialogUtil.ShowDialogWithContext<InHouseAdDialogContext>("InHouseAdDialog", adContext, null);
    }

    public override void Show()
    {
        base.Show(null, 1f);

        adContent = dialogContext.InHouseAdLargeImg.adContent;
        // With no offer, no impression is reported.
        if (adContent == null) {
            return;
        }
        PlatformUtils.ReportEvent(L_CATE, L_SHOW, adContent.appId + "_" + adContent.id);
        FirebaseAnalyticsUtil.recordUserBehavior("Finish_all_level_recomm_show_" + adContent.appId);
    }

    void Start(){
        string url = dialogContext.InHouseAdLargeImg.GetImageUrl();
        StartCoroutine(LoadImage(url));
    }

    IEnumerator LoadImage(string url){
        WWW www = new WWW(url);
        yield return www;
        // The sprite covers the whole downloaded texture, with its pivot at the bottom-left
        // corner.
        largeImg.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
    }

    public void OnPlayBtnClick(){
        SoundManager.ClickSound();
        PlatformUtils.OpenInMarket(adContent.link);
        PlatformUtils.ReportEvent(L_CATE, L_CLICK, adContent.appId + "_" + adContent.id);
        PlatformUtils.TrackTrVideoAdClickLog(string.Format("{0}", adContent.appId), adContent.pkg, L_CATE, string.Format("{0}", adContent.id));
        // The close is delayed 1 s after the store link is opened.
        Timer.Schedule(1, () =>
        {
            Close();
        }, this);

        FirebaseAnalyticsUtil.recordUserBehavior("Finish_all_level_recomm_click_" + adContent.appId);
    }
}
