/*
 * Runs a phone unlock puzzle: a bobbing arrow invites a slide that swaps the message screen for a
 * password screen. Keypad input is copied into the input field and compared with the code when it
 * reaches the code's length. A match invokes the finish callback, and a mismatch clears the
 * keypad. OnDestroy unsubscribes from the keypad and kills the arrow tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChapterPuzzlePhone : ChapterPuzzleContent
{
    [SerializeField]
    private GameObject messageGroup;

    [SerializeField]
    private GameObject passwordGroup;

    [SerializeField]
    private InputField context;

    [SerializeField]
    private RectTransform sliderDown;

    [SerializeField]
    private MiniKeyword keyword;

    [SerializeField]
    private GameObject selected;

    [SerializeField]
    private GameObject answer;

    private const string code = "2028460861";

    public override void Init(System.Action finish, bool isSelectedAnswer, bool isShowAnswer)
    {
        base.Init(finish, isSelectedAnswer, isShowAnswer);
        keyword.RegisterCallback(OnValueChange);
    }

    protected override void ReadyPlay()
    {
        base.ReadyPlay();
        // Moves the arrow 15 units down and back every second, looping without end until DOKill in
        // OnDestroy.
        sliderDown.DOAnchorPosY(sliderDown.anchoredPosition.y - 15f, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    protected override void ShowSelected()
    {
        base.ShowSelected();
        selected.gameObject.SetActive(true);
    }

    protected override void ShowAnswer()
    {
        base.ShowAnswer();
        answer.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        keyword.UnregisterCallback(OnValueChange);
        sliderDown.DOKill();
    }

    private void OnValueChange(string str)
    {
        context.text = str;
        // The code has ten characters, so shorter input only updates the field.
        if (context.text.Length == code.Length)
        {
            CheckFinish();
        }
    }

    private void CheckFinish()
    {
        if (context.text.Equals(code))
        {
            finish?.Invoke();
        }
        else
        {
            keyword.Clear();
        }
    }

    /// <summary>
    /// Hides the message screen and shows the password screen in its place.
    /// </summary>
    public void OnSliderDownEvent()
    {
        messageGroup.gameObject.SetActive(false);
        passwordGroup.gameObject.SetActive(true);
    }
}
