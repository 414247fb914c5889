/*
 * Declares string constants meant as keys for stored flags, counters and times, plus a few
 * analytics event names; there is no state or logic, so each literal value, not its constant name,
 * identifies an entry. Most values are fixed lowercase snake-case keys, a few ending in an
 * underscore read as prefixes to which text is appended, and one is a composite format string with
 * a {0} slot.
 */
using UnityEngine;

/// <summary>
/// Every member is const, so its string is copied into each caller at compile time; changing a
/// literal reaches a caller only once that caller is rebuilt.
/// </summary>
public static class PrefKeys
{
    public const string REPORT_FIELDS = "report_fields";
    public const string IS_INFINITE_INK = "is_infinite_ink";
    public const string FEEDBACK_INPUT_NAME = "feedback_input_name";

    /// <summary>
    /// Sound and music have separate quiet flags whose values differ only in the final word.
    /// </summary>
    public const string IS_QUIET_SOUND = "is_quiet_sound";
    public const string IS_QUIET_MUSIC = "is_quiet_music";

    public const string IS_RATE_US = "is_rate_us";


    /// <summary>
    /// The PREF_KEY_ part of a name never appears in a stored value; this key is just "free_ink".
    /// </summary>
    public const string PREF_KEY_FREE_INK = "free_ink";

    /// <summary>
    /// Gift ink and shop free ink each have a use-count key paired with a last-get time key, four
    /// keys in all.
    /// </summary>
    public const string PREF_KEY_USE_GIFT_INK_COUNT = "use_gift_ink_count";
    public const string PREF_KEY_LAST_GET_GIFT_INK_TIME = "last_get_gift_ink_time";

    public const string PREF_KEY_USE_SHOP_FREE_INK_COUNT = "use_shop_free_ink_count";
    public const string PREF_KEY_LAST_GET_SHOP_FREE_INK_TIME = "last_get_shop_free_ink_time";


    //连续未完成关卡的关卡数
    public const string PREF_KEY_LEVEL_FALIURE_TIMES = "level_failure_times";


    /// <summary>
    /// 无提示弹框
    /// </summary>
    public const string PREF_KEY_HINT_REWARD_REMIND_DIALOG_SHOWN = "hint_reward_remind_dialog_shown";

    /// <summary>
    /// 无墨水弹框
    /// </summary>
    public const string PREF_KEY_INK_SUPPLY_REMIND = "ink_supply_remind";

    /// <summary>
    /// Values of the PREF_KEY_SHOWN_ names in this group begin with shown_, while the portal,
    /// challenge and notification keys further down store show_ instead.
    /// </summary>
    public const string PREF_KEY_SHOWN_MORE_INK_GUIDE = "shown_more_ink_guide";
    public const string PREF_KEY_SHOWN_COST_COINS_FOR_HINT = "shown_cost_coins_for_hint";

    public const string PREF_KEY_SHOWN_NAV_BAR_COST_COINS_FOR_HINT = "shown_nav_bar_cost_coins_for_hint";
    
    

    /// <summary>
    /// The stored value reads show_protal_tip, so any lookup must use this literal exactly rather
    /// than text rebuilt from the constant name.
    /// </summary>
    public const string PREF_KEY_SHOWN_PORTAL_TIP = "show_protal_tip";


    /// <summary>
    /// 已经展示过挑战模式前两次的引导
    /// </summary>
    public const string PREF_KEY_SHOWN_CHALLENGE_GUIDE_1 = "show_challenge_guide_1";
    /// <summary>
    /// Flag values put an underscore before the digit, show_challenge_guide_2, whereas count values
    /// put the digit right after guide, show_challenge_guide2_count.
    /// </summary>
    public const string PREF_KEY_SHOWN_CHALLENGE_GUIDE_2 = "show_challenge_guide_2";

    /// <summary>
    /// 该版本引导显示的次数
    /// </summary>
    public const string PREF_KEY_SHOWN_CHALLENGE_GUIDE1_COUNT = "show_challenge_guide1_count";
    /// <summary>
    /// There are three count keys but only two shown flags, so show_challenge_guide3_count has no
    /// matching flag constant in this class.
    /// </summary>
    public const string PREF_KEY_SHOWN_CHALLENGE_GUIDE2_COUNT = "show_challenge_guide2_count";
    public const string PREF_KEY_SHOWN_CHALLENGE_GUIDE3_COUNT = "show_challenge_guide3_count";

    /// <summary>
    /// 已经展示过BonusReward引导
    /// </summary>
    public const string PREF_KEY_IS_GOT_TUTORIA_COIN = "is_got_tutoria_coin";


    public const string PREF_KEY_SHOWN_NOTIFICATIN_GUIDE = "show_notification_guide";  // 标识是否展示过推送的引导
    public const string PREF_KEY_REQUEST_NOTIFICATION = "request_notification";   // 标识是否请求过通知权限

    public const string PREF_KEY_CHALLENGE_NEW_BADGE = "challenge_new_badge";  // 是否显示挑战模式新手引导的气泡
    public const string PREF_KEY_NO_ADS_FIRST_TIME = "no_ads_first_time";      // 首次购买NoAds的时间
    public const string PREF_KEY_NO_ADS_END_TIME = "no_ads_end_time";          // NoAds过期的时间
    public const string PREF_KEY_IS_FIRST_PLAY = "is_first_play";              // 是否为第一局游戏

    //增加技能使用提示
    public const string PREF_KEY_EVER_USED_HINT = "ever_used_hint";    // 是否使用过提示
    public const string PREF_KEY_EVER_SHOW_FREE_COIN_GUIDE = "ever_show_free_coin_guide";        // 气泡提示
    public const string PREF_KEY_EVER_SHOW_ERASER_GUIDE = "ever_show_eraser_guide";       // 气泡提示

    public const string PREF_KEY_IS_FIRST_OPEN_SHOP = "is_first_open_shop";

    public const string PREF_KEY_EVER_SHOW_STICKMAN_GUIDE = "ever_show_stickman_guide";           //加入StickMan新主题 提醒引导

    public const string PREF_KEY_NO_ADS_ENTERY_IN_WIN_PAGE = "no_ads_entery_in_win_page";

    public const string PREF_KEY_NO_ADS_TUTORIAL = "no_ads_tutorial";

    /// <summary>
    /// These three first-time guide flags share the is_show_ prefix and the _guide suffix,
    /// differing only in their middle words.
    /// </summary>
    public const string PREF_KEY_IS_SHOW_FIRST_FAIL_HINT_GUIDE = "is_show_first_fail_hint_guide";
    public const string PREF_KEY_IS_SHOW_NEXT_BTN_GUIDE = "is_show_next_btn_guide";
    public const string PREF_KEY_IS_SHOW_VIDEO_BTN_GUIDE = "is_show_video_btn_guide";

    public const string PREF_KEY_IS_SHOW_BEST_SOLUTION_GUIDE = "is_show_best_solution_guide";

    /// <summary>
    /// The value spells enrty while the constant name spells ENTRY; as with every key here, the
    /// literal is what counts.
    /// </summary>
    public const string PREF_KEY_IS_SHOW_STAGE_ENTRY_GUIDE = "is_show_stage_enrty_guide"; //小人、画笔入口提示
    public const string PREF_KEY_IS_SHOW_STAGE_STICK_UPGRADE_ENTRY_GUIDE = "is_show_stage_stick_upgrade_enrty_guide"; //小人升级入口的新手引导
    public const string PREF_KEY_IS_FIRST_FAIL = "is_first_fail"; //是否第一次fail
    public const string PREF_KEY_IS_SHOW_HINT = "is_show_hint"; //是否显示Hint{有onNext button}

    // 是否领取转盘SkipLevel免费奖励
    public const string PREF_KEY_IS_FREE_SPIN_REWARD_USED = "is_free_spin_reward_used";

    //for analytic
    public const string APPEVENT_REWARD_VIDEO = "appevent_reward_video";
    public const string APPEVENT_HINT = "appevent_hint";
    /// <summary>
    /// Ends with an underscore and so reads as a prefix: appending level 5 gives
    /// "appevent_level_5".
    /// </summary>
    public const string APPEVENT_LEVEL_ = "appevent_level_";


    public const string GUIDE_CHALLENGE_REVIVE_FIRST_TIME = "guide_challenge_revive_first_time";       // 复活引导第一次 
    public const string PREF_KEY_REWARDED_AD_VIEW_COUNT = "rewarded_ad_view_count";                     //广告视频计数

    public const string LAST_SHOW_INTERSTIAL_AD_TIME = "last_show_interstial_ad_time";      //用于remote插屏配置的间隔功能

    /// <summary>
    /// 主题更新 加入超值大礼包 用于记录最后一次金币领取时间
    /// </summary>
    public const string LAST_GET_SUPERIOR_BUNDLE_COIN_TIME = "get_superior_bundle_coin_time";

    /// <summary>
    /// 主题更新 加入超值大礼包 用于记录出现入口的次数
    /// </summary>
    public const string SHOW_SUPERIOR_BUNDLE_ENTRY_COUNT = "show_superior_bundle_entry_count";

    /// <summary>
    /// 免费coin包过期时间
    /// </summary>
    public const string PREF_KEY_FREE_COINS_END_TIME = "free_coins_end_time";

    /// <summary>
    /// 记录挑战模式某种模式下最大得分
    /// </summary>
    public const string CHALLENGE_MAX_SCORE_ = "challenge_max_score_";

    /// <summary>
    /// 超值包过期时间
    /// </summary>
    public const string PREF_KEY_SUPER_BUNDLE_END_TIME = "super_bundle_end_time";


    /// <summary>
    /// 小人新手指引 是否需要显示
    /// </summary>
    public const string IS_SHOW_STICK_GUIDE = "is_show_stick_guide";

    /// <summary>
    /// 加入Theme Stick的升级主题功能 控制引导显示的
    /// </summary>
    public const string IS_SHOW_DREAM_GUIDE = "is_show_dream_guide";

    /// <summary>
    /// 是否新手指引可以显示
    /// </summary>
    public const string IS_SHOW_STAGE_UPGRADE_GUIDE = "is_show_stage_upgrade_guide";
    public const string IS_SHOW_STICKMAN_UPGRADE_GUIDE = "is_show_stickman_upgrade_guide";
    public const string STAGE_UPGRADE_GUIDE_LEVELS = "stage_upgrade_guide_levels";

    // 控制WPTips是否要显示
    public const string IS_SHOW_WP_STAGE_UPGRADE_GUIDE = "is_show_wp_stage_upgrade_guide";


    /// <summary>
    /// 关卡开始时间戳
    /// </summary>
    public const string LEVEL_START_TIME = "level_start_time";


    /// <summary>
    /// 升级主题之 用于存储主题笔，小人升级的相关值
    /// </summary>
    public const string PREF_KEY_STAGE_ITEM_LEVEL = "stage_item_level";
    /// <summary>
    /// Item, stickman and stage levels, plus the selected stickman's level and id, each get one
    /// fixed key; per-stickman unlocks use the format key below instead.
    /// </summary>
    public const string PREF_KEY_STAGE_STICKMAN_LEVEL = "stage_stickman_level";
    public const string PREF_KEY_STAGE_LEVEL = "stage_level";
    public const string PREF_KEY_STAGE_SELECTED_STICKMAN_LEVEL = "stage_selected_stickman_level";
    public const string PREF_KEY_STAGE_SELECTED_STICKMAN_ID = "stage_selected_stickman_id";
    /// <summary>
    /// A composite format string: string.Format(PREF_KEY_STAGE_UNLOCKED_STICKMAN_FORMAT_ID, 3)
    /// yields "stage_unlocked_stickman_3", so each stickman id gets its own key; used without
    /// formatting, the braces stay in the key.
    /// </summary>
    public const string PREF_KEY_STAGE_UNLOCKED_STICKMAN_FORMAT_ID = "stage_unlocked_stickman_{0}";


    /// <summary>
    /// 是否是第一次出待回归弹框 标识
    /// </summary>
    public const string PREF_KEY_WELCOME_BACK_FIRST_TIME = "welcome_back_first_time";
    /// <summary>
    /// 展示待回归弹框的次数
    /// </summary>
    public const string PREF_KEY_WELCOME_BACK_SHOW_TIME = "welcome_back_show_time";


    /// <summary>
    /// 上次展示小猪福利的时间
    /// </summary>
    public const string PREF_LAST_FLOAT_PIG_SHOW_TIME = "float_pig_show_time";

    /// <summary>
    /// 免费领取coins的次数
    /// </summary>
    public const string PREF_FREE_BOOST_TIMES = "free_boost_times";


    /// <summary>
    /// The double-coins enable flag and its start time are separate keys sharing the
    /// double_coins_func_ prefix.
    /// </summary>
    public const string PREF_DOUBLE_COINS_FUNC_ENABLE = "double_coins_func_enable";
    public const string PREF_DOUBLE_COINS_FUNC_START_TIME = "double_coins_func_start_time";

    public const string IS_SHOW_BOOST_REWARD_GUIDE = "is_show_boost_reward_guide";

    public const string IS_GOT_FREE_DOUBLE_COINS = "is_got_free_double_coins";



    /// <summary>
    /// 免费猪的次数
    /// </summary>
    public const string FREE_FLOAT_PIG_COUNT = "free_float_pig_count";

    /// <summary>
    /// 免费跳关的次数
    /// </summary>
    public const string FREE_SKIP_LEVEL_COUNT = "free_skip_level_count";

    /// <summary>
    /// 体力的相关参数
    /// </summary>
    public const string ENERGY_VOLUME = "energy_volume";
    /// <summary>
    /// The three energy keys share the energy_ prefix: the volume, the next restore time and the
    /// last restored time.
    /// </summary>
    public const string ENERGY_RESTORE_NEXT_TIME = "energy_restore_next_time";
    public const string ENERGY_RESTORED_TIME = "energy_restored_time";


    /// <summary>
    /// 当前岛屿
    /// </summary>
    public const string CURRENT_ISLAND = "current_island";

    /// <summary>
    /// 完成任务关卡的order
    /// </summary>
    public const string COMPLETED_TASK_ORDER = "completed_task_order";

    /// <summary>
    /// BottomBar的难度列表出现翻滚的引导标识
    /// </summary>
    public const string BOTTOM_BAR_DIFF_LIST_SCROLL_GUIDE = "bottom_bar_diff_list_scroll_guide";

    /// <summary>
    /// challenge模式中的最高分标识
    /// </summary>
    public const string CHALLENGE_DIMINISHIN_SCORE = "challenge_Diminishin_score";

    /// <summary>
    /// This value is all lowercase, while its sibling challenge_Diminishin_score has a capital D
    /// and is the only mixed-case value here; C# string equality is case sensitive by default, so
    /// both must be used exactly as written. Both stand apart from the challenge_max_score_ prefix
    /// key.
    /// </summary>
    public const string CHALLENGE_TIMING_SCORE = "challenge_timing_score";


    /// <summary>
    /// challenge的弹框中每天奖励的总数
    /// </summary>
    public const string CHALLENGE_REWARD_COUNT = "challenge_reward_count";

    /// <summary>
    /// challenge的弹框中礼物奖励领取的时间
    /// </summary>
    public const string CHALLENGE_REWARD_TIME = "challenge_reward_time";


    public const string LIVES_FILL_UP_FIRST_TIME = "lives_fill_up_first_time";


}
