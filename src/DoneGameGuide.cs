/*
 * Shows a one-time guide popup for the done game with the chapter's total answer count, a quick
 * pop-in scale and an arrow that bobs up and down. TryShowFirstGuide checks and sets a
 * CPlayerPrefs flag, so the guide appears at most once per saved profile. Clicking runs the stored
 * callback and hides the popup.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DoneGameGuide : MonoBehaviour
{
    [SerializeField]
    private Text totalTxt;

    [SerializeField]
    private RectTransform arrow;

    [SerializeField]
    private RectTransform rectTransform;

    private Action clickCallback;

    private void Init(Action clickCallback)
    {
        this.clickCallback = clickCallback;
        int totalCoverPictures =
            ChapterProgressManager.Instance.GetChapterTotalAnswerCount(LevelManager.Instance.CurrentChapter);
        totalTxt.text = totalCoverPictures.ToString();
        gameObject.SetActive(true);

        // The popup starts at scale zero and grows to full size over 0.1 seconds.
        rectTransform.transform.localScale = Vector3.zero;
        rectTransform.DOScale(Vector3.one, 0.1f);
    }

    public bool TryShowFirstGuide(Action clickCallback)
    {
        bool hasShow = CPlayerPrefs.GetBool("done_game_first_guide");
        if (!hasShow)
        {
            Init(clickCallback);
            // Loops of -1 with Yoyo move the arrow 30 units up and back forever, until OnDestroy
            // kills the tween.
            arrow
                .DOAnchorPosY(arrow.anchoredPosition.y + 30, 1)
                .SetEase(Ease.OutSine)
                .SetLoops(-1, LoopType.Yoyo);
            // The flag is set only when the guide is actually shown, so later calls return false.
            CPlayerPrefs.SetBool("done_game_first_guide", true);
            return true;
        }
        return false;
    }

    public void OnClickEvent()
    {
        clickCallback?.Invoke();
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        arrow.gameObject.transform.DOKill();
    }
}
