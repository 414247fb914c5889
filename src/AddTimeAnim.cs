/*
 * Shows a floating "+Ns" label from a prefab under a given parent, slides it down and fades it
 * out, then destroys it and runs an optional callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class AddTimeAnim : MonoBehaviour
{
    [SerializeField]
    private Image clock;

    [SerializeField]
    private Text addTimeText;

    public static AddTimeAnim Show(Transform parent, float extraTime, Action onComplete = null){
        var popup = Instantiate(Resources.Load<GameObject>("Prefabs/AddTime"), parent);
        var anim = popup.GetComponent<AddTimeAnim>();
        anim.Play(extraTime, onComplete);
        return anim;
    }

    private void Play(float extraTime, Action onComplete){
        this.addTimeText.text = string.Format("+{0}s", extraTime);
        // Forces full opacity before the fade-out that ends the sequence.
        CustomUtil.SetGroupAlpha(gameObject, 1);

        var rect = GetComponent<RectTransform>();
        var anchoredY = rect.anchoredPosition.y;
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, anchoredY);

        var sequence = DOTween.Sequence();
        // Moves 300 units down over 1 s, then fades to 0 over a further 1 s; the two steps run one
        // after the other.
        sequence.Append(rect.DOAnchorPosY(anchoredY - 300, 1));
        sequence.Append(CustomUtil.DoGroupFade(gameObject, 0, 1));
        // Destroy takes effect at the end of the frame, so the object still exists while
        // onComplete runs.
        sequence.OnComplete(() => {
            Destroy(this.gameObject);
            if(onComplete != null){
                onComplete();
            }
        });
    }

    public void ShowInit(Vector3 pos, float scale){
        this.transform.position = pos;
        this.transform.localScale = Vector3.one * scale;
    }
}
