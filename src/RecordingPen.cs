/*
 * Switches the recorder panel to its revealed state by hiding the play button and the voice image
 * and showing the answer group; MazeGame calls this for its answer view.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordingPen : MonoBehaviour
{
    [SerializeField]
    private Image voice;

    [SerializeField]
    private GameObject answerGroup;

    [SerializeField]
    private GameObject playBtn;

    public void ShowAnswer()
    {
        playBtn.gameObject.SetActive(false);
        voice.gameObject.SetActive(false);
        answerGroup.gameObject.SetActive(true);
    }
}
