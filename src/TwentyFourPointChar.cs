/*
 * Displays one number slot. Start saves the original background sprite and clears the text. Setup
 * shows a value on the select sprite, PreLoad shows the line and flares it, and Reset restores the
 * empty slot. tween only ever holds the flare, so HideLine can stop it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TwentyFourPointChar : MonoBehaviour
{
    [SerializeField] 
    private Text valueTxt;
    [SerializeField] 
    private Image bgImg;
    [SerializeField] 
    private Image lineImg;
    [SerializeField] 
    private Sprite selectSprite;
    private Sequence tween;
    
    private Sprite sourceSprite;
    
    void Start()
    {
        sourceSprite = bgImg.sprite;
        valueTxt.text = "";
        HideLine();
    }

    public void Setup(int value)
    {
        HideLine();
        valueTxt.text = value.ToString();
        bgImg.sprite = selectSprite;
    }

    public void PreLoad()
    {
        lineImg.gameObject.SetActive(true);
        tween?.Kill();
        tween = TweenUtil.DoFlare(lineImg.transform, 0.8f);

    }

    public void Reset()
    {
        HideLine();
        valueTxt.text = "";
        bgImg.sprite = sourceSprite;
    }

    private void HideLine()
    {
        // Kills the flare before hiding the line so no tween keeps driving a hidden object.
        tween?.Kill();
        lineImg.gameObject.SetActive(false);
    }
}
