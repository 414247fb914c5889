/*
 * Shapes that JsonUtility fills from the bridge's offer JSON. Field names must match the JSON
 * keys, and missing keys keep their default values.
 */
using System;

[Serializable]
public class TransferFlowAd
{
    public AdContent[] offers;
}

[Serializable]
public class AdContent
{
    public int id;
    public int priority;
    public int appId;
    public int adType;
    public string pkg;

    public string iconUrl;
    public string videoUrl;
    public string imgUrl;
    public string indexImgUrl;

    public string title;
    public string desc;
    public string callToAction;
    public string link;
}
