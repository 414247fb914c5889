using Facebook.Unity;
using LitJson;
using UnityEngine;
#if USE_FIRE_BASE
using Firebase.Analytics;
#endif

public static class FireBaseEventName
{
	public const string EVENT_LEVEL_FINISH_TEST = "lf";
	/// <summary>
	/// 关卡完成
	/// 参数：{chapter = chapterId, level = levelId, result = 是否胜利, star = 通关时剩余枚数}
	/// </summary>
	public const string EVENT_LEVEL_FINISH = "level_finish";
	
	//启动
	/// <summary>
	/// 开始
	/// </summary>
	public const string EVENT_HOME_START = "Home_start";
	/// <summary>
	/// 点击主界面顶部金币开始
	/// </summary>
	public const string EVENT_HOME_COINS = "Home_head_coins";
	/// <summary>
	/// 点击主界面顶部生命值开始
	/// </summary>
	public const string EVENT_HOME_LIVE = "Home_head_live";
	/// <summary>
	/// 点击主界面顶部设置开始
	/// </summary>
	public const string EVENT_HOME_SETTING = "Home_head_setting";
	/// <summary>
	/// 点击主界面的每日挑战
	/// </summary>
	public const string EVENT_HOME_CHALLENGE = "Home_challenge";
	/// <summary>
	/// 点击主界面联机
	/// </summary>
	public const string EVENT_HOME_ONLINE = "Home_online";
	//主界面
	/// <summary>
	/// 设置界面点击关闭
	/// </summary>
	public const string EVENT_SETTING_CLOSE = "Setting_close";
	/// <summary>
	/// 设置界面点击音效
	/// </summary>
	public const string EVENT_SETTING_SOUND = "Setting_sound";
	/// <summary>
	/// 设置界面点击音乐
	/// </summary>
	public const string EVENT_SETTING_MUSIC = "Setting_music";
	/// <summary>
	/// 设置界面点击反馈
	/// </summary>
	public const string EVENT_SETTING_FEEDBACK = "Setting_feedback";
	/// <summary>
	/// 设置界面点击评分
	/// </summary>
	public const string EVENT_SETTING_RATEUS = "Setting_rateus";
	/// <summary>
	/// 设置界面点击分享
	/// </summary>
	public const string EVENT_SETTING_SHARE = "Setting_share";
	/// <summary>
	/// 点击退出游戏的取消
	/// </summary>
	public const string EVENT_EXIT_NO = "Exit_no";
	/// <summary>
	/// 点击退出游戏的确定
	/// </summary>
	public const string EVENT_EXIT_YES = "Exit_yes";
	/// <summary>
	/// 点击退出游戏的关闭
	/// </summary>
	public const string EVENT_EXIT_CLOSE = "Exit_close";
	/// <summary>
	/// 生命界面点击金币
	/// </summary>
	public const string EVENT_LIVE_EMPTY_COST_1000 = "Live_empty_cost_1000";
	/// <summary>
	/// 生命界面点击视屏
	/// </summary>
	public const string EVENT_LIVE_EMPTY_BTN_CLICK = "Live_empty_btn_click";
	/// <summary>
	/// 生命界面点击关闭
	/// </summary>
	public const string EVENT_LIVE_EMPTY_CLOSE = "Live_empty_close";
	/// <summary>
	/// 生命界面点击关闭
	/// </summary>
	public const string EVENT_LIVE_STATUS_CLOSE = "Live_status_close";
	/// <summary>
	/// 付费界面点击超值礼包购买
	/// </summary>
	public const string EVENT_STORE_SUPERBUNDLE = "Store_superbundle";
	/// <summary>
	/// 付费界面点击0.99美刀
	/// </summary>
	public const string EVENT_STORE_99 = "Store_99";
	/// <summary>
	/// 付费界面点击4.99美刀
	/// </summary>
	public const string EVENT_STORE_499 = "Store_499";
	/// <summary>
	/// 付费界面点击9.99美刀
	/// </summary>
	public const string EVENT_STORE_999 = "Store_999";
	/// <summary>
	/// 付费界面点击19.99美刀
	/// </summary>
	public const string EVENT_STORE_1999 = "Store_1999";
    /// <summary>
    /// 付费界面点击0.99美刀
    /// </summary>
    public const string EVENT_STORE_99_NEW = "Store_99_new";
    /// <summary>
    /// 付费界面点击4.99美刀
    /// </summary>
    public const string EVENT_STORE_499_NEW = "Store_499_new";
    /// <summary>
    /// 付费界面点击9.99美刀
    /// </summary>
    public const string EVENT_STORE_999_NEW = "Store_999_new";
    /// <summary>
    /// 付费界面点击19.99美刀
    /// </summary>
    public const string EVENT_STORE_1999_NEW = "Store_1999_new";
    /// <summary>
    /// 付费界面点击免费金币
    /// </summary>
    public const string EVENT_STORE_200_BTN_CLICK = "Store_200_btn_click";
	/// <summary>
	/// 付费界面点击关闭
	/// </summary>
	public const string EVENT_STORE_CLOSE = "Store_close";
	//付费
	/// <summary>
	/// 列表界面点击返回
	/// </summary>
	public const string EVENT_LIST_BACK = "List_head_back";
	/// <summary>
	/// 列表界面点击金币
	/// </summary>
	public const string EVENT_LIST_COIN = "List_head_coin";
	/// <summary>
	/// 列表界面点击生命
	/// </summary>
	public const string EVENT_LIST_LIVE = "List_head_live";
	/// <summary>
	/// 列表界面点击选择
	/// </summary>
	public const string EVENT_LIST_ITEM_CLICK = "List_click";
	/// <summary>
	/// 章节界面点击返回
	/// </summary>
	public const string EVENT_CHAPTER_HEAD_BACK = "Chapter_head_back";
	/// <summary>
	/// 章节界面点击金币
	/// </summary>
	public const string EVENT_CHAPTER_HEAD_COIN = "Chapter_head_coin";
	/// <summary>
	/// 章节界面点击生命
	/// </summary>
	public const string EVENT_CHAPTER_HEAD_LIVE = "Chapter_head_live";
	/// <summary>
	/// 章节界面点击选择
	/// </summary>
	public const string EVENT_CHAPTER_ITEM_CLICK = "Chapter_click";
	/// <summary>
	/// 章节界面点击继续
	/// </summary>
	public const string EVENT_CHAPTER_CONTINE = "Chapter_contine";
	/// <summary>
	/// 章节完成
	/// </summary>
	public const string EVENT_CHAPTER_FINISH = "Chapter_finish";
	//选择关卡
	/// <summary>
	/// 暂停界面点击选择关卡
	/// </summary>
	public const string EVENT_PAUSE_LIST = "Pause_list";
	/// <summary>
	/// 暂停界面点击回到主界面
	/// </summary>
	public const string EVENT_PAUSE_HOME = "Pause_home";
	/// <summary>
	/// 暂停界面点击ContinuePlaying
	/// </summary>
	public const string EVENT_PAUSE_PLAY = "Pause_play";
	/// <summary>
	/// 暂停界面点击SOUND
	/// </summary>
	public const string EVENT_PAUSE_SOUND = "Pause_sound";
	/// <summary>
	/// 暂停界面点击MUSIC
	/// </summary>
	public const string EVENT_PAUSE_MUSIC = "Pause_music";
	/// <summary>
	/// 暂停界面点击close
	/// </summary>
	public const string EVENT_PAUSE_CLOSE = "Pause_close";
	/// <summary>
	/// rate 界面点击SUBMIT
	/// </summary>
	public const string EVENT_RATE_US_SUBMIT = "Rate_us_submit";
	/// <summary>
	/// rate 界面点击no thanks
	/// </summary>
	public const string EVENT_RATE_US_NO_THXS = "Rate_us_no_thxs";
	/// <summary>
	/// rate 界面点击close
	/// </summary>
	public const string EVENT_RATE_US_CLOSE = "Rate_us_close";
	//评价
	/// <summary>
	/// 生命不足界面点击退出
	/// </summary>
	public const string EVENT_LOSE_LIVE_QUIT = "Lose_live_quit";
	/// <summary>
	/// 生命不足界面点击取消
	/// </summary>
	public const string EVENT_LOSE_LIVE_CANCEL = "Lose_live_cancel";
	/// <summary>
	/// 生命不足界面点击close
	/// </summary>
	public const string EVENT_LOSE_LIVE_CLOSE = "Lose_live_close";
	//游戏界面
	/// <summary>
	/// 游戏界面点击金币
	/// </summary>
	public const string EVENT_PLAY_COINS = "Play_coins";
	/// <summary>
	/// 游戏界面点击正确答案
	/// </summary>
	public const string EVENT_PLAY_TAP_OK = "Play_tap_ok";
	/// <summary>
	/// 游戏界面点击错误答案
	/// </summary>
	public const string EVENT_PLAY_TAP_ERROR = "Play_tap_error";
	/// <summary>
	/// 游戏界面点击有广告的
	/// </summary>
	public const string EVENT_PLAY_HINT_ADFILL = "Play_hint_adfill";
	/// <summary>
	/// 游戏界面点击无广告的
	/// </summary>
	public const string EVENT_PLAY_HINT_ADUNFILL = "Play_hint_adunfill";
	/// <summary>
	/// 游戏界面点击免费的
	/// </summary>
	public const string EVENT_PLAY_HINT_FREE = "Play_hint_free";
	/// <summary>
	/// 游戏界面点击金币的
	/// </summary>
	public const string EVENT_PLAY_HINT_COIN = "Play_hint_coin";
	/// <summary>
	/// 提示动效-有广告
	/// </summary>
	public const string EVENT_PLAY_FREE_HINT_ADFILL = "Play_freehint_adfill";
	/// <summary>
	/// 提示动效-无广告
	/// </summary>
	public const string EVENT_PLAY_FREE_HINT_ADUNFILL = "Play_freehint_adunfill";
	/// <summary>
	/// 游戏界面点击watch
	/// </summary>
	public const string EVENT_PLAY_FREE_HINT_GUIDE_WATCH = "Play_freehint_guide_watch";
	/// <summary>
	/// 游戏界面点击close
	/// </summary>
	public const string EVENT_PLAY_FREE_HINT_GUIDE_CLOSE = "Play_freehint_guide_close";
	/// <summary>
	/// 游戏界面额外挑战时间展示
	/// </summary>
	public const string EVENT_PLAY_ADTIME_SHOW = "Play_adtime_show";
	/// <summary>
	/// 游戏界面额外挑战时间领取点击
	/// </summary>
	public const string EVENT_PLAY_ADTIME_BTN_CLICK = "Play_adtime_btn_click";
	/// <summary>
	/// 游戏暂停
	/// </summary>
	public const string EVENT_PLAY_PAUSE = "Play_pause";
	/// <summary>
	/// 游戏结束界面点击返回章节列表
	/// </summary>
	public const string EVENT_FINISH_LIST_CLICK = "Finish_list_click";
	/// <summary>
	/// 游戏结束界面点击下一关
	/// </summary>
	public const string EVENT_FINISH_NEXT_CLICK = "Finish_next_click";
	/// <summary>
	/// 游戏结束界面点击返回章节列表
	/// </summary>
	public const string EVENT_FINISH_HEAD_BACK = "Finish_head_back";
	/// <summary>
	/// 游戏结束界面点击金币
	/// </summary>
	public const string EVENT_FINISH_HEAD_COIN = "Finish_head_coin";
	/// <summary>
	/// 游戏结束界面点击生命
	/// </summary>
	public const string EVENT_FINISH_HEAD_LIVE = "Finish_head_live";
	/// <summary>
	/// 游戏结束界面点击双倍按钮领取
	/// </summary>
	public const string EVENT_FINSH_DOUBLE_CLICK = "Finsh_double_click";
	/// <summary>
	/// 游戏结束界面点击幸运值抽奖
	/// </summary>
	public const string EVENT_FINSH_LUCKYSPIN_CLICK = "Finsh_luckyspin_click";
	/// <summary>
	/// 游戏失败界面点击重试
	/// </summary>
	public const string EVENT_TIMEISUP_RETRY = "Timeisup_retry";
	/// <summary>
	/// 游戏失败界面点击金币
	/// </summary>
	public const string EVENT_TIMEISUP_HEAD_COINS = "Timeisup_head_coins";
	/// <summary>
	/// 游戏失败界面点击生命
	/// </summary>
	public const string EVENT_TIMEISUP_HEAD_LIVE = "Timeisup_head_live";
	/// <summary>
	/// 游戏失败界面点击返回
	/// </summary>
	public const string EVENT_TIMEISUP_HEAD_BACK = "Timeisup_head_back";
	//游戏结束界面
	/// <summary>
	/// 联机暂停点击
	/// </summary>
	public const string EVENT_ONLINE_PAUSE = "Online_pause";
	/// <summary>
	/// 联机界面点击金币图片
	/// </summary>
	public const string EVENT_ONLINE_COINS = "Online_coins";
	/// <summary>
	/// 联机界面点击正确答案
	/// </summary>
	public const string EVENT_ONLINE_TAP_OK = "Online_tap_ok";
	/// <summary>
	/// 联机界面点击错误答案
	/// </summary>
	public const string EVENT_ONLINE_TAP_ERROR = "Online_tap_error";
	/// <summary>
	/// 联机界面点击提示有广告
	/// </summary>
	public const string EVENT_ONLINE_HINT_ADFILL = "Online_hint_adfill";
	/// <summary>
	/// 联机界面点击提示无广告
	/// </summary>
	public const string EVENT_ONLINE_HINT_ADUNFILL = "Online_hint_adunfill";
	/// <summary>
	/// 联机界面点击提示免费
	/// </summary>
	public const string EVENT_ONLINE_HINT_FREE = "Online_hint_free";
	/// <summary>
	/// 联机界面点击提示金币
	/// </summary>
	public const string EVENT_ONLINE_HINT_COIN = "Online_hint_coin";
	/// <summary>
	/// 联机游戏结束界面点击continue按钮继续游戏
	/// </summary>
	public const string EVENT_ONLINE_FINISH_CONTINUE = "Online_finish_continue";
	/// <summary>
	/// 联机游戏结束界面点击顶部返回
	/// </summary>
	public const string EVENT_ONLINE_FINISH_HEAD_BACK = "Online_finish_head_back";
	/// <summary>
	/// 联机游戏结束界面点击顶部金币
	/// </summary>
	public const string EVENT_ONLINE_FINISH_HEAD_COIN = "Online_finish_head_coin";
	/// <summary>
	/// 联机游戏结束界面点击顶部生命
	/// </summary>
	public const string EVENT_ONLINE_FINISH_HEAD_LIVE = "Online_finish_head_live";
	/// <summary>
	/// 联机游戏结束界面点击分享
	/// </summary>
	public const string EVENT_ONLINE_FINSH_SHARE = "Online_finish_share";
	/// <summary>
	/// 时间到界面点击关闭
	/// </summary>
	public const string EVENT_TIMEOUT_CLOSE = "Timeout_close";
	/// <summary>
	/// 时间到界面点击金币
	/// </summary>
	public const string EVENT_TIMEOUT_COINS = "Timeout_coins";
	/// <summary>
	/// 时间到广告有广告
	/// </summary>
	public const string EVENT_TIMEOUT_AD_FILL = "Timeout_ad_fill";
	/// <summary>
	/// 时间到广告无广告
	/// </summary>
	public const string EVENT_TIMEOUT_AD_UNFILL = "Timeout_ad_unfill";
	/// <summary>
	/// 幸运值SPIN AGAIN
	/// </summary>
	public const string EVENT_LUCKYSPIN_SPINAGAIN = "Luckyspin_spinagain";
	/// <summary>
	/// 幸运值关闭
	/// </summary>
	public const string EVENT_LUCKYSPIN_CLOSE = "Luckyspin_close";
	/// <summary>
	/// 幸运值ok
	/// </summary>
	public const string EVENT_LUCKYSPIN_OK = "Luckyspin_ok";
	/// <summary>
	/// 过关推荐关卡的展示
	/// </summary>
	public const string EVENT_FINISH_ALL_LEVEL_RECOMM_SHOW = "Finish_all_level_recomm_show";
	/// <summary>
	/// 过关推荐关卡的点击
	/// </summary>
	public const string EVENT_FINISH_ALL_LEVEL_RECOMM_CLICK = "Finish_all_level_recomm_click";
    /// <summary>
    /// 结算界面推荐入口的展示
    /// </summary>
    public const string EVENT_FINISH_RECOMM_SHOW = "Finish_Recomm_show";
    /// <summary>
    /// 结算界面推荐入口的点击
    /// </summary>
    public const string EVENT_FINISH_RECOMM_CLICK = "Finish_Recomm_click";
    /// <summary>
    /// 结算界面直接完成功能到账（提示按钮）
    /// </summary>
    public const string EVENT_FINISH_HINT_AD_PLAY = "Finish_hint_ad_play";
    /// <summary>
    /// 结算界面插屏广告请求播放
    /// </summary>
    public const string EVENT_FINISH_INTERSTITIAL_AD_SHOW = "Finish_interstitial_ad_show";
    /// <summary>
    /// 答题界面插屏广告请求播放
    /// </summary>
    public const string EVENT_RETRY_INTERSTITIAL_AD_SHOW = "Retry_interstitial_ad_show";
	
	/// <summary>
	/// 关卡未通关页面关闭
	/// </summary>
	public const string PAGE_FD4_LEVEL_REMINDER_CLOSE = "Fd4_level_reminder_close";
	
	/// <summary>
	/// 关卡未通关页面开始闯关
	/// </summary>
	public const string PAGE_FD4_LEVEL_REMINDER_PLAY = "Fd4_level_reminder_play";
	
	/// <summary>
	/// 关卡通关页面返回
	/// </summary>
	public const string PAGE_FD4_LEVEL_WIN_BACK = "Fd4_level_win_back";
	
	/// <summary>
	/// 关卡通关页面挑战更高分
	/// </summary>
	public const string PAGE_FD4_LEVEL_WIN_RETRY = "Fd4_level_win_retry";
	
	/// <summary>
	/// 关卡通关页面下一关
	/// </summary>
	public const string PAGE_FD4_LEVEL_WIN_CONTINUE = "Fd4_level_win_continue";
	
	/// <summary>
	/// 关卡通关页面显示答案
	/// </summary>
	public const string PAGE_FD4_LEVEL_WIN_ANSWER = "Fd4_level_win_answer";

	
	/// <summary>
	/// 关卡失败页面返回
	/// </summary>
	public const string PAGE_FD4_LEVEL_FAIL_BACK = "Fd4_level_fail_back";
	
	/// <summary>
	/// 关卡失败页面再试一次
	/// </summary>
	public const string PAGE_FD4_LEVEL_FAIL_RETRY = "Fd4_level_fail_retry";
	
	/// <summary>
	/// 关卡失败页面显示答案
	/// </summary>
	public const string PAGE_FD4_LEVEL_FAIL_ANSWER = "Fd4_level_fail_answer";
	
	/// <summary>
	/// 关卡失败页面放弃
	/// </summary>
	public const string PAGE_FD4_LEVEL_FAIL_GIVEUP = "Fd4_level_fail_giveup";
	
	/// <summary>
	/// 点击内购浮标按钮
	/// </summary>
	public const string EVENT_IAP_FLOAT_BTN_CLICK = "iap_float_btn_clk";
	
	/// <summary>
	/// 关闭内购引导提示
	/// </summary>
	public const string EVENT_IAP_GUIDE_CLOSE = "iap_guide_close";
	
	/// <summary>
	/// 内购引导提示购买
	/// </summary>
	public const string EVENT_IAP_GUIDE_PURCHASE = "iap_guide_purchase";

	/// <summary>
	/// 精力不足出现retry
	/// </summary>
	public const string EVENT_LOSE_ENERGY_RETRY = "Lose_energy_retry";

	/// <summary>
	/// 精力不足出现close
	/// </summary>
	public const string EVENT_LOSE_ENERGY_CLOSE = "Lose_energy_close";

	#region 线索查看
	/// <summary>
	/// 游戏中页面线索展示
	/// </summary>
	public const string EVENT_FIND_CLUE_SHOW = "find_clue_show";
	/// <summary>
	/// 游戏中页面关闭
	/// </summary>
	public const string EVENT_FIND_CLUE_CLOSE = "find_clue_close";
	
	/// <summary>
	/// 游戏中线索查看checking key…  button点击
	/// </summary>
	public const string EVENT_FIND_CLUE_CHECK = "find_clue_check";
	
	/// <summary>
	/// 游戏中线索查看成功、进入插入真相页面
	/// </summary>
	public const string EVENT_FIND_CLUE_CHECK_FINISH = "find_clue_check_finish";
	/// <summary>
	/// 游戏中线索查看成功、关闭页面
	/// </summary>
	public const string EVENT_FIND_CLUE_CLOSE_CHECK = "find_clue_close_check";
	/// <summary>
	/// 游戏中线索查看失败、关闭页面
	/// </summary>
	public const string EVENT_FIND_CLUE_CLOSE_UNCHECK = "find_clue_close_uncheck";

    /// <summary>
    /// 游戏通关页面发生线索校验
    /// </summary>
    public const string EVENT_WIN_NEW_CLUE_CHECK = "winNew_clue_check";

    /// <summary>
    /// 游戏通关页面发生插入真相成功
    /// </summary>
    public const string EVENT_WIN_NEW_FIND_TRUTH = "winNew_find_truth";
    
    /// <summary>
    /// 游戏通关页面线索查看checking key…  button点击
    /// </summary>
    public const string EVENT_TRUTH_CLUE_CHECK = "truth_clue_check";
	/// <summary>
	/// check Again通关返回
	/// </summary>
	public const string EVENT_TRUTH_CHECK_FINISH = "truth_check_finish";
	/// <summary>
	/// 查询中关闭
	/// </summary>
	public const string EVENT_TRUTH_CLOSE_WAIT = "truth_close_wait";
	/// <summary>
	/// 回答成功
	/// </summary>
	public const string EVENT_TRUTH_CLOSE_ANSWER = "truth_close_answer";
	/// <summary>
	/// 回答失败
	/// </summary>
	public const string EVENT_TRUTH_CLOSE_UNANSWER = "truth_close_unanswer";
	#endregion
    
	#region 关卡真相
    /// <summary>
    /// 关卡界面关卡真相Enter点击量
    /// </summary>
    public const string EVENT_LEVEL_TRUTH_ENTER = "level_truth_enter_click";
	/// <summary>
	/// 关卡界面插入真相页面展示量
	/// </summary>
	public const string EVENT_FIND_TRUTH_SHOW = "find_truth_show";
	/// <summary>
	/// 关卡界面插入真相页面关闭
	/// </summary>
	public const string EVENT_FIND_TRUTH_CLOSE = "find_truth_close";
	/// <summary>
	/// 关卡界面插入真相页面查看次数
	/// </summary>
	public const string EVENT_FIND_TRUTH_VIEW = "find_truth_view";
	#endregion
	/// <summary>
	/// 关卡界面broken广告次数统计
	/// </summary>
	public const string EVENT_LEVEL_FINISH_AD_SHOW = "finish_video";
	/// <summary>
	/// 关卡界面wonder play播放视频广告次数
	/// </summary>
	public const string EVENT_AD_SHOW = "reward_video";
	/// <summary>
	/// 每日登录次数
	/// </summary>
	public const string EVENT_LOGIN_COUNT = "home_start";
	/// <summary>
	/// 评分功能 5分激励分享统计
	/// </summary>
	public const string EVENT_RATE_US = "rate_us_5";
}
