/*
 * Drives the in-level bottom bar: a countdown that ticks each frame while not paused, a row of
 * found-difference slots, and a button that grants extra time. Update lowers timeLeft and calls
 * UpdateTimer. UpdateTimer redraws the progress mask, digits and clock hands, steps timeState
 * through its warning stages, and fires OnTimeout once when time runs out. SetDifferencesCount
 * builds the slots and Bingo fills them in order while scrolling the list. Wrong, OnAddTime and
 * the ad events change the time, and addedTime records every extension so elapsed time stays
 * correct. initConfig resets the per-run state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BottomBar : MonoBehaviour
{
    public Action OnTimeoutAction { get; set; }

    /// <summary>
    /// Level length in seconds. It is read from config in initConfig, can be replaced by
    /// SetTotalTime, and is the divisor for the progress fraction.
    /// </summary>
    float TIME_TOTAL;
    /// <summary>
    /// Seconds that Wrong removes for each wrong tap.
    /// </summary>
    float TIME_DECREASE_ON_WRONG;
    /// <summary>
    /// Sum of all time granted after the start, so GetElapsedTime can subtract timeLeft from the
    /// extended total.
    /// </summary>
    float addedTime;
    const float TIME_LEFT_TO_WARNING = 30f;
    const float TIME_LEFT_TO_WARNING_SOUND = 11f;
    const float WARNING_SOUND_INTERVAL = 2f;
    /// <summary>
    /// The more-time button becomes eligible once timeLeft falls to this many seconds.
    /// </summary>
    const float TIME_LEFT_TO_SHOW_AD = 51f;
    public const float ADD_TIME_IN_GAME = 60f;
    public const float ADD_TIME_ON_FAIL = 60f;
    [SerializeField] Canvas canvas;
    [SerializeField] HorizontalLayoutGroup list;
    [SerializeField] GameObject listItemPrefab;
    [SerializeField] Image clock;
    [SerializeField] Image clockPointer;
    [SerializeField] RotationPivot clockPointerPivot;
    [SerializeField] RotationPivot clockPointerPivotMin;
    [SerializeField] Text foundCount;
    [SerializeField] Text digitTime;
    [SerializeField] RectTransform progressMask;
    [SerializeField] Image progress;
    [SerializeField] float progressMaxSize;
    [SerializeField] Image warningBg;
    [SerializeField] Sprite[] progressImgs;
    [SerializeField] GameObject moreTime;
    [SerializeField] ScrollRect scrollView;
    [SerializeField] RectTransform scrollViewContent;

    [SerializeField] Mask viewportMask;
    [SerializeField] HorizontalLayoutGroup listView;

    [Header("OnlineBattle")]
    [SerializeField] public BattlePerformer battleFrame;

    int differencesCount;
    int bingoCount;
    DifferencesListItem[] differencesItems;
    float timeLeft;
    /// <summary>
    /// Warning stage: 0 is normal, 1 means time just dropped to 30 s or less, 2 means red digits
    /// and the shaking clock are applied, and 3 means the red flash loops from 11 s on. Each stage
    /// is entered once per run, and OnAddTime and initConfig return it to 0.
    /// </summary>
    int timeState;
    bool isOver;
    /// <summary>
    /// Counts down on every UpdateTimer call. The countdown sound plays only on calls where it
    /// holds its full interval, which gives one tick about every 2 s.
    /// </summary>
    float countDownTimer = WARNING_SOUND_INTERVAL;
    bool isPause;
    bool isShowMoreTime;
    bool isRewarded;
    /// <summary>
    /// Set by the first more-time click and cleared by neither initConfig nor OnAddTime, so the
    /// button grants time at most once per component.
    /// </summary>
    bool isClickVideoBtn;
    Color digitTimeColor;
    /// <summary>
    /// Layout spacing captured in Start. Each difference past the fifth widens the scroll content
    /// by this much.
    /// </summary>
    float perDiffWidthExtra;
    Sequence warningBySequence;
    Sequence clockAnimSequence;

    /// <summary>
    /// Called from Awake and Reset. It reloads the level time and penalty from config and clears
    /// the per-run flags, including isShowMoreTime so the more-time button can appear again.
    /// </summary>
    void initConfig() {
        TIME_TOTAL = ConfigController.GetLevelTime();
        TIME_DECREASE_ON_WRONG = UserStrategy.GetPunishTime();
        timeLeft = TIME_TOTAL;
        addedTime = 0f;
        timeState = 0;
        isOver = false;
        countDownTimer = WARNING_SOUND_INTERVAL;
        isPause = false;
        isShowMoreTime = false;
    }

    void Awake() {
        initConfig();
    }

    void Start()
    {
        // Original digit color, which ResetTimerUI restores after the warning red.
        digitTimeColor = digitTime.color;
        perDiffWidthExtra = listView.spacing;
        RegEvents();
    }

    void OnDestroy()
    {
        UnRegEvents();
    }

    void Update()
    {
        if (isPause) {
            return;
        }
        // Wrong can push timeLeft below zero between frames, and clamping here keeps the shown
        // time and the percentage at zero rather than negative.
        timeLeft -= Time.deltaTime;
        if (timeLeft < 0f) {
            timeLeft = 0f;
        }
        UpdateTimer();
    }

    /// <summary>
    /// Overrides the configured length and restarts the countdown at full, with the progress mask
    /// at full width. Warning visuals, countDownTimer and isShowMoreTime are left as they are.
    /// </summary>
    public void SetTotalTime(float totalTime) {
        TIME_TOTAL = totalTime;
        timeLeft = TIME_TOTAL;
        addedTime = 0f;
        timeState = 0;
        isOver = false;
        progressMask.sizeDelta = new Vector2(progressMaxSize, progressMask.sizeDelta.y);
    }

    /// <summary>
    /// Truncated to whole seconds, added time counted. For example, 90 total with 12.7 left gives 77.
    /// </summary>
    public int GetElapsedTime() {
        return (int)(TIME_TOTAL + addedTime - timeLeft);
    }

    public float GetTimeLeft() {
        return timeLeft;
    }

    /// <summary>
    /// Grants a 10 s grace only if 5 s or less remain when the ad closes; with 7 s left nothing
    /// changes. addedTime grows by the same amount so elapsed time stays right.
    /// </summary>
    public void UpdateTimeAfterVideoClose()
    {
        if(timeLeft <= 5f)
        {
            timeLeft += 10f;
            addedTime += 10f;
        }
    }

    /// <summary>
    /// Order matters: the content width and the counter use differencesCount, then the slots are
    /// instantiated, then the one-time scroll hint may run.
    /// </summary>
    public void SetDifferencesCount(int count)
    {
        differencesCount = count;

        SetScrollViewContentWidth();
        
        UpdateFoundCount();

        GenDiffListItems();

        ScrollForTheFirstTime();
    }

    void GenDiffListItems()
    {
        differencesItems = new DifferencesListItem[differencesCount];
        for (var i = 0; i < differencesCount; i++)
        {
            var go = GameObject.Instantiate(listItemPrefab, list.transform);
            var item = go.GetComponent<DifferencesListItem>();
            differencesItems[i] = item;
        }
    }

    /// <summary>
    /// Five slots fit without scrolling; with 8 differences the content grows by 3 × spacing. It
    /// uses perDiffWidthExtra from Start, so a call before Start adds nothing, and each call widens
    /// from the current size.
    /// </summary>
    void SetScrollViewContentWidth()
    {
        if (differencesCount > 5)
        {
            var width = (differencesCount - 5) * perDiffWidthExtra;
            scrollViewContent.sizeDelta = new Vector2(scrollViewContent.sizeDelta.x + width, scrollViewContent.sizeDelta.y);
        }
    }

    /// <summary>
    /// Fills slots strictly in order, not by which difference was found. Once every slot is filled
    /// it returns null and changes nothing. The scroll is scheduled 1.8 s later on Timer, with this
    /// component as owner.
    /// </summary>
    public DifferencesListItem Bingo(Sprite clueSprite = null, float? delay = null)
    {
        if (bingoCount >= differencesCount)
        {
            return null;
        }

        bingoCount++;

        var item = differencesItems[bingoCount - 1];
        item.Bingo(clueSprite, delay);

        Timer.Schedule(1.8f, () => {
            ScrollIfNeeded();
        }, this);

        UpdateFoundCount();

        return item;
    }

    void UpdateFoundCount()
    {
        foundCount.text = string.Format("({0}/{1})", bingoCount, differencesCount);
    }

    void ScrollIfNeeded()
    {
        if (bingoCount >= 5)
        {
            // Example with 12 differences: portion = (5 + 2) / 12 ≈ 0.583. With 7 found,
            // bingoCount / 5 is integer division giving 1, so the target is ≈ 0.583; with 10 found
            // the target is ≈ 1.17.
            var portion = (5 + differencesCount % 5f) / differencesCount;
            var destinationValue = (bingoCount / 5) * portion;
            scrollView.DOHorizontalNormalizedPos(destinationValue, 0.2f);
        }
        else
        {
            // With fewer than five found, the list goes back to its left end.
            scrollView.DOHorizontalNormalizedPos(0f, 0.2f);
        }
    }

    void ScrollForTheFirstTime()
    {
        // A stored flag limits this demo scroll to the first time a level has more than five
        // differences. After 2 s it overshoots to the right, then swings back left past the start.
        if (differencesCount > 5 && !CPlayerPrefs.GetBool("bottom_bar_diff_list_scroll_guide", false))
        {
            CPlayerPrefs.SetBool("bottom_bar_diff_list_scroll_guide", true);

            DOTween.Sequence().AppendInterval(2).Append(
                scrollView.DOHorizontalNormalizedPos(1.5f, 0.6f)
            ).AppendInterval(1.5f).Append(
                scrollView.DOHorizontalNormalizedPos(-0.2f, 0.35f)
            );
        }
    }

    /// <summary>
    /// Has no effect after timeout. Otherwise it can drive timeLeft negative, which Update clamps
    /// and UpdateTimer then treats as a timeout.
    /// </summary>
    public void Wrong()
    {
        if(isOver) return;
        timeLeft -= TIME_DECREASE_ON_WRONG;
    }

    public void UpdateTimer()
    {
        if (isOver)
        {
            return;
        }

        // Fraction of the configured total that is left. It can exceed 1 after added time, since
        // TIME_TOTAL does not grow, which widens the mask past progressMaxSize.
        float percentage = timeLeft/TIME_TOTAL;
        if (percentage <= 0) {
            digitTime.text = Utils.TimeUtil.TimeFormatInMinSec(0);
            OnTimeout();
        }
        else {
            // Progress
            var size = progressMask.sizeDelta;
            progressMask.sizeDelta = new Vector2(progressMaxSize * percentage, size.y);

            digitTime.text = Utils.TimeUtil.TimeFormatInMinSec((int)timeLeft);

            // Clock Pointer

            if (timeLeft < 60f) {
                // percentage × TIME_TOTAL equals timeLeft. Under a minute the hand angle is
                // therefore 360 × timeLeft, and from a minute up it moves 6° per second left; the
                // minute hand turns 360° over the whole fraction.
                clockPointerPivot.SetRotation(Quaternion.Euler(0f, 0f, 360f * percentage * TIME_TOTAL));
            } else {
                clockPointerPivot.SetRotation(Quaternion.Euler(0f, 0f, 360f * percentage * TIME_TOTAL / 60));    
            }
            clockPointerPivotMin.SetRotation(Quaternion.Euler(0f, 0f, 360f * percentage));


            // Others
            if (timeState == 0 && timeLeft <= TIME_LEFT_TO_WARNING) {
                timeState = 1;
            }
        }

        // Runs once per run. It switches to the warning bar sprite and red digits, starts the
        // endless clock shake and one non-looping flash, then moves to stage 2.
        if (timeState == 1) {
            if (progress) {
                progress.sprite = progressImgs[1];
            }
            Color timerColor = default(Color);
            ColorUtility.TryParseHtmlString("#C1281B", out timerColor);
            digitTime.color = timerColor;
            PlayTimerAnimation();
            PlayWarningAnimation(false);
            timeState = 2;
        }

        // From 11 s on, the flash restarts as an endless loop.
        if(timeState == 2 && timeLeft <= TIME_LEFT_TO_WARNING_SOUND) {
            PlayWarningAnimation(true);
            timeState = 3;
        }
        // Called on every UpdateTimer pass regardless of stage, so countDownTimer keeps cycling.
        PlayWarningSound();

        // Checked on every pass; ShowMoreTimeVideoButton guards itself with isShowMoreTime.
        if (timeLeft <= TIME_LEFT_TO_SHOW_AD) {
            ShowMoreTimeVideoButton();
        }
    }

    public void PlayWarningSound()
    {
        // The sound plays only on calls where countDownTimer still holds its full 2 s value, which
        // is the first call after each reset.
        if(timeLeft <= TIME_LEFT_TO_WARNING_SOUND && timeLeft >= 0 && countDownTimer >= WARNING_SOUND_INTERVAL)
        {
            SoundManager.CountDownSound();
        }
        countDownTimer -= Time.deltaTime;
        if(countDownTimer <= 0f)
        {
            countDownTimer = WARNING_SOUND_INTERVAL;
        }
    }

    public void PlayTimerAnimation() {
        // Loops forever until StopTimerAnimation kills it.
        clockAnimSequence = DOTween.Sequence().Append(
            clock.transform.DOShakePosition(0.3f, new Vector3(2.5f, 0f, 0f), 10, 90f)
        ).Join(
            clock.transform.DOShakeRotation(0.3f, new Vector3(0f, 0f, 20f), 10, 90f, true)
        ).SetLoops(-1);
    }

    public void StopTimerAnimation() {
        clockAnimSequence.Kill(false);
    }

    public void PlayWarningAnimation(bool isLoop) {
        warningBg.gameObject.SetActive(true);
        UnityUtil.SetAlpha(warningBg, 0f);

        // One cycle fades in to 0.65 alpha and back out, 2 s in all. Each call replaces the stored
        // sequence, so StopWarningAnimation kills only the latest one.
        warningBySequence = DOTween.Sequence()
            .Append(
                warningBg.DOFade(0.65f, 0.6f).SetEase(Ease.OutCubic)
            ).AppendInterval(
                0.4f
            ).Append(
                warningBg.DOFade(0f, 0.6f).SetEase(Ease.OutCubic)
            ).AppendInterval(
                0.4f
            )
        ;

        if (isLoop) {
            warningBySequence.SetLoops(-1);
        }
    }

    public void StopWarningAnimation() {
        warningBg.gameObject.SetActive(false);
        warningBySequence.Kill(false);
    }

    public void Clear() {
        // Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
        // and indexing by i reaches every child.
        for(var i = 0; i < list.transform.childCount; i++)
        {
            Destroy(list.transform.GetChild(i).gameObject);
        }
        bingoCount = 0;
    }

    /// <summary>
    /// isOver is set first so UpdateTimer and Wrong stop acting. The callback runs before the
    /// warning UI stops and before the global timeout event.
    /// </summary>
    public void OnTimeout() {
        isOver = true;

        if (OnTimeoutAction != null) {
            OnTimeoutAction();
        }

        StopWarningAnimation();
        GameEvents.GameTimeoutEvent.Invoke();
    }

    public void OnWin()
    {
        isPause = true;
    }

    public void OnFail()
    {
        isPause = true;
    }

    public void Pause()
    {
        isPause = true;
    }

    public void Resume()
    {
        isPause = false;
    }

    public void Reset() {
        initConfig();
        ResetTimerUI();
    }

    /// <summary>
    /// Restarts a timed-out or paused countdown and returns the warning stage to 0, so the 30 s and
    /// 11 s warnings can fire again if time drops back. isShowMoreTime is kept, so the button does
    /// not reappear in this run.
    /// </summary>
    public void OnAddTime(float extraTime) {
        timeLeft += extraTime;
        addedTime += extraTime;
        isOver = false;
        countDownTimer = WARNING_SOUND_INTERVAL;
        isPause = false;
        timeState = 0;
        ResetTimerUI();
    }

    void ResetTimerUI() {
        StopTimerAnimation();
        StopWarningAnimation();
        if (progress) {
            progress.sprite = progressImgs[0];
        }

        digitTime.color = digitTimeColor;
    }

    /// <summary>
    /// Grants ADD_TIME_IN_GAME (60 s) directly and fades the button out; the click latch blocks
    /// repeats.
    /// </summary>
    public void OnMoreTimeButtonClick()
    {
        if(isClickVideoBtn) return;
        isClickVideoBtn = true;
        PlayAddTimeAnim(true, ADD_TIME_IN_GAME);

        FirebaseAnalyticsUtil.recordUserBehavior("Play_adtime_btn_click");
    }
    public void ShowMoreTimeVideoButton()
    {
        // Runs once per timer run (initConfig clears the flag) and not while hearts are infinite.
        // The button is shown only if a rewarded ad is loaded.
        if(isShowMoreTime || WalletManager.Instance.IsHeartsInfinite()) return;
        isShowMoreTime = true;
        if(AppRewardAd.MoreTime.IsLoadedWhenShow())
        {
            moreTime.SetActive(true);
            moreTime.SetGroupAlpha(0);
            moreTime.DoGroupFade(1, 0.2f);
            // Waits 1 s, then wobbles through seven 0.14 s rotations back to upright, and repeats
            // forever, pause included.
            DOTween.Sequence()
            .AppendInterval(1f)
            .Append(moreTime.transform.DOLocalRotate(new Vector3(0f, 0f, -10f), 0.14f))
            .Append(moreTime.transform.DOLocalRotate(new Vector3(0f, 0f, 15f), 0.14f))
            .Append(moreTime.transform.DOLocalRotate(new Vector3(0f, 0f, -24f), 0.14f))
            .Append(moreTime.transform.DOLocalRotate(new Vector3(0f, 0f, 30f), 0.14f))
            .Append(moreTime.transform.DOLocalRotate(new Vector3(0f, 0f, -18f), 0.14f))
            .Append(moreTime.transform.DOLocalRotate(new Vector3(0f, 0f, 12f), 0.14f))
            .Append(moreTime.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.14f))
            .SetLoops(-1);

            FirebaseAnalyticsUtil.recordUserBehavior("Play_adtime_show");
        }
    }

    /// <summary>
    /// With addMoreTime false it only fades the button out.
    /// </summary>
    public void PlayAddTimeAnim(bool addMoreTime, float extraTime)
    {
        moreTime.DoGroupFade(0, 0.2f);

        if(addMoreTime)
        {
            AddTimeAnim.Show(transform, extraTime);
            OnAddTime(extraTime);
        }
    }

    /// <summary>
    /// Subscribed in Start and removed in OnDestroy with the same handlers, so no listener outlives
    /// the component.
    /// </summary>
    void RegEvents()
    {
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
        GameEvents.OpeningOutEvent.AddListener(OnOpeningOut);
    }

    void UnRegEvents()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("moreTimeVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("moreTimeVideoClosed", OnVideoClosed);
        GameEvents.OpeningOutEvent.RemoveListener(OnOpeningOut);
    }

    void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    void OnVideoLoaded(AppEvent evt)
    {
        // Re-enables the button only while it has not been used and no reward from the current
        // video is pending.
        if (!isClickVideoBtn && !isRewarded)
        {
            moreTime.GetComponent<Button>().interactable = true;
        }
    }
    void OnVideoClosed(AppEvent evt)
    {
        isRewarded = false;
    }

    /// <summary>
    /// Turns off the list's viewport clipping until the opening-out event turns it back on.
    /// </summary>
    public void HideMask()
    {
        viewportMask.enabled = false;
    }

    void OnOpeningOut()
    {
        viewportMask.enabled = true;
    }

    public void SetBattleFrame(List<int> diffCountList)
    {
        battleFrame.Init(diffCountList);
    }
}
