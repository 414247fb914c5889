/*
 * Runs the win dialog after an online photo battle, with next, home and share actions that each
 * play a click sound and record an analytics event. Start wires the buttons and gives the energy
 * and coin groups their log tags. OnDestroy clears the button listeners. Show places the star
 * group above the dialog's canvas, and OnNextClick lowers both before navigating, so the stars
 * stay above the canvas.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class PhotoBattleWinDialog : Dialog<PhotoBattleWinContext>
{
    [SerializeField]
    private Button nextBtn;

    [SerializeField]
    private Button homeBtn;

    [SerializeField]
    private Button shareBtn;

    [SerializeField]
    private SortingGroup starGroup;

    [SerializeField]
    public Button coinGroupButton;

    [SerializeField]
    public Button energyGroupButton;

    private Canvas canvas;

    public static void ShowDialog()
    {
        DialogUtil.ShowDialogWithContext<PhotoBattleWinContext>("PhotoBattleWinDialog", new PhotoBattleWinContext());
    }

    void Start()
    {
        nextBtn.onClick.AddListener(OnNextClick);
        homeBtn.onClick.AddListener(OnHomeClick);
        shareBtn.onClick.AddListener(OnShareClick);
        
        var energy = energyGroupButton.GetComponent<EnergyGroup>();
        if (energy != null)
        {
            energy.SetLogTag("Online_finish_head_live");
        }
        var coin = coinGroupButton.GetComponent<CoinGroup>();
        if (coin != null)
        {
            coin.SetLogTag("Online_finish_head_coin");
        }
    }

    public override void Show()
    {
        base.Show();
        canvas = GetComponent<Canvas>();
        if (canvas)
        {
            // Draws the stars one order above the dialog, e.g. canvas order 10 gives stars 11.
            starGroup.sortingOrder = canvas.sortingOrder + 1;
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Online_finish_show");
    }
    protected override bool HandleBackEvent()
    {
        OnHomeClick();
        return true;
    }

    void OnDestroy()
    {
        nextBtn.onClick.RemoveAllListeners();
        homeBtn.onClick.RemoveAllListeners();
        shareBtn.onClick.RemoveAllListeners();
    }

    void OnNextClick()
    {
        if (canvas)
        {
            // Both drop by one, so the gap stays one: canvas 10 to 9, stars 11 to 10; stars change
            // even without a canvas.
            canvas.sortingOrder -= 1;
        }
        starGroup.sortingOrder -= 1;
        SoundManager.ClickSound();
        // The callback advances the list's enter index, when a list exists, before closing this
        // dialog.
        SceneNavigator.GotoPhotoBattle(this, () =>
        {
            var list = OnlineGameManager.Instance.GetListData();
            if (list != null)
            {
                list.enterIndex++;
            }
            Close();
        });
        FirebaseAnalyticsUtil.recordUserBehavior("Online_finish_continue");
    }

    public void OnHomeClick()
    {
        // Closes before navigating, unlike the next button, which closes only in the navigation
        // callback.
        Close();
        SoundManager.ClickSound();
        SceneNavigator.GotoBattleMain();
        FirebaseAnalyticsUtil.recordUserBehavior("Online_finish_head_back");
    }

    public void OnShareClick()
    {
        SoundManager.ClickSound();
        PlatformUtils.ShareLevel(SceneNavigator.feedModel.LevelID);
        FirebaseAnalyticsUtil.recordUserBehavior("Online_finish_share");
    }
}
