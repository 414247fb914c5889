/*
 * Shows a failure dialog at most once at a time, using a static flag that is set on show and
 * cleared on destroy; closing returns to the battle main scene unless that scene is already
 * active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SearchFailureDialog : Dialog
{
    [SerializeField]
    private Button closeBtn;

    private static bool isShowing = false;

    public static void ShowDialog()
    {
        if (!isShowing)
        {
            isShowing = true;
            DialogUtil.ShowDialog("SearchFailureDialog");
        }
    }

    void Start()
    {
        closeBtn.onClick.AddListener(() =>           {
            Close();
            // A substring match, so any active scene whose name contains BattleMain skips
            // navigation.
            if (!SceneManager.GetActiveScene().name.Contains("BattleMain"))
            {
                SceneNavigator.GotoBattleMain();
            }
        });
    }

    void OnDestroy()
    {
        isShowing = false;
    }

    protected override float GetBackgroundAlpha()
    {
        return (1.0f);
    }
}
