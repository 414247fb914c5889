/*
 * Spawns a magnifier hint under a parent at a given position, fades its image in and moves it
 * around an ellipse every frame. With autoHide it fades out and destroys itself after a fixed
 * time; without it, it stays until Hide is called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintMagnifier : MonoBehaviour
{
    [Header("Anim")]
    [SerializeField]
    private float speed = 2;
    [SerializeField]
    private float moveCircleWidth = 30f;
    [SerializeField]
    private float moveCircleHeight = 20f;
    [SerializeField]
    private float offsetY = -30f;
    [SerializeField]
    private Image magnifier;
    [SerializeField]
    private float offsetX = 0f;
    [SerializeField]
    private bool autoHide = true;

    private float timeCounter = 0f;
    private Vector2 position = default;
    public static HintMagnifier Zoom(Transform parent, Vector2 position)
    {
        GameObject hint = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Hint/HintMagnifier"), parent);

        var magnifier = hint.GetComponent<HintMagnifier>();
        magnifier.GetComponent<RectTransform>().anchoredPosition = position;
        return magnifier;
    }

    Sequence mainTween;
    void Start()
    {
        Color color = magnifier.color;
        color.a = 0;
        magnifier.color = color;
        mainTween = DOTween.Sequence();
        // With autoHide: a 1 s wait, 0.5 s fade in, 6 s shown, 0.5 s fade out, then destroy, 8 s
        // in all. Without it there is only a 0.1 s wait and the fade in.
        mainTween.AppendInterval(autoHide ? 1f : 0.1f)
            .Append(magnifier.DOFade(1, 0.5f));
        if(autoHide) {
            mainTween.AppendInterval(6f).Append(magnifier.DOFade(0, 0.5f)).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }

    void Update()
    {
        // At speed 2 the angle grows by 2 radians per second, so one loop of the 30 x 20 ellipse
        // takes about 3.14 s.
        timeCounter += speed * Time.deltaTime;

        PlayAnim(magnifier.GetComponent<RectTransform>(), timeCounter, moveCircleWidth, moveCircleHeight);
    }

    void PlayAnim(RectTransform transform, float timeCounter, float circleWidth, float circleHeight)
	{
        float x = Mathf.Cos(timeCounter) * circleWidth;
        float y = Mathf.Sin(timeCounter) * circleHeight;
        // The ellipse is centred on (offsetX, offsetY), which defaults to (0, -30).
        transform.anchoredPosition = new Vector2(x + offsetX, y + offsetY);
    }

    public void Hide()
    {
        magnifier.DOFade(0, 0.3f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
    private void OnDestroy() {
        // Killing the sequence stops its later steps and its OnComplete destroy from running once
        // the object is gone.
        mainTween?.Kill();
    }
}
