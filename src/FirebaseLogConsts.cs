/// <summary>
/// Screen-show event names. Code refers to the constant, but the string is what gets recorded, so
/// edit a string only when the logged name should change.
/// </summary>
public static class FireBasePageName
{
    #region lives

    /// <summary>
    /// 生命耗尽界面显示
    /// </summary>
    public const string PAGE_LIVE_EMPTY_SHOW = "Live_empty_show";

    /// <summary>
    /// 生命tip界面显示
    /// </summary>
    public const string PAGE_LIVE_STATUS_SHOW = "Live_status_show";

    #endregion

    /// <summary>
    /// 商店界面显示 "Store_show"
    /// </summary>
    public const string PAGE_STORE_SHOW = "Store_show";

    #region 倒计时页面
    /// <summary>
    /// 倒计时提示界面显示 "Timeisup_show"
    /// </summary>
    public const string PAGE_TIMEISUP_SHOW = "Timeisup_show";

    /// <summary>
    /// 倒计时完成界面显示 "Timeout_show"
    /// </summary>
    public const string PAGE_TIMEOUT_SHOW = "Timeout_show";

    #endregion

    /// <summary>
    /// 本地关卡完成界面显示 "Finish_show"
    /// </summary>
    public const string PAGE_FINISH_SHOW = "Finish_show";

    /// <summary>
    /// 联网关卡完成界面显示 "Online_finish_show"
    /// </summary>
    public const string PAGE_ONLINE_FINISH_SHOW = "Online_finish_show";

    /// <summary>
    /// 联网关卡失败界面显示 "Online_failure_show"
    /// </summary>
    public const string PAGE_ONLINE_FAILURE_SHOW = "Online_failure_show";

    /// <summary>
    /// 免提示引导界面显示 "Free_hint_guide_show"
    /// </summary>
    public const string PAGE_FREE_HINT_GUIDE_SHOW = "Free_hint_guide_show";

    /// <summary>
    /// 耗尽体力弹框 "Lose_energy_show"
    /// </summary>
    public const string PAGE_LOSE_ENERGY_SHOW = "Lose_energy_show";

    /// <summary>
    /// 四代机关卡提醒弹框  "Fd4_level_reminder_show"
    /// </summary>
    public const string PAGE_FD4_LEVEL_REMINDER_SHOW = "Fd4_level_reminder_show";

    /// <summary>
    /// 四代机关卡胜利弹框 "Fd4_level_win_show"
    /// </summary>
    public const string PAGE_FD4_LEVEL_WIN_SHOW = "Fd4_level_win_show";

    /// <summary>
    /// 四代机关卡失败弹框 "Fd4_level_fail_show"
    /// </summary>
    public const string PAGE_FD4_LEVEL_FAIL_SHOW = "Fd4_level_fail_show";

    /// <summary>
    /// ios内购浮动按钮曝光量 iap_float_btn_show
    /// </summary>
    public const string PAGE_IAP_FLOAT_BTN_SHOW = "iap_float_btn_show";

    /// <summary>
    /// ios内购引导弹窗曝光量 iap_guide_dialog_show
    /// </summary>
    public const string PAGE_IAP_GUIDE_DIALOG_SHOW = "iap_guide_dialog_show";
}

/// <summary>
/// Parameter names attached to logged events. Renaming watch_video_count or wrong_count changes
/// both the event parameter and the user property, since one string serves both.
/// </summary>
public static class FireBaseParamsName
{
    /// <summary>
    ///  analytics中会自动记录成custom参数这里存放时间差  "total_time_used"
    /// </summary>
    public const string PARAMS_TOTAL_TIME_USED = "total_time_used";

    /// <summary>
    /// 既是日志参数也是userProperty
    /// </summary>
    public const string PARAMS_WATCH_VIDEO_COUNT = "watch_video_count";

    /// <summary>
    /// 既是日志参数也是userProperty
    /// </summary>
    public const string PARAMS_WRONG_COUNT = "wrong_count";

    /// <summary>
    /// 关卡信息  "level_info"
    /// </summary>
    public const string PARAMS_LEVEL_INFO = "level_info";

    /// <summary>
    /// 留存相关
    /// </summary>
    public const string PARAMS_RETENTION_MODE = "retention_mode";

    public const string PARAMS_INFO = "info";
}

/// <summary>
/// Remote-config keys. A key ending in _on is the switch for the key with the same name without it,
/// e.g. evt_fb_hsi_on for evt_fb_hsi.
/// </summary>
public static class FirebaseRemoteKeys
{

    #region 玩法相关


    /// <summary>
    /// 关卡结束log开关
    /// </summary>
    public const string KEY_FB_LEVEL_FINISH_LOG_ENABLE = "evt_fb_lfz_on";

    /// <summary>
    /// 关卡结束fb Log
    /// </summary>
    public const string KEY_FB_LEVEL_FINISH_VALUE = "evt_fb_lfz";
    #endregion

    #region ==> FB

    /// <summary>
    /// 登录log开关
    /// </summary>
    public const string KEY_LOGIN_FB_LOG_ENABLE = "evt_fb_hsi_on";

    /// <summary>
    /// 登录fb log
    /// </summary>
    public const string KEY_LOGIN_FB_VALUE = "evt_fb_hsi";

    /// <summary>
    /// video观看log开关
    /// </summary>
    public const string KEY_FB_VIDEO_AD_ENABLE = "evt_fb_fvi_on";

    /// <summary>
    /// Switch for KEY_FB_VIDEO_AD_VALUE2; the rv1 in both strings ties the pair together.
    /// </summary>
    public const string KEY_FB_VIDEO_AD_ENABLE2 = "evt_fb_rv1_on";

    /// <summary>
    /// Switch for KEY_FB_VIDEO_AD_VALUE3, matched through rv2.
    /// </summary>
    public const string KEY_FB_VIDEO_AD_ENABLE3 = "evt_fb_rv2_on";

    /// <summary>
    /// video观看log
    /// </summary>
    public const string KEY_FB_VIDEO_AD_VALUE = "evt_fb_fvi";

    public const string KEY_FB_VIDEO_AD_VALUE2 = "evt_fb_rv1";

    public const string KEY_FB_VIDEO_AD_VALUE3 = "evt_fb_rv2";


    /// <summary>
    /// 登录fb次数log开关
    /// </summary>
    public const string KEY_LOGIN_COUNT_FB_LOG_ENABLE = "evt_fb_hsv_on";

    /// <summary>
    /// 登录fb次数log
    /// </summary>
    public const string KEY_LOGIN_COUNT_FB_VALUE = "evt_fb_hsv";

    /// <summary>
    /// rate us log 开关
    /// </summary>
    public const string KEY_FB_RATEUS_ENABLE = "evt_fb_ruf_on";

    #endregion

    #region ==> Adwords

    /// <summary>
    /// 关卡结束adwords Log
    /// </summary>
    public const string KEY_ADWORDS_LEVEL_FINISH_VALUE = "evt_aw_lfz";

    /// <summary>
    /// video观看log,自定义Log(adwords)
    /// </summary>
    public const string KEY_ADWORDS_VIDEO_AD_VALUE = "evt_aw_fvi";

    /// <summary>
    /// None of the Adwords values has an _on key of its own in this class.
    /// </summary>
    public const string KEY_ADWORDS_VIDEO_AD_VALUE2 = "evt_aw_rv1";

    public const string KEY_ADWORDS_VIDEO_AD_VALUE3 = "evt_aw_rv2";

    /// <summary>
    /// 登录fb log (adwords)
    /// </summary>
    public const string KEY_ADWORDS_LOGIN_VALUE = "evt_aw_hsi";

    /// <summary>
    /// 登录fb次数log(adwords)
    /// </summary>
    public const string KEY_ADWORDS_LOGIN_COUNT_VALUE = "evt_aw_hsv";

    #endregion
}
