/*
 * Throws a randomly chosen block along an arc to a random point in the upper part of the window,
 * crushes it, slides the arm off screen and plays the clown's smile, which destroys this performer
 * at its end. Clicking the block destroys the performer at once. The index chosen in Start picks
 * both the intact and the crushed sprite, so blockCrushSprite needs at least as many entries as
 * blockSprite. mainTween and levelClown are inherited fields.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BlockMode : SpecialEventPerformer
{

    [SerializeField]
    private BlockItem blockItem;

    [SerializeField]
    private RectTransform arm;

    [SerializeField]
    private RectTransform hand;

    [SerializeField]
    private Sprite[] blockSprite;

    [SerializeField]
    private Sprite[] blockCrushSprite;

    /// <summary>
    /// Shared by Start and the crush callback so the crushed sprite matches the thrown one.
    /// </summary>
    private int blockIdx;

    private void Start()
    {
        blockIdx = GetRandomIdx();
        blockItem.Init(blockSprite[blockIdx], OnClickEvent,blockIdx);

        Throw();
    }

    private void Throw()
    {
        Vector3 target = GetRandomTarget();
        float distance = Vector2.Distance(blockItem.transform.position, target);

        mainTween = DOTween.Sequence();
        // The arm and hand wind back together over 0.7 seconds, then swing forward over 0.2
        // seconds before the block leaves.
        mainTween.Append(arm.DOLocalRotate(Vector3.forward * -25, 0.7f).SetEase(Ease.OutQuad))
                .Join(hand.DOLocalRotate(Vector3.forward * -15, 0.7f).SetEase(Ease.OutQuad))
                .Append(arm.DOLocalRotate(Vector3.forward * -15, 0.2f).SetEase(Ease.InQuad))
                .Join(hand.DOLocalRotate(Vector3.zero, 0.2f).SetEase(Ease.InQuad))
                .Append(blockItem.transform.DOJump(target, 2, 1, distance / 10f))
                .AppendCallback(() =>
                {
                    blockItem.Crush(blockCrushSprite[blockIdx]);
                    Transform trans = blockItem.transform;
                    // Moving the crushed block to this object's parent keeps it alive after the
                    // performer is destroyed, and first sibling draws it behind its siblings.
                    trans.SetParent(transform.parent);
                    trans.SetAsFirstSibling();

                })
                .Append(ArmExit())
                .Join(levelClown.SinisterSmile(this, null));
    }

    private Sequence ArmExit()
    {
        Sequence sequence = DOTween.Sequence();

        // Lowers the arm by half the screen height over 0.5 seconds.
        sequence.Append(arm.DOAnchorPosY(arm.anchoredPosition.y - Screen.height / 2f, 0.5f));

        return sequence;
    }


    private int GetRandomIdx()
    {
        return Random.Range(0, blockSprite.Length);
    }

    private Vector3 GetRandomTarget()
    {
        Vector2 windowSize = GetComponent<RectTransform>().sizeDelta;
        // Keeps a 100-unit margin from each edge. For a 1080 by 1920 window, x falls in -440 to
        // 440 and y falls in 200 to 860.
        float windowWidth = windowSize.x / 2 - 100;
        float windowHeight = windowSize.y / 2 - 100;

        Vector2 randomPos = new Vector2(Random.Range(-windowWidth, windowWidth), Random.Range(200, windowHeight));

        // DOJump moves to a world position, so the local point is converted first.
        return transform.TransformPoint(randomPos);
    }

    private void OnClickEvent()
    {
        Destroy(gameObject);
    }
}
