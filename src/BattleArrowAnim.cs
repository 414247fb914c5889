/*
 * Slides an arrow image across a mask in an endless linear loop; each instance's start is delayed
 * by its index, so several arrows run staggered.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BattleArrowAnim : MonoBehaviour
{
    [SerializeField]
    private RectTransform maskRect;

    [SerializeField]
    private Image arrow;

    [SerializeField]
    private int index;
    float speed = 3f;
    int count = 6;


    Vector2 startPos, endPos;
    Sequence sequence;
    float interval;

    private void Awake()
    {
        // With speed 3 and count 6 the spacing is 0.5 s, so indexes 0..5 spread evenly over one 3
        // s pass.
        interval = speed / count;
        var maskSize = maskRect.sizeDelta;
        var arrowSize = arrow.rectTransform.sizeDelta;
        // Start and end sit just outside the mask on each side: a mask 400 wide and an arrow 100
        // wide give ±250.
        startPos = new Vector2(-(maskSize.x + arrowSize.x) / 2, 0);
        endPos = new Vector2(+(maskSize.x + arrowSize.x) / 2, 0);
        arrow.rectTransform.anchoredPosition = startPos;
    }

    void OnEnable()
    {
        arrow.rectTransform.anchoredPosition = startPos;
        sequence?.Kill();

        Timer.Schedule(index * interval, () => { 
            // The delayed start is skipped if the object was disabled during the wait; re-enabling
            // schedules a fresh one.
            if(this.gameObject.activeSelf == false){
                return;
            }
            sequence = DOTween.Sequence();
            sequence.AppendCallback(() => { arrow.rectTransform.anchoredPosition = startPos; });
            sequence.Append(arrow.rectTransform.DOAnchorPos(endPos, speed).SetEase(Ease.Linear));
            sequence.SetLoops(-1);
        }, this);
    }

    void OnDestroy()
    {
        sequence?.Kill();
    }
}
