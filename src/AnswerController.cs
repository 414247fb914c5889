/*
 * Shows one of the assigned answer objects at a time. Start hides every entry and shows the first;
 * nextAnswer hides the current one and shows the next, wrapping to the first after the last.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AnswerController : MonoBehaviour
{
    public GameObject[] answers;

    private int startIndex = 0;

    private void Start()
    {
        if (answers == null || answers.Length == 0)
        {
            return;
        }

        for (int index = 0; index < answers.Count(); index++)
        {
            answers[index].SetActive(false);
        }

        startIndex = 0;
        answers[startIndex].SetActive(true);
    }

    public bool nextAnswer()
    {
        if (answers == null || answers.Length == 0 || answers.Length == 1)
        {
            return false;
        }

        if (startIndex < answers.Length)
        {
            answers[startIndex].SetActive(false);
        }

        // With three answers, index 2 becomes 3, which wraps back to 0; with fewer than two
        // answers nothing changes and false is returned above.
        startIndex++;
        if (startIndex >= answers.Length)
        {
            startIndex = 0;
        }
        answers[startIndex].SetActive(true);
        return true;
    }
}
