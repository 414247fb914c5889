/*
 * Acts as one choice in a multiple-choice level. A click on an unblocked option blocks every
 * option through the parent area. It then scales the cover image on X to 0.16 in 0.2s, places the
 * correct or wrong mark on itself, and after a delay raises the matching selection event with
 * itself. Close scales the cover back to 1. Without a cover image, callbacks run at once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelectionModeOption : MonoBehaviour {
    public GameObject WrongPrefab { get; set; }
    public GameObject CorrectPrefab { get; set; }
    public bool IsTheAnswer { get; set; }
    public bool IsBlocked { get; set; }
    public GameSelectionMode GameSelectionMode { get; set; }
    public Image closeImg;

    void Start() {
        GetComponent<Button>().onClick.AddListener(OnClick);
        var clickTransform = transform.Find("ClickRect");
        if (clickTransform) {
            // An alpha-0 image stays invisible but still takes raycasts, leaving an unseen tap
            // area.
            UnityUtil.SetAlpha(clickTransform.GetComponent<Image>(), 0);
        }
    }

    void OnDestroy() {
        GetComponent<Button>().onClick.RemoveListener(OnClick);
    }


    public void Open(Action onComplete) {
        PlayOpenAnim(onComplete);
    }

    public void Close(Action onComplete) {
        PlayCloseAnim(onComplete);
    }

    private void PlayOpenAnim(Action onComplete) {
        // With no cover image there is nothing to animate, so the caller's flow goes on
        // immediately.
        if (closeImg == null) {
            onComplete?.Invoke();
            return;
        }

        closeImg.transform.DOScaleX(0.16f, 0.2f).OnComplete(() => { onComplete?.Invoke(); });
    }

    private void PlayCloseAnim(Action onComplete) {
        if (closeImg == null) {
            onComplete?.Invoke();
            return;
        }

        closeImg.transform.DOScaleX(1, 0.2f).OnComplete(() => { onComplete?.Invoke(); });
    }

    public void OnClick() {
        if (IsBlocked) return;
        // One pick decides the level: every option is blocked at once, not after the delayed result.
        GetComponentInParent<SelectionModeGameArea>().SetBlock(true);
        if (IsTheAnswer) {
            PlayCorrectAnim();
        }
        else {
            PlayWrongAnim();
        }
    }


    /// <summary>
    /// The result event follows the open animation by 0.2s for a correct pick, about 0.4s in all. A
    /// wrong pick waits 1.0s, about 1.2s in all.
    /// </summary>
    public void PlayCorrectAnim() {
        PlayOpenAnim(() => {
            Instantiate(CorrectPrefab, transform);
            Timer.Schedule(0.2f, () => { GameEvents.SelectionModeCorrect.Invoke(this); }, this);
        });
    }

    public void PlayWrongAnim() {
        PlayOpenAnim(() => {
            Instantiate(WrongPrefab, transform);
            Timer.Schedule(1.0f, () => { GameEvents.SelectionModeWrong.Invoke(this); }, this);
        });
    }
}
