/*
 * Level-failed popup that shows the current level number. Retry spends energy to restart that
 * level, and close or back returns to the level list.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameFailDialog : Dialog
{
    [SerializeField]
    private Text levelTxt;

    [SerializeField]
    private AnimatedButton retryBtn;

    [SerializeField]
    private EnergyGroup energyGroup;

    public static void ShowDialog()
    {
        DialogUtil.ShowDialog("GameFailDialog");
    }

    public override void Show()
    {
        base.Show();
        levelTxt.text = string.Format("LEVEL {0}", LevelManager.Instance.CurrentLevel);
    }

    public void OnRetryClickEvent()
    {
        SoundManager.ClickSound();

        // The button is disabled when ConsumeEnergy returns true and left enabled when it returns
        // false.
        retryBtn.enabled = !energyGroup.ConsumeEnergy(retryBtn.transform.position, () =>
        {
            SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
        }, false);
    }

    public void OnCloseEvent()
    {
        SceneNavigator.GotoLevelList();
    }

    protected override bool HandleBackEvent()
    {
        OnCloseEvent();
        return true;
    }
}
