/*
 * Runs a code-entry puzzle in which keypad digits fill a row of single-character boxes. Init
 * subscribes to the keypad and OnDestroy unsubscribes. The three view states toggle between the
 * mail, the selected overlay and the answer group, and the keypad is only visible while playing. A
 * full-length correct code invokes the finish callback, and a wrong one clears the keypad and
 * every box.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChapterPuzzleMail : ChapterPuzzleContent
{
    [SerializeField]
    private GameObject mailGroup;

    [SerializeField]
    private GameObject selectedGroup;

    [SerializeField]
    private GameObject answerGroup;

    [SerializeField]
    private Text answerTemp;

    [SerializeField]
    private List<Text> answerList;

    [SerializeField]
    private MiniKeyword keyword;

    private const string answer = "8420";

    public override void Init(System.Action finish, bool isSelectedAnswer, bool isShowAnswer)
    {
        base.Init(finish, isSelectedAnswer, isShowAnswer);
        // Subscribing here rather than in ReadyPlay keeps the handler registered once, whichever
        // view state follows.
        keyword.RegisterCallback(OnValueChanged);
    }

    protected override void ReadyPlay()
    {
        base.ReadyPlay();
        mailGroup.SetActive(true);
        selectedGroup.SetActive(false);
        answerGroup.SetActive(false);
        keyword.gameObject.SetActive(true);
    }

    protected override void ShowSelected()
    {
        base.ShowSelected();
        mailGroup.SetActive(true);
        selectedGroup.SetActive(true);
        answerGroup.SetActive(false);
        keyword.gameObject.SetActive(false);
    }

    protected override void ShowAnswer()
    {
        base.ShowAnswer();
        mailGroup.SetActive(false);
        selectedGroup.SetActive(false);
        answerGroup.SetActive(true);
        keyword.gameObject.SetActive(false);
    }

    /// <summary>
    /// Mirrors the input one character per box and clears boxes past the input's length. For
    /// example, "12" fills the first two boxes and blanks the rest. Nothing is checked until the
    /// length matches the answer's four characters; "1234" is then compared and, being wrong,
    /// resets all the boxes.
    /// </summary>
    private void OnValueChanged(string str)
    {
        answerTemp.text = str;
        // An empty input blanks every box.
        if (string.IsNullOrEmpty(str))
        {
            answerList.ForEach(delegate (Text txt)
            {
                txt.text = null;
            });
        }
        else
        {
            char[] chars = str.ToCharArray();
            for (int i = 0; i < answerList.Count; i++)
            {
                Text text = answerList[i];
                if (i >= chars.Length)
                {
                    text.text = null;
                    continue;
                }
                text.text = chars[i].ToString();
            }
        }
        if (answerTemp.text.Length != answer.Length)
        {
            return;
        }
        if (answerTemp.text.Equals(answer))
        {
            finish?.Invoke();
            return;
        }
        keyword.Clear();
        answerTemp.text = null;
        answerList.ForEach(delegate (Text txt)
        {
            txt.text = null;
        });
    }

    private void OnDestroy()
    {
        keyword.UnregisterCallback(OnValueChanged);
    }
}
