/*
 * Pipe minigame: when the map reports it is solved, OpenBox swaps the map for the box and shakes
 * the clothes after 0.5 s. Collecting the clothes finishes the game.
 */
using DG.Tweening;
using UnityEngine;

public class WaterPipeDialog : CMiniGameDialog
{
    [SerializeField]
    private WaterPipeMap waterPipeMap;

    [SerializeField]
    private GameObject box;

    [SerializeField]
    private RectTransform clothes;

    protected override void ReadyPlay()
    {
        base.ReadyPlay();
        waterPipeMap.Init(OpenBox);
    }

    private void OpenBox()
    {
        box.gameObject.SetActive(true);
        waterPipeMap.gameObject.SetActive(false);

        var seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.Append(clothes.DOShakeRotation(0.5f, Vector3.forward * 10, 10, 90, false));
    }

    public void OnCollectClothes()
    {
        GameFinish();
    }
}
