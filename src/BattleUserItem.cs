/*
 * A marker on the progress track that starts at its anchor origin and, on each SetPos, slides
 * horizontally to the given x over half a second using DOTween.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BattleUserItem : MonoBehaviour
{
    [SerializeField] private RectTransform selfRect;
    [SerializeField] private Image header;
    [SerializeField] private Image ranking;
    [SerializeField] private Text rankingText;
    [SerializeField] private List<Sprite> rankingBg;

    private void Awake()
    {
        selfRect.anchoredPosition = Vector2.zero;
    }

    public void SetPos(float x)
    {
        selfRect.DOAnchorPosX(x, 0.5f);
    }
}
