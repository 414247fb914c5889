/*
 * Switches a puzzle option between three looks: all hidden after Awake, a mark that fills from
 * empty to full over half a second, and the revealed answer inside its frame.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChapterPuzzleOption : MonoBehaviour
{
    public Button optionBtn;
    public Image mark;
    public Image frame;
    public Image answer;

    private void Awake()
    {
        mark.gameObject.SetActive(false);
        // Starts at zero so ShowMark's tween always fills from empty.
        mark.fillAmount = 0;
        frame.gameObject.SetActive(false);
        answer.gameObject.SetActive(false);
    }

    public void ShowMark()
    {
        mark.gameObject.SetActive(true);
        mark.DOFillAmount(1f, 0.5f);
        frame.gameObject.SetActive(false);
        answer.gameObject.SetActive(false);
    }

    public void ShowAnswer()
    {
        mark.gameObject.SetActive(false);
        frame.gameObject.SetActive(true);
        answer.gameObject.SetActive(true);
    }
}
