/*
 * Shows one of the assigned answer objects at a time and steps through them in a loop. Start hides
 * every entry and activates the first. nextAnswer hides the current one, advances with wrap-around
 * and activates the next.
 */
using System.Linq;
using UnityEngine;

public class NewModeAnswerController : MonoBehaviour {
    public GameObject[] answers;
    int startIndex = 0;

    // Start is called before the first frame update
    void Start() {
        if (answers == null || answers.Length == 0) {
            return;
        }

        for (int i = 0; i < answers.Count(); i++) {
            answers[i].SetActive(false);
        }

        startIndex = 0;
        answers[startIndex].SetActive(true);
    }

    public bool nextAnswer() {
        // Returns false when there are fewer than two answers, so callers can tell that nothing
        // changed.
        if (answers == null || answers.Length == 0 || answers.Length == 1) {
            return false;
        }

        if (startIndex < answers.Length)
            answers[startIndex].SetActive(false);

        startIndex++;
        // With 3 answers, index 2 becomes 3 and wraps to 0.
        if (startIndex >= answers.Length) {
            startIndex = 0;
        }

        answers[startIndex].SetActive(true);
        return true;
    }
}
