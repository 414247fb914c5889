/*
 * Shows one cell of the spin grid. SetItemValue switches which child images and texts are visible
 * for the prize type, and SetHilightShowing swaps the background sprite as the dialog's highlight
 * passes. SetSelected starts an endless blink on the stopped cell, and Reset or OnDestroy kill it.
 * The blink uses unscaled time, so it plays while the game's timeScale is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class SpinRewardItem : MonoBehaviour
{
    [SerializeField] private Image itemBg;
    [SerializeField] private Image itemImage;
    [SerializeField] private Text itemText;

    [SerializeField] private Image heart;
    [SerializeField] private Text heartNum;
    [SerializeField] private Text heartTimeText;
    [SerializeField] private Image heartInfinity;
    [SerializeField] private Image shinningImg;
    [SerializeField] private Image highlightImg;
    [SerializeField] private Image selectImg;
    [SerializeField] private Image questionMarkImage;

    [SerializeField] private Sprite defaultBg;
    [SerializeField] private Sprite selectedBg;

    private SpinRewardItemValue itemValue;

    /// <summary>
    /// Looping blink from SetSelected, kept so Reset and OnDestroy can kill it.
    /// </summary>
    private Sequence selectedAnim;

    private void OnDestroy()
    {
        selectedAnim?.Kill(false);
    }

    public void SetItemValue(SpinRewardItemValue itemValue)
    {
        this.itemValue = itemValue;
        string strItemText = null;

        // Hidden up front, so only the Random case shows the question mark.
        questionMarkImage.gameObject.SetActive(false);
        switch (itemValue.itemType)
        {
            case SpinRewardItemType.Coin:
                strItemText = string.Format("+{0}", itemValue.itemValue);
                questionMarkImage.gameObject.SetActive(false);
                itemImage.gameObject.SetActive(true);
                itemText.gameObject.SetActive(true);
                break;

            case SpinRewardItemType.Heart:
                itemImage.gameObject.SetActive(false);
                itemText.gameObject.SetActive(false);
                heart.gameObject.SetActive(true);
                // -1 shows the time text and infinity image instead of a count. A value of 0, or a
                // negative one other than -1, leaves these children as they were.
                if (itemValue.itemValue == -1)
                {
                    heartTimeText.gameObject.SetActive(true);
                    heartInfinity.gameObject.SetActive(true);
                    heartNum.gameObject.SetActive(false);
                }
                else if(itemValue.itemValue > 0)
                {
                    heartNum.text = itemValue.itemValue.ToString();
                    heartTimeText.gameObject.SetActive(false);
                    heartInfinity.gameObject.SetActive(false);
                    heartNum.gameObject.SetActive(true);
                }
                break;

            case SpinRewardItemType.Random:
                strItemText = null;
                questionMarkImage.gameObject.SetActive(true);
                itemImage.gameObject.SetActive(false);
                itemText.gameObject.SetActive(false);
                break;

            // The empty center cell keeps its background but makes it fully transparent, and it
            // hides every selection visual.
            case SpinRewardItemType.Empty:
                UnityUtil.SetAlpha(itemBg, 0f);
                itemImage.gameObject.SetActive(false);
                itemText.gameObject.SetActive(false);
                selectImg.gameObject.SetActive(false);
                highlightImg.gameObject.SetActive(false);
                shinningImg.gameObject.SetActive(false);
                break;
        }

        // Only the Coin case sets text, so this block decides the text's final visibility. A Coin
        // of 50 shows "+50", and every other type hides the text.
        if (string.IsNullOrEmpty(strItemText))
        {
            itemText.gameObject.SetActive(false);
        }
        else
        {
            itemText.text = strItemText;
            itemText.gameObject.SetActive(true);
        }
    }

    public void SetHilightShowing(bool isShowing)
    {
        if (isShowing)
        {
            itemBg.sprite = selectedBg;
        }
        else
        {
            itemBg.sprite = defaultBg;
        }
        selectImg.gameObject.SetActive(isShowing);
    }

    public void SetSelected()
    {
        float interval = 0.4f;

        // One loop cycle lasts 0.8 s: 0.4 s hidden, then 0.4 s shown, then hidden again. The inner
        // sequence sits at time 0 of the outer one, which loops forever (-1).
        selectedAnim = DOTween.Sequence();
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(interval);
        seq.AppendCallback(delegate() { highlightImg.gameObject.SetActive(true); });
        seq.AppendInterval(interval);
        seq.AppendCallback(delegate() { highlightImg.gameObject.SetActive(false); });
        selectedAnim.Insert(0, seq);
        selectedAnim.SetLoops(-1);
        selectedAnim.SetUpdate(true);
    }

    public void Reset()
    {
        if (selectedAnim != null)
        {
            // Killed without completing. The highlight is then forced off because the kill may
            // leave it in its shown phase.
            selectedAnim.Kill(false);
            selectedAnim = null;
        }
        highlightImg.gameObject.SetActive(false);
    }
}
