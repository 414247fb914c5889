/*
 * Win popup after a challenge; its back and close buttons both return to the battle main scene,
 * and it takes no context.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChallengeWinDialog : Dialog
{
    [SerializeField]
    private Button backBtn;

    [SerializeField]
    private Button closeBtn;

    public static void ShowDialog()
    {
        DialogUtil.ShowDialog("ChallengeWinDialog");
    }

    void Start()
    {
        backBtn.onClick.AddListener(SceneNavigator.GotoBattleMain);
        closeBtn.onClick.AddListener(SceneNavigator.GotoBattleMain);
    }
}
