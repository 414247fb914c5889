/*
 * Plays a correct-answer effect as soon as it starts. It plays the right-answer sound and fades a
 * light in over 1s, holds it for 0.5s and fades it out in 0.1s. It also fills a circle from Update
 * until the fill reaches 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewModeCorrectAnim : MonoBehaviour {
    public Image circleImg;
    private bool isStart = false;
    private float timeCounter = 0;
    public float speed = 1f;

    public Image light;

    void Start() {
        Play();
        SoundManager.RightSound();
        DOTween.Sequence()
            .Append(light.DOFade(1, 1))
            .AppendInterval(0.5f)
            .Append(light.DOFade(0, 0.1f));
    }

    // Update is called once per frame
    void Update() {
        timeCounter += Time.deltaTime * speed;
        if (isStart) {
            // timeCounter keeps growing even while stopped. At speed 1 with a 0.02s first frame,
            // sin(0.02), about 0.02, is added to the fill.
            circleImg.fillAmount += Mathf.Sin(timeCounter);
            if (circleImg.fillAmount >= 1) {
                isStart = false;
            }
        }
    }

    public void Play() {
        circleImg.fillAmount = 0;
        isStart = true;
    }

    public void Stop() {
        circleImg.fillAmount = 1;
        isStart = false;
    }
}
