/*
 * Shows one reward tier marker on a progress bar at a given x position. TryCollected swaps the
 * tier number for an icon once the value reaches the tier. The isCollected flag makes this happen
 * only once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;

public class ProgressClass : MonoBehaviour
{
    [SerializeField] private Text text;

    [SerializeField]
    private Text classText;
    [SerializeField]
    private Image iconImg;
    [SerializeField]
    private RectTransform rectTransform;

    private int classValue;

    private bool isCollected;
    public void Setup(int classValue)
    {
        this.classValue = classValue;
        text.text = classValue.ToString();
    }

    public void Setup(int classValue, float posX)
    {
        Setup(classValue);
        rectTransform.anchoredPosition = new Vector2(posX, rectTransform.anchoredPosition.y);
    }

    /// <summary>
    /// With isInit true, both scales apply instantly with no sound, for restoring state already
    /// reached. Otherwise they animate over 0.2 seconds and play the collect sound.
    /// </summary>
    public void TryCollected(int value, bool isInit)
    {
        if (value >= classValue && !isCollected)
        {
            float scaleDuration = 0.2f;
            isCollected = true;
            iconImg.gameObject.SetActive(true);
            iconImg.transform.localScale = Vector3.zero;
            classText.transform.DOScale(0, isInit ? 0 : scaleDuration);
            iconImg
                .transform.DOScale(Vector3.one, isInit ? 0 : scaleDuration)
                .SetEase(Ease.OutBack);
            if (!isInit)
            {
                SoundManager.CollectStar();
            }
        }
    }
}
