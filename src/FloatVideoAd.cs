/*
 * Floating video ad for another app. Awake picks an offer whose package is not installed and keeps
 * the object at zero scale. Start downloads the offer's video, and Update loads the cached file
 * into the VideoPlayer once the download callback sets its flag. The ad appears only after two
 * things: the player is prepared and ShowAtRandomPosition has been called. Either can come first,
 * and the later one triggers ShowWithAnim. ShowWithAnim pops the ad in, then starts playback and
 * an endless shake; clicks open the store link and are reported.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class FloatVideoAd : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer videoPlayer;
    [SerializeField]
    private RawImage videoView;
    [SerializeField]
    private Button callToAction;
    [SerializeField]
    private Text callToActionTxt;
    [SerializeField]
    private Text title;

    public static string CATE = "ig_float_ads";
    public static string ACT_SHOW = "show";
    public static string ACT_CLICK = "click";

    private bool isShowAd;

    AdContent adContent;

    /// <summary>
    /// Read together with floatVideoAdPositions so the show step runs whichever of preparation or
    /// positioning finishes last.
    /// </summary>
    private bool isPrepared = false;

    //广告位
    private GameObject[] floatVideoAdPositions;

    /// <summary>
    /// Offers already drawn by randomAdContent, used to stop the search once every offer has been
    /// seen.
    /// </summary>
    private List<AdContent> randomedList = new List<AdContent>();

    /// <summary>
    /// Set by the download callback and read by Update, which loads the player exactly once.
    /// </summary>
    private bool isLocalFileDownloaded;
    private bool isLoadedVideoOnPlayer;
    private bool isDownloadCurrently;
    /// <summary>
    /// Tilt of ±8 degrees chosen in ShowWithAnim; ShakeAnim wobbles around it.
    /// </summary>
    private float rotation;
    private Sequence shakeSequence;

    /// <summary>
    /// Returns null when the strategy disables float ads or the prefab is missing, so callers must
    /// check the result.
    /// </summary>
    public static GameObject createObject(GameObject container)
    {
        if (UserStrategy.IsShowFloatAd())
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Ads/FloatVideoAd");
            if (prefab != null)
            {
                return Instantiate(prefab, container.transform);
            }
        }
        return null;
    }

    void Awake()
    {
        gameObject.SetActive(true);
        // Stays active so Start and Update run, but zero scale keeps it invisible until
        // ShowWithAnim.
        gameObject.transform.localScale = Vector3.zero;

        string json = AndroidAdBridge.Instance.GetTransferFlowAds();
        if (!string.IsNullOrEmpty(json))
        {
            TransferFlowAd transferFlowAd = JsonUtility.FromJson<TransferFlowAd>(json);
            if (transferFlowAd != null && transferFlowAd.offers != null && transferFlowAd.offers.Length > 0)
            {
                // Can be null when every offer's app is installed, and Start then hides the
                // object.
                adContent = randomAdContent(transferFlowAd.offers);
            }
        }
    }
    // Use this for initialization
    void Start()
    {
        if (adContent == null)
        {
            gameObject.SetActive(false);
            return;
        }
        // The callback receives false when the video was already cached. Either way it sets the
        // flag that Update polls.
        new DownloadManager().DownloadFile(adContent.videoUrl, OnDownloadCompleted);
        title.text = adContent.title;
        callToActionTxt.text = adContent.callToAction;
    }

    void Update()
    {
        if (isLocalFileDownloaded && !isLoadedVideoOnPlayer)
        {
            isLoadedVideoOnPlayer = true;
            LoadVideoOnPlayer();
            if (isDownloadCurrently)
            {
                isDownloadCurrently = false;
            }
        }
    }

    void LoadVideoOnPlayer()
    {
        // A 360x360 texture with a 16-bit depth buffer, released in OnDestroy.
        videoPlayer.targetTexture = new RenderTexture(360, 360, 16);
        videoView.texture = videoPlayer.targetTexture;

        // The same GetLocalFile mapping as the download, so the player reads the cached file.
        videoPlayer.url = DownloadManager.GetLocalFile(adContent.videoUrl);
        videoPlayer.prepareCompleted += OnVideoPrepared;
        videoPlayer.loopPointReached += OnEndReached;
        videoPlayer.isLooping = true;

        videoPlayer.Prepare();
    }

    void OnDestroy()
    {
        videoPlayer.prepareCompleted -= OnVideoPrepared;
        videoPlayer.loopPointReached -= OnEndReached;
        Destroy(videoPlayer.targetTexture);
        shakeSequence?.Kill();
    }

    void OnDownloadCompleted(bool isDownload)
    {
        isLocalFileDownloaded = true;
        isDownloadCurrently = isDownload;
    }

    void OnVideoPrepared(VideoPlayer player)
    {
        isPrepared = true;
        // Without positions yet, showing waits for ShowAtRandomPosition.
        if (floatVideoAdPositions != null)
        {
            ShowWithAnim();
        }
    }

    public void ShowAtRandomPosition(GameObject[] floatVideoAdPositions)
    {
        this.floatVideoAdPositions = floatVideoAdPositions;

        // The array must be non-empty; with Length 0 the range yields 0 and indexing throws.
        int index = UnityEngine.Random.Range(0, floatVideoAdPositions.Length);
        var floatVideoAdPosition = floatVideoAdPositions[index];
        transform.position = floatVideoAdPosition.transform.position;

        // If the video is not prepared yet, OnVideoPrepared shows it later. The
        // "Finish_Recomm_show_" record is made only on this branch.
        if (isPrepared)
        {
            Timer.Schedule(0.1f, () =>
            {
                ShowWithAnim();
            }, this);
             
            FirebaseAnalyticsUtil.recordUserBehavior("Finish_Recomm_show_" + adContent.appId);
        }
    }
    #region play ads
    void OnEndReached(VideoPlayer player)
    {
    }

    private void ResumePlaying()
    {
        videoPlayer.Play();
    }
    #endregion

    private void ShowWithAnim()
    {
        // Starts at 1/5/100 = 0.002 and grows to 0.01, a fivefold pop with an OutBack overshoot.
        transform.localScale = Vector3.one/5/100 ;
        CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;

        float duration = 0.35f;

        rotation = UnityEngine.Random.Range(0, 2) == 0 ? 8 : -8;
        var seq = DOTween.Sequence();
        seq.Append(transform.DOScale(0.01f, duration).SetEase(Ease.OutBack));
        seq.Join(canvasGroup.DOFade(1, duration).SetEase(Ease.OutBack));
        seq.Join(transform.DOLocalRotate(new Vector3(0, 0, rotation), duration).SetEase(Ease.OutBack));

        seq.OnComplete(() =>
        {
            ResumePlaying();
            ShakeAnim();
        });
        // Uses unscaled time so the tween runs even when Time.timeScale is 0.
        seq.SetUpdate(true);

        PlatformUtils.ReportEvent(CATE, ACT_SHOW, adContent.appId + "_" + adContent.id);
    }

    /// <summary>
    /// With rotation 8, crossRotation is 11.2, and the angles go -11.2, 8.96, -6.72, 5.6, then back
    /// to 8. Each loop is a 1 s pause plus 0.76 s of motion, about 1.76 s in total, repeated
    /// forever until OnDestroy kills it.
    /// </summary>
    private void ShakeAnim()
    {
        float duration = 0.2f;

        float crossRotation = rotation * 1.4f;

        var seq = DOTween.Sequence();
        seq.AppendInterval(1);
        seq.Append(transform.DOLocalRotate(new Vector3(0, 0, -crossRotation), 0.1f));
        seq.Append(transform.DOLocalRotate(new Vector3(0, 0, crossRotation * 0.8f), 0.12f));
        seq.Append(transform.DOLocalRotate(new Vector3(0, 0, -crossRotation * 0.6f), 0.16f));
        seq.Append(transform.DOLocalRotate(new Vector3(0, 0, crossRotation * 0.5f), 0.18f));
        seq.Append(transform.DOLocalRotate(new Vector3(0, 0, rotation), duration));

        seq.SetLoops(-1);
        seq.SetUpdate(true);
        shakeSequence = seq;
    }

    /// <summary>
    /// Draws at random, records the draw, and redraws recursively while the drawn app is installed.
    /// Returns null once randomedList holds as many offers as the array. Example: with 3 offers and
    /// 2 installed, it keeps drawing until the uninstalled one comes up; with all 3 installed, it
    /// returns null after all three have been seen.
    /// </summary>
    private AdContent randomAdContent(AdContent[] adContents)
    {
        if (randomedList.Count == adContents.Length)
        {
            return null;
        }
        int index = UnityEngine.Random.RandomRange(0, adContents.Length);
        AdContent adContent = adContents[index];

        if (!randomedList.Contains(adContent))
        {
            randomedList.Add(adContent);
        }

        if (PlatformUtils.IsAppInstalled(adContent.pkg))
        {
            return randomAdContent(adContents);
        }
        return adContent;
    }

    /// <summary>
    /// Relies on adContent being set, which holds whenever the ad could be shown.
    /// </summary>
    public void OnAdClick()
    {
        // 打开应用市场appId
        PlatformUtils.OpenInMarket(adContent.link);
        PlatformUtils.ReportEvent(CATE, ACT_CLICK, adContent.appId + "_" + adContent.id);
        PlatformUtils.TrackTrVideoAdClickLog(string.Format("{0}", adContent.appId), adContent.pkg, CATE, string.Format("{0}", adContent.id));

        FirebaseAnalyticsUtil.recordUserBehavior("Finish_Recomm_click_" + adContent.appId);
    }

    /// <summary>
    /// A fixed sample payload with one offer, in the TransferFlowAd JSON shape.
    /// </summary>
    public static string GetTestAds()
    {
        return "{" +
            "\"offers\":[{\"priority\":1,\"appId\":192,\"adType\":2,\"pkg\":\"com.example.sampleapp\",\"iconUrl\":\"http:\\/\\/ads.example\\/img\\/192_icon.png\",\"videoUrl\":\"http:\\/\\/ads.example\\/video\\/192_20181109.mp4\",\"imgUrl\":\"http:\\/\\/ads.example\\/img\\/192_image.png\",\"indexImgUrl\":\"\",\"title\":\"Husband is Back\",\"desc\":\"I'm sure you can't catch the 5th cheater\",\"callToAction\":\"Play Now\",\"link\":\"market:\\/\\/details?id=com.example.sampleapp&referrer=utm_source%3Dtrans%26utm_medium%3Dcpa%26utm_term%3DCats%26utm_content%3Dlogolink%26utm_campaign%3D192-ALL-ALL-0831-online-v1\"}]}";
    }
}
