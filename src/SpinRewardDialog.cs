/*
 * Runs a lucky-spin reward dialog: shuffled prizes from RewardManager fill SpinRewardItem cells
 * around an empty center cell, and a highlight steps around them until it stops on a
 * weighted-random target. Show builds the cells, freezes game time and starts the first spin.
 * Update drives the stepping on real time, and OnSpinStopped schedules GetReward, which grants
 * coins or hearts and then lets AfterGetReward offer another spin, show the OK button or close. A
 * second spin goes through a rewarded video: OnSpinClicked requests it, OnVideoReward sets a flag,
 * and OnVideoClosed spins again only if that flag was set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class SpinRewardDialog : Dialog<SpinRewardDialogContext>
{
    [SerializeField]
    protected RectTransform dialogContainer;

    [SerializeField] private AnimatedButton spinButton;
    [SerializeField] private Image loadingImage;
    [SerializeField] private Image videoIconImage;
    [SerializeField] private Transform contentTransform;
    [SerializeField] private SpinRewardItem itemPrefab;
    [SerializeField] private AnimatedButton spinOK;

    /// <summary>
    /// Starting delay in seconds between highlight steps; SpinToItem resets switchDuration to it
    /// for each spin.
    /// </summary>
    static float DURATION = 0.08f;
    /// <summary>
    /// Slot in itemValues where the empty center cell is inserted; SelectItem never highlights it.
    /// </summary>
    static int CenterIndex = 4;
    List<SpinRewardItemValue> itemValues;
    List<SpinRewardItem> items;
    float lastTime;

    /// <summary>
    /// Index into items of the highlighted cell; -1 until the first step.
    /// </summary>
    int selectedItemIndex = -1;
    /// <summary>
    /// Position within indexSortList. Starting at -1 makes the first step land on its first entry.
    /// </summary>
    int selectedSortItemIndex = -1;

    int spinTargetIndex;

    float switchDuration = DURATION;
    int switchCount;
    bool isSpinning = false;
    int spinTimes;

    /// <summary>
    /// Set by the rewarded-video event and consumed by OnVideoClosed, so a video closed without
    /// reward does not spin.
    /// </summary>
    bool isRewarded = false;
    bool isFreeSpinGot = false;

    /// <summary>
    /// Order in which the highlight visits cells. It holds every index from 0 to 8 except
    /// CenterIndex, each once, so one lap is eight steps.
    /// </summary>
    List<int> indexSortList = new List<int> { 0, 1, 2, 5, 8, 7, 6, 3 };

    public override void Show()
    {
        base.Show();

        GenerateItemValues();
        GenerateItems();

        if (dialogContext.PopupWithAnimation)
        {
            // Vector3.forward is (0,0,1), so the container starts flat in x and y and grows to
            // full size.
            dialogContainer.localScale = Vector3.forward;
            Sequence seq = DOTween.Sequence();
            seq.Append(dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
            seq.SetUpdate(true);
        }

        // Steps are timed with realtimeSinceStartup because timeScale is 0 while the dialog is
        // open; OnDestroy sets it back to 1.
        lastTime = Time.realtimeSinceStartup;
        Time.timeScale = 0f;
        Spin();

        // Listeners are added only under this condition, and OnDestroy removes them under the same
        // one.
        if (dialogContext != null && !dialogContext.DisableSpinAgain)
        {
            Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
            Reg.EventDispatcher.AddEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
            Reg.EventDispatcher.AddEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);
        }
    }

    private void OnDestroy()
    {
        Time.timeScale = 1f;
        if (dialogContext != null && !dialogContext.DisableSpinAgain)
        {
            Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoLoaded", OnVideoLoaded);
            Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("doubleVideoRewarded", OnVideoReward);
            Reg.EventDispatcher.RemoveEventListener<AppEvent>("doubleVideoClosed", OnVideoClosed);
        }
    }

    void Update()
    {
        if (isSpinning)
        {
            // The delay grows by 0.025 s per step from the 26th step on, and stopping is allowed
            // only from the 36th step and only on the target. After step 36 the delay is 0.08 + 11
            // × 0.025 = 0.355 s, and the spin ends within one more lap.
            if (Time.realtimeSinceStartup - lastTime >= switchDuration)
            {
                SelectItem(selectedSortItemIndex + 1);
                lastTime = Time.realtimeSinceStartup;
                if (switchCount > 24)
                {
                    switchDuration += 0.025f;
                }
                if (switchCount > 34 && selectedItemIndex == spinTargetIndex)
                {
                    isSpinning = false;
                    OnSpinStopped();
                }
                switchCount++;
            }
        }
        else
        {
            // Keeps lastTime current while idle, so the first step of a later spin waits a full
            // interval.
            lastTime = Time.realtimeSinceStartup;
        }
    }

    void GenerateItemValues()
    {
        itemValues = RewardManager.GetSpinRewardItemList();
        itemValues.Shuffle();
        SpinRewardItemValue centerItem = new SpinRewardItemValue
        {
            itemType = SpinRewardItemType.Empty,
            itemValue = 0,
            chance = 0
        };
        // Inserting after the shuffle keeps the empty cell in the same slot while the prizes move
        // around it. It has zero chance, and Spin also skips Empty entries.
        itemValues.Insert(CenterIndex, centerItem);
    }

    void GenerateItems()
    {
        items = new List<SpinRewardItem>();
        for (int i = 0; i < itemValues.Count; i++)
        {
            var itemValue = itemValues[i];
            // Cells are created in itemValues order, so items[i] shows itemValues[i].
            var item = Instantiate<SpinRewardItem>(itemPrefab, contentTransform);
            item.SetItemValue(itemValue);
            items.Add(item);
        }
    }

    private void SelectItem(int index)
    {
        // Wraps around the ring: with eight entries, sort position 8 becomes 0.
        selectedSortItemIndex = index % indexSortList.Count;
        selectedItemIndex = indexSortList[selectedSortItemIndex];
        for (int i = 0; i < items.Count; ++i)
        {
            if (i != CenterIndex)
            {
                items[i].SetHilightShowing(i == selectedItemIndex);
            }
        }
        SoundManager.SpinSound();
    }

    private void SpinToItem(int index)
    {
        // Resetting the count and delay makes each spin slow down the same way. The highlight
        // carries on from where the last spin stopped.
        switchCount = 0;
        spinTargetIndex = index;
        switchDuration = DURATION;
        isSpinning = true;
    }

    private void OnSpinStopped()
    {
        items[selectedItemIndex].SetSelected();
        Timer.ScheduleRealtime(0.5f, GetReward, this);
        SoundManager.SpinFinishSound();
    }

    private int GetItemTypeIndex()
    {
        return 0;
    }

    /// <summary>
    /// Weighted pick: roll falls in [0, total chance), and each non-Empty prize takes a band as wide
    /// as its chance. With chances 10, 30, 60, a roll of 35 lands on the second prize.
    /// </summary>
    void Spin()
    {
        spinButton.gameObject.SetActive(false);
        int targetIndex = 0;
        // Guide spins skip the weighted pick and aim at the index GetItemTypeIndex returns, which
        // is 0.
        if (dialogContext.IsGuideSpin)
        {
            targetIndex = GetItemTypeIndex();
        }
        else
        {
            float totalChances = 0;

            foreach (var itemValue in itemValues)
            {
                totalChances += itemValue.chance;
            }

            float roll = UnityEngine.Random.Range(0, totalChances);

            // If no prize claims the roll, targetIndex stays 0. GetReward sets a won prize's
            // chance to 0, so the roll cannot land on it again.
            for (int i = 0; i < itemValues.Count; i++)
            {
                var itemValue = itemValues[i];
                if (itemValue.itemType != SpinRewardItemType.Empty)
                {
                    if (roll < itemValue.chance)
                    {
                        targetIndex = i;
                        break;
                    }
                    else
                    {
                        roll -= itemValue.chance;
                    }
                }
            }
        }
        // After the first spin this is 1 and after the second it is 2. GetReward offers another
        // spin only while it is below 2.
        spinTimes += 1;
        SpinToItem(targetIndex);
    }

    public void OnSpinClicked()
    {
        // Stops the blink on the won cell before the video plays. The next spin starts from
        // OnVideoClosed once the video has rewarded.
        items[selectedItemIndex].Reset();
        VideoController.Instance.TryLookVideo(AppRewardAd.Double);
        PlatformUtils.ReportRealTimeEvent("winpage_reward", "spin_again", "click");
        FirebaseAnalyticsUtil.recordUserBehavior("Luckyspin_spinagain");
    }

    public void OnOkClicked()
    {
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Luckyspin_ok");
    }

    public void OnCloseBtnClicked()
    {
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Luckyspin_close");
    }

    private void GetReward()
    {
        if (selectedItemIndex < 0 || selectedItemIndex >= itemValues.Count)
        {
            return;
        }
        // The changed copy is written back so the won prize weighs nothing in the next pick.
        var itemValue = itemValues[selectedItemIndex];
        itemValue.chance = 0;
        itemValues[selectedItemIndex] = itemValue;

        bool canSpinAgain = false;
        bool isDelayClose = false;
        if (!dialogContext.DisableSpinAgain && spinTimes < 2)
        {
            canSpinAgain = true;
        }

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(1f);

        switch (itemValue.itemType)
        {
            case SpinRewardItemType.Coin:
                // With no spin left, a coin prize shows the OK button instead of closing.
                if (!canSpinAgain)
                {
                    isDelayClose = true;
                }
                AddCoinsAnimation.AddCoins(itemValue.itemValue, items[selectedItemIndex].transform.position, true);

                AfterGetReward(canSpinAgain, isDelayClose);

                break;

            case SpinRewardItemType.Heart:

                // -1 is the value that SpinRewardItem draws with the infinity image. It opens the
                // gift reminder and extends the infinite-life end time instead of adding hearts,
                // and a heart value of 0 grants nothing.
                if (itemValue.itemValue == -1)
                {
                    DialogUtil.ShowDialogWithContext<GiftRemindDialogContext>("GiftRemindDialog",
                        new GiftRemindDialogContext(true, 10), null);
                    UserStrategy.AddInfiniteLifeEndTime();
                }
                else if (itemValue.itemValue > 0)
                {
                    AddHeartsAnimation.AddHearts(itemValue.itemValue, items[selectedItemIndex].transform.position, false);
                }
                AfterGetReward(canSpinAgain, isDelayClose);
                break;
        }
    }

    private void AfterGetReward(bool canSpinAgain, bool isDelayClose)
    {
        if (canSpinAgain)
        {
            spinButton.gameObject.SetActive(true);
            // The button can be pressed only when the video is ready. Until then it shows the
            // loading image, and OnVideoLoaded swaps that for the video icon.
            bool loaded = AppRewardAd.Double.IsLoadedWhenShow();
            spinButton.interactable = loaded;
            loadingImage.gameObject.SetActive(!loaded);
            videoIconImage.gameObject.SetActive(loaded);
        }
        else
        {
            if (isDelayClose)
            {
                spinOK.gameObject.SetActive(true);
            }
            else
            {
                // Heart prizes with no spin left close the dialog directly.
                Close();
            }
        }
    }

    void OnVideoLoaded(AppEvent evt)
    {
        // Load events are ignored while the spin button is hidden, so they cannot enable it
        // outside the spin-again offer.
        if (spinButton.gameObject.activeSelf)
        {
            spinButton.interactable = true;
            loadingImage.gameObject.SetActive(false);
            videoIconImage.gameObject.SetActive(true);
        }
    }

    void OnVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    void OnVideoClosed(AppEvent evt)
    {
        // Clearing the flag before spinning means one rewarded video gives one spin.
        if (isRewarded)
        {
            isRewarded = false;
            Spin();
        }
    }
}
