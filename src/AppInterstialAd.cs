/// <summary>
/// Gates interstitial ads behind an ad-free check: if the user is ad-free or has the superior
/// bundle unlocked, loading and showing do nothing and both loaded checks return false. Otherwise
/// each call is passed straight to AndroidAdBridge.Instance for the given view id.
/// </summary>
public class AppInterstialAd {

    public static void LoadAd(int viewId)
    {
        if (PlatformUtils.IsAdFreeUser() || PlatformUtils.IsSuperiorBundleUnlocked())
        {
            return;
        }
        AndroidAdBridge.Instance.LoadAd(viewId);
    }

    public static void ShowAd(int viewId)
    {
        if (PlatformUtils.IsAdFreeUser() || PlatformUtils.IsSuperiorBundleUnlocked())
        {
            return;
        }
        AndroidAdBridge.Instance.ShowAd(viewId);
    }

    public static bool isAdLoaded(int viewId)
    {
        if (PlatformUtils.IsAdFreeUser() || PlatformUtils.IsSuperiorBundleUnlocked())
        {
            return false;
        }
        return AndroidAdBridge.Instance.IsAdLoaded(viewId);
    }
    
    public static bool IsAdLoadedWhenShow(int viewId)
    {
        if (PlatformUtils.IsAdFreeUser() || PlatformUtils.IsSuperiorBundleUnlocked())
        {
            return false;
        }
        return AndroidAdBridge.Instance.IsAdLoadedWhenShow(viewId);
    }
}
