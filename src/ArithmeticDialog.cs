/*
 * Runs a number-entry mini game in which keypad input is mirrored into a text field and checked
 * once it reaches the answer's length. ReadyPlay starts a flare tween on the line image and
 * subscribes to the keypad, and OnDestroy unsubscribes. A correct entry calls GameFinish, and a
 * wrong one clears the keypad. Complete and Close both kill the tween, and Complete also shows the
 * answer and the OK button.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArithmeticDialog : MiniGameDialog
{
    [SerializeField]
    private Text answerTxt;

    [SerializeField]
    private Image lineImg;

    [SerializeField]
    private MiniKeyword keyword;

    private const string answer = "846";

    /// <summary>
    /// Flare tween created in ReadyPlay; it stays null until then, which is why Complete and Close
    /// use a null-conditional Kill.
    /// </summary>
    private Sequence tween;

    protected override void ReadyPlay()
    {
        base.ReadyPlay();
        tween = TweenUtil.DoFlare(lineImg.transform, 0.8f);
        keyword.RegisterCallback(OnValueChanged);
    }

    private void OnDestroy()
    {
        keyword.UnregisterCallback(OnValueChanged);
    }

    protected override void Complete()
    {
        base.Complete();
        tween?.Kill();
        // The stored answer is written out directly, so the field shows it whatever the last input
        // was.
        answerTxt.text = answer;
        okBtn.gameObject.SetActive(true);
        lineImg.gameObject.SetActive(false);
        keyword.gameObject.SetActive(false);
    }

    public void OnValueChanged(string str)
    {
        answerTxt.text = str;
        // The check waits for the full length: with a three-character answer, "12" only updates
        // the display, while "123" is compared and, being wrong, clears the keypad.
        if (answerTxt.text.Length == answer.Length)
        {
            if (answerTxt.text.Equals(answer))
            {
                GameFinish();
            }
            else
            {
                keyword.Clear();
            }
        }
    }

    public override void Close()
    {
        base.Close();
        tween?.Kill();
    }
}
