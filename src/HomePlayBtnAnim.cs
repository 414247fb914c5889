/*
 * On Start, begins two endless sequences. The button pulses in scale and then rests. Meanwhile a
 * light image flashes in and fades out while shrinking, and a progress rect slides to x = 342.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomePlayBtnAnim : MonoBehaviour
{
    public Image light;
    public RectTransform progress;
    private void Start()
    {
        RectTransform lightRect = light.GetComponent<RectTransform>();

        Sequence breatheSeq = DOTween.Sequence();
        // One cycle is 0.5 + 0.2 + 0.2 + 0.2 + 2.5 = 3.6 s.
        breatheSeq.Append(this.transform.DOScale(1.1f, 0.5f))
            .Append(this.transform.DOScale(1f, 0.2f))
            .Append(this.transform.DOScale(1.05f, 0.2f))
            .Append(this.transform.DOScale(1f, 0.2f))
            .AppendInterval(2.5f).SetLoops(-1);

        Sequence lightSeq = DOTween.Sequence();
        // This cycle is also 0.3 + 0.2 + 0.5 + 0.6 + 2 = 3.6 s, so the two loops stay in step;
        // each restart sends the progress rect back to its starting X.
        lightSeq.Append(light.DOFade(1, 0.3f))
                .Join(lightRect.DOScale(1, 0.3f))
                .Join(lightRect.DORotate(new Vector3(0, 0, 0), 0.3f))
                .Append(light.DOFade(0, 0.2f))
                .Join(lightRect.DOScale(0.5f, 0.2f))
                .AppendInterval(0.5f)
                .Append(progress.DOAnchorPosX(342, 0.6f))
                .AppendInterval(2f)
                .SetLoops(-1);
                
    }
}
