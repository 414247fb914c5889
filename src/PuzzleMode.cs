/*
 * Runs a picture-swap puzzle followed by a blind-stripe transition. Init cuts the level picture
 * into a grid of sprites, creates a holder and a piece for each cell, and enables only a shuffled
 * subset. Each enabled piece gets a target position through SetOnClickAction and reports clicks to
 * CheckMatch. CheckMatch swaps two selected pieces and, once every enabled piece reports
 * isMatched, hides the puzzle and calls Initialize and then OnEnter. The stripes turn in
 * (OnEnter), the picture is hidden, they turn back out (OnExit), and OnExitComplete invokes the
 * completion callback and destroys this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PuzzleMode : MonoBehaviour
{
    [SerializeField] private PuzzleHolder holderPrefab;
    [SerializeField] private PuzzleItem itemPrefab;
    [SerializeField] private Image maskImage;
    [SerializeField] private RawImage image;
    [SerializeField] private RectTransform holderArea;
    [SerializeField] private RectTransform itemArea;
    /// <summary>
    /// Grid size: x is the number of columns and y the number of rows the picture is cut into.
    /// </summary>
    [SerializeField] private Vector2Int cutSize;
    /// <summary>
    /// Number of shuffled pieces put into play. It must not exceed cutSize.x * cutSize.y, or
    /// GetRange in Init throws.
    /// </summary>
    [SerializeField] private int randomCount;

    [Header("Blind")]
    [SerializeField] private RectTransform container;
    /// <summary>
    /// Width of each blind stripe, in container units.
    /// </summary>
    [SerializeField] private float cellSize = 200f;
    /// <summary>
    /// Z rotation in degrees applied to the stripe container.
    /// </summary>
    [SerializeField] private float rotation;
    [SerializeField] private Image cellPrefab;
    /// <summary>
    /// Only the pieces in play; cut pieces left out of it stay inactive and are never checked for
    /// completion.
    /// </summary>
    private List<PuzzleItem> puzzleList;
    /// <summary>
    /// First piece of a swap, held until a second, different piece is clicked.
    /// </summary>
    private PuzzleItem curPiece;
    /// <summary>
    /// True while a swap tween runs; CheckMatch ignores clicks until it finishes.
    /// </summary>
    private bool isMoving;
    private Action OnComplete;
    /// <summary>
    /// True while the guide preference is still 0, meaning the tutorial has not finished.
    /// </summary>
    private bool isGuide;

    /// <summary>
    /// Must run before Show, because the guide picks from puzzleList.
    /// </summary>
    public void Init(int levelId, Action onComplete)
    {
        isGuide = PlayerPrefs.GetInt("puzzle_mode_guide") == 0;
        puzzleList = new List<PuzzleItem>();
        
        var picture = MonoSingleton<StoryAssetsManager>.Instance.GetLevelPicture(levelId);
        image.texture = picture;
        var width = picture.width;
        var height = picture.height;
        Debug.Log("width = " + width);
        Debug.Log("height = " + height);
        // Float tile sizes place pieces, while the floored sizes cut sprites. For a 1000x800
        // picture with cutSize (3,2), tiles are 333.33x400 and the cell (2,1) sprite rect is
        // (666,400,333,400), so the last pixel column is left out.
        var tileWidth = (float)picture.width / cutSize.x;
        var tileHeight = (float)picture.height / cutSize.y;
        var itemList = new List<PuzzleItem>();
        foreach (var pair in ScaleTextureCutOut(picture, cutSize, Mathf.FloorToInt(tileWidth), Mathf.FloorToInt(tileHeight)))
        {
            var holder = Instantiate(holderPrefab, holderArea);
            var puzzle = Instantiate(itemPrefab, itemArea);
            var pos = pair.Key;
            // Grid coordinates times tile size. Cell (2,1) above gives (666.67,400).
            var originPos = new Vector2(pos.x * tileWidth, pos.y * tileHeight);
            puzzle.Init(pair.Value, originPos, holder);
            puzzle.gameObject.SetActive(false);
            itemList.Add(puzzle);
        }
        // Shuffling before GetRange makes the pieces in play a random subset of the grid.
        itemList.Shuffle();
        
        puzzleList.AddRange(itemList.GetRange(0, randomCount));
        var pairCount = puzzleList.Count / 2;
        var unpairedCount = puzzleList.Count % 2;
        // Pairs outer indices inward: with 5 pieces, 0 pairs with 4 and 1 with 3, and each
        // receives the other's origin as its target.
        for (var i = 0; i < pairCount; i++)
        {
            var idx1 = i;
            var idx2 = puzzleList.Count - 1 - i;
            var pos1 = puzzleList[idx1].originPos;
            var pos2 = puzzleList[idx2].originPos;
            puzzleList[idx1].gameObject.SetActive(true);
            puzzleList[idx1].SetOnClickAction(pos2, CheckMatch);
            puzzleList[idx2].gameObject.SetActive(true);
            puzzleList[idx2].SetOnClickAction(pos1, CheckMatch);
        }

        // With an odd count, the middle tile (index pairCount) is tied to a random other picked tile.
        // That tile's target is replaced by the middle tile's origin.
        if (unpairedCount == 1)
        {
            int idx2;
            do
            {
                idx2 = Random.Range(0, puzzleList.Count);
            } while (idx2 == pairCount);
            var idx1 = pairCount;
            var pos1 = puzzleList[idx1].originPos;
            var pos2 = puzzleList[idx2].newPos;
            puzzleList[idx1].gameObject.SetActive(true);
            puzzleList[idx1].SetOnClickAction(pos2, CheckMatch);
            puzzleList[idx2].gameObject.SetActive(true);
            puzzleList[idx2].SetOnClickAction(pos1, CheckMatch);
        }

        OnComplete = onComplete;
    }

    public void Show()
    {
        OperationGuide();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// A first click only selects. A second click on a different piece swaps the two anchored
    /// positions over 0.2s, then re-checks both.
    /// </summary>
    private void CheckMatch(PuzzleItem piece)
    {
        if (isMoving)
        {
            return;
        }
        if (curPiece)
        {
            if (curPiece == piece)
            {
                return;
            }
            // The first selection during the guide has already set the preference to 1, so this
            // turns the guide off for later selections.
            isGuide = PlayerPrefs.GetInt("puzzle_mode_guide") == 0;
            isMoving = true;
            curPiece.SetSelected(true);
            piece.SetSelected(true);
            var piecePos = piece.rectTransform.anchoredPosition;
            var original = curPiece.rectTransform.anchoredPosition;
            var sequence = DOTween.Sequence();
            sequence.Append(curPiece.rectTransform.DOAnchorPos(piecePos, 0.2f));
            sequence.Join(piece.rectTransform.DOAnchorPos(original, 0.2f));
            sequence.OnComplete(() =>
            {
                // The lambda reads the curPiece field, so CheckPos must run before it is cleared.
                // Blocking clicks through isMoving keeps the field unchanged meanwhile.
                curPiece.CheckPos();
                piece.CheckPos();
                curPiece = null;
                isMoving = false;
                // Completion needs every piece in play matched. The puzzle areas are hidden before
                // the blind transition starts.
                if (puzzleList.TrueForAll(x => x.isMatched))
                {
                    holderArea.gameObject.SetActive(false);
                    itemArea.gameObject.SetActive(false);
                    Initialize();
                    OnEnter();
                }
            });
        }
        else
        {
            curPiece = piece;
            curPiece.SetSelected(true);
            if (isGuide)
            {
                OperationNextGuide(piece);
            }
        }
    }
    
    /// <summary>
    /// Returns one sprite per grid cell keyed by (column,row), with row 0 at the texture's bottom.
    /// The sprite pivot is the top-left corner.
    /// </summary>
    private Dictionary<Vector2Int, Sprite> ScaleTextureCutOut(Texture2D originalTexture, Vector2Int cutSize, int newWidth, int newHeight)
    {
        var result = new Dictionary<Vector2Int, Sprite>();
        for (var row = 0; row < cutSize.y; row++)
        {
            for (var column = 0; column < cutSize.x; column++)
            {
                var cut = new Vector2Int(column, row);
                var sprite = Sprite.Create(originalTexture, new Rect(cut.x * newWidth, cut.y * newHeight, newWidth, newHeight), new Vector2(0, 1));
                result.Add(cut, sprite);
            }
        }
        return result;
    }

    private void OperationGuide()
    {
        if (isGuide)
        {
            // Points the tutorial hand at a random piece in play; clicking it advances to
            // OperationNextGuide.
            var item = CustomUtil.RandomValue(puzzleList);
            var panel = TutorialPanel.ButtonTutorial(item.GetComponent<Button>(), () => OperationNextGuide(item), false);
            panel.SetMaskAlpha(0);
            panel.SetClickHand(GetItemPos(item));
        }
    }

    /// <summary>
    /// Reached from the tutorial button and from CheckMatch on a first selection while guiding. It
    /// marks the guide done, then points at the partner.
    /// </summary>
    private void OperationNextGuide(PuzzleItem item)
    {
        PlayerPrefs.SetInt("puzzle_mode_guide", 1);
        // The partner is the piece whose newPos lies within 5 units of the clicked piece's origin.
        // If none is found, the current tutorial stays.
        var corItem = puzzleList.FirstOrDefault(x => Vector2.Distance(item.originPos, x.newPos) < 5);
        if (corItem != null)
        {
            TutorialPanel.Hide();
            var panel = TutorialPanel.ButtonTutorial(corItem.GetComponent<Button>(), null, false);
            panel.SetMaskAlpha(0);
            panel.SetClickHand(GetItemPos(corItem));
        }
    }

    /// <summary>
    /// Offsets half the rect size from the pivot in local space and converts the result to world
    /// space for the tutorial hand.
    /// </summary>
    private Vector3 GetItemPos(PuzzleItem item)
    {
        var rectTrans = item.GetComponent<RectTransform>();
        var rect = rectTrans.rect;
        var offsetVec = new Vector2(rect.width / 2, rect.height / 2);
        return rectTrans.TransformPoint(offsetVec);
    }

    /// <summary>
    /// Stops any running stripe sequence, so a new one does not fight the old tweens.
    /// </summary>
    private void KillTween()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
    }
    
    protected void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// Stripes created by Initialize. OnEnter and OnExit read it, so Initialize must run first.
    /// </summary>
    protected Image[] cellList;
    
    protected Sequence tweener;

    /// <summary>
    /// Builds stripes spanning the container's diagonal, so they still cover it after rotation.
    /// </summary>
    public void Initialize()
    {
        if (null == container)
        {
            container = GetComponent<RectTransform>();
        }

        var containerSize = container.rect.size;
        var length = containerSize.magnitude;
        // For 1080x1920 the diagonal is about 2202.8, so with cellSize 200 this gives 12 stripes.
        var count = Mathf.CeilToInt(length / cellSize);
        // Centres the row of stripes. With 12 stripes it starts at -1200, placing their centres
        // from -1100 to 1100.
        var startX = count * cellSize * -0.5f;
        cellList = new Image[count];
        for (var i = 0; i < count; i++)
        {
            var image = Instantiate(cellPrefab);
            image.rectTransform.SetParent(container, false);
            image.rectTransform.sizeDelta = new Vector2(cellSize, length);
            image.rectTransform.anchoredPosition = new Vector2(startX + (i + 0.5f) * cellSize, 0);
            cellList[i] = image;
        }

        container.localEulerAngles = Vector3.forward * rotation;
    }

    /// <summary>
    /// Turns each stripe from edge-on (90° about y) to flat, starting 0.02s after the previous one.
    /// With 12 stripes the whole sequence takes 0.72s.
    /// </summary>
    public void OnEnter()
    {
        KillTween();
        SetActive(true);
        
        tweener = DOTween.Sequence();
        var count = cellList.Length;
        
        for (var i = 0; i < count; i++)
        {
            cellList[i].rectTransform.localEulerAngles = Vector3.up * 90;
            tweener.Insert(i * 0.02f, cellList[i].rectTransform.DOLocalRotate(Vector3.zero, 0.5f, RotateMode.FastBeyond360));
        }
        
        tweener.OnComplete(OnEnterComplete);
    }

    /// <summary>
    /// Reverses OnEnter, turning the stripes edge-on from last to first.
    /// </summary>
    public void OnExit()
    {
        KillTween();
        tweener = DOTween.Sequence();
        
        var count = cellList.Length;
        var idx = 0;
        for (var i = count - 1; i >= 0; i--)
        {
            cellList[i].rectTransform.localEulerAngles = Vector3.zero;
            tweener.Insert(idx * 0.02f, cellList[i].rectTransform.DOLocalRotate(Vector3.up * 90, 0.5f, RotateMode.FastBeyond360));
            idx++;
        }
        
        tweener.OnComplete(OnExitComplete);
    }

    /// <summary>
    /// Hides the picture while the stripes cover it, then starts the exit.
    /// </summary>
    protected void OnEnterComplete()
    {
        image.enabled = false;
        maskImage.enabled = false;
        OnExit();
    }

    /// <summary>
    /// The callback runs before Destroy, and this object does not survive the transition.
    /// </summary>
    protected void OnExitComplete()
    {
        OnComplete?.Invoke();
        Destroy(gameObject);
    }
}
