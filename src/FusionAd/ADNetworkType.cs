/*
 * Ad network ids with explicit values; None is 0, and 3, 5 and 6 are skipped.
 */
namespace FusionAd
{
    public enum ADNetworkType
    {
        None = 0,
        AudienceNetwork = 1,
        Admob = 2,
        Mopub = 4,
        Vungle = 7,
        UnityAds = 8,
        AppLovin = 9,
        MopubBanner = 10,
    }
}
