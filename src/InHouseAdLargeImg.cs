using System.Collections.Generic;
using UnityEngine;

public class InHouseAdLargeImg
{
    public AdContent adContent;
    private bool isLocalFileDownloaded;
    private bool isDownloadCurrently;
    private List<AdContent> randomedList = new List<AdContent>();
    /// <summary>
    /// Returns false when the strategy is off, the JSON is empty or has no offers, or every offer's
    /// app is installed. True means only that the download was requested.
    /// </summary>
    public bool preload()
    {
        if (UserStrategy.IsShowInHouseAdInFinal())
        {
            string json = AndroidAdBridge.Instance.GetTransferFlowAds();
            if (!string.IsNullOrEmpty(json))
            {
                TransferFlowAd transferFlowAd = JsonUtility.FromJson<TransferFlowAd>(json);
                if (transferFlowAd != null && transferFlowAd.offers != null && transferFlowAd.offers.Length > 0)
                {
                    adContent = randomAdContent(transferFlowAd.offers);
                    if (adContent == null) {
                        return false;
                    }
                    new DownloadManager().DownloadFile(adContent.imgUrl, OnDownloadCompleted);
                    return true;
                }
            }
        }
        return false;
    }

    void OnDownloadCompleted(bool isDownload)
    {
        isLocalFileDownloaded = true;
        isDownloadCurrently = isDownload;
    }

    public string GetImageUrl(){
        return string.Format("file://{0}", DownloadManager.GetLocalFile(adContent.imgUrl));
    }

    public bool IsLoaded(){
        // isDownloadCurrently is only ever set together with isLocalFileDownloaded, so this is
        // true once the callback has run.
        return isLocalFileDownloaded || isDownloadCurrently;
    }

    /// <summary>
    /// Same selection as in FloatVideoAd. randomedList is never cleared, so its count carries over
    /// between preload calls on one instance.
    /// </summary>
    public AdContent randomAdContent(AdContent[] adContents)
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
}
