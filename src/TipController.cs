/*
 * Shows one short toast message at a time: it fades in over 0.2 s, holds for 1 s, fades out over
 * 0.5 s, then destroys itself. A new tip cancels and removes the current one first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipController : MonoBehaviour
{
    public static TipController instance;

    public RectTransform tipContainer;
    public GameObject tipPrefab;

    private Sequence tweener;
    private GameObject tip;

    void Awake()
    {
        // The last instance to wake becomes the global access point.
        instance = this;
    }

    public void ShowTip(string message)
    {
        KillTween();

        tip = Instantiate(tipPrefab);
        tip.transform.SetParent(tipContainer, false);
        tip.GetComponentInChildren<Text>().text = message;
        tweener = DOTween.Sequence();
        CanvasGroup cg = tip.GetComponent<CanvasGroup>();
        cg.alpha = 0f;
        tweener.Append(cg.DOFade(1f, 0.2f));
        tweener.Append(cg.DOFade(0f, 0.5f).SetDelay(1));
        tweener.OnComplete(() =>
        {
            Destroy(tip);
            tip = null;
        });
    }

    private void KillTween()
    {
        if(tweener != null)
        {
            // Killing a sequence skips its OnComplete, so the tip is destroyed by hand below.
            tweener.Kill();
            tweener = null;
        }

        if(tip != null)
        {
            Destroy(tip);
            tip = null;
        }
    }
}
