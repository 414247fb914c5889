/*
 * Plays a two-stage reveal. Show makes the background opaque, fades the lamp in over 1 s and waits
 * 0.5 s. OpenLamp then restores the background's saved alpha, swaps in the lit sprite and shows
 * the chest. Over 3 s it moves, scales and rotates the bandage to match clueImg before calling
 * finishCallback. mainTween holds whichever stage is running, so OnDestroy can kill it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChooseSocketLamp : MonoBehaviour
{
    [SerializeField] 
    private Image bgImg;
    [SerializeField] 
    private Image lampImg;
    [SerializeField] 
    private Image chest;
    [SerializeField] 
    private Image bandage;
    [SerializeField] 
    private RectTransform clueImg;
    [SerializeField] 
    private Sprite lightLampSprite;
    private Sequence mainTween;
    private float bgAlpha;
    
    public void Show(Action finishCallback)
    {
        // Saves the background alpha before forcing it to opaque so that OpenLamp can restore it.
        bgAlpha = bgImg.color.a;
        UnityUtil.SetAlpha(bgImg,1);
        UnityUtil.SetAlpha(lampImg,0);
        gameObject.SetActive(true);
        lampImg.gameObject.SetActive(true);

        mainTween = DOTween.Sequence();
        mainTween.Append(lampImg.DOFade(1, 1));
        mainTween.AppendInterval(0.5f);
        mainTween.AppendCallback(() =>
        {
            OpenLamp(finishCallback);
        });
    }

    private void OnDestroy()
    {
        mainTween?.Kill();
    }

    private void OpenLamp(Action finishCallback)
    {
        UnityUtil.SetAlpha(bgImg,bgAlpha);
        lampImg.sprite = lightLampSprite;
        chest.gameObject.SetActive(true);
        int animationTime = 3;
        mainTween = DOTween.Sequence();
        mainTween.AppendInterval(0.5f);
        // Making the bandage the last sibling draws it above the other images while it moves.
        bandage.transform.SetAsLastSibling();

        mainTween.Append(bandage.rectTransform.DOScale(clueImg.localScale, animationTime));
        // Join runs the rotation and the move alongside the scale, so all three finish together.
        mainTween.Join(bandage.rectTransform.DORotate(clueImg.eulerAngles, animationTime));
        mainTween.Join(bandage.transform.DOMove(clueImg.transform.position, animationTime));
        mainTween.OnComplete(finishCallback.Invoke);
    }
}
