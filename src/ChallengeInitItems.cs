/*
 * Builds a find-the-odd-one challenge: a grid of one option sprite, each item randomly mirrored,
 * with the answer sprite in a single random inner cell. Init sizes cells from the sprite's aspect,
 * fits columns and rows to the content rect, spawns the items and queues per-item shifts in
 * _action. A scheduled step then disables the GridLayoutGroup, applies those shifts and moves
 * answer onto the answer image. A tap is judged once by its distance to answer; a miss raises
 * ChallengeFailEvent, whose listener ShowResult flashes the answer and then raises
 * ChallengeTimeOutEvent.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ChallengeInitItems : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Image backGround;
    [SerializeField]
    private Transform content;
    [SerializeField]
    private float scaleValue = 1;
    [SerializeField]
    private float coverSize = 0.3f;
    [Space(30)]
    [SerializeField]
    public Image correctMarkPrefab;
    [SerializeField]
    public Image wrongMarkPrefab;

    [SerializeField]
    public RectTransform answer;
    public Sprite option_answer;

    private GridLayoutGroup layout;
    private RectTransform rect;
    private Sprite option_other;
    private Image answerImage;
    private const float maxSize = 300;
    /// <summary>
    /// Position shifts gathered while items spawn; they run only after the layout group is
    /// disabled, since an active grid would reposition the cells again.
    /// </summary>
    private Action _action;
    private float minScale = 0.25f;
    private bool isEnding;
    private Vector2 size;

    void Awake()
    {
        LoadSprites();
        GameEvents.ChallengeFailEvent.AddListener(ShowResult);
    }

    private void Start()
    {
        Init();
    }

    private void OnDestroy()
    {
        GameEvents.ChallengeFailEvent.RemoveListener(ShowResult);
    }

    private void Init()
    {
        layout = content.GetComponent<GridLayoutGroup>();
        rect = content.GetComponent<RectTransform>();

        // Reads option_other and scaleValue here, so SetAnswer and SetDifficulty change the layout
        // only when called before Start.
        size = GetOptionSize(option_other.bounds.size) * scaleValue;

        layout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        layout.cellSize = size;
        // Negative spacing of a fifth of the cell width makes neighbours overlap, so 300 wide
        // cells step by 240.
        layout.spacing = Vector2.left * size.x * 0.2f;

        // Example with a 1080 × 1500 rect and 300 × 150 cells: 1080 / 240 = 4.5 → 5, plus 1 gives
        // 6 columns; rows use only the uncovered height, 1500 / 105 ≈ 14.3 → 15, so 90 items.
        int column = FloatToInt(rect.sizeDelta.x / (size.x - Mathf.Abs(layout.spacing.x))) + 1;
        layout.constraintCount = column;
        int row = FloatToInt(rect.sizeDelta.y / (size.y * (1 - coverSize)));
        int count = column * row;
        int key = GetKey(column, row, count);

        LoadChallengeItem(count, column, size, key);
        // Disables the layout before running the queued shifts so they are not undone, then aligns
        // answer with the answer image's final position.
        Timer.Schedule(0, () =>
        {
            layout.enabled = false;
            if (_action != null)
            {
                _action();
            }

            if (answerImage != null)
            {
                answer.transform.position = answerImage.transform.position;
                answerImage.rectTransform.sizeDelta = GetOptionSize(option_answer.bounds.size) * scaleValue;
            }
        }, this);
    }

    private int FloatToInt(float value)
    {
        // Rounds any positive value with a fraction up: 3.25 gives 32.5 % 10 = 2.5 > 0 → 4, while
        // 3.0 stays 3.
        if (value * 10 % 10 > 0)
        {
            return (int)value + 1;
        }
        return (int)value;
    }

    private int GetKey(int column, int row, int count)
    {
        int key;
        while (true)
        {
            // Keeps key out of the first and last rows and off the edge columns, with a wider
            // right margin above 7 columns. The loop ends only when some keyColumn with
            // 2 ≤ keyColumn < column - 1 exists, so it needs at least 4 columns.
            key = new System.Random().Next(column, count - column);
            int keyColumn = key % column;
            if (keyColumn > 1 && keyColumn < column - (column > 7 ? 2 : 1))
                break;
        }
        return key;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // isEnding is set before judging, so only the first tap counts, right or wrong.
        if (isEnding) return;
        isEnding = true;
        var tapPos = (Vector2)Camera.main.ScreenToWorldPoint(eventData.position);
        MatchResult result = MatchAnswer(tapPos);
        if (result == MatchResult.Correct)
        {
            GameEvents.ClickMatchedEvent.Invoke(0);
        }
        else if (result == MatchResult.Wrong)
        {
            var mark = Instantiate(wrongMarkPrefab, transform);
            mark.transform.position = tapPos;
            // ShowResult runs as this event's listener.
            GameEvents.ChallengeFailEvent.Invoke();
        }
    }

    private MatchResult MatchAnswer(Vector2 position)
    {
        var result = MatchResult.Wrong;
        // The tap was converted to world space, so 1.5 is a world-unit radius around the answer's
        // centre.
        if (Vector2.Distance(position, answer.position) < 1.5f)
        {
            var correctMarkObj = Instantiate(correctMarkPrefab, transform);
            correctMarkObj.transform.position = answer.position;
            float max = Mathf.Max(size.x, size.y * (1 - coverSize));
            // Scale is the larger of cell width and visible row height over the mark's own width,
            // plus scaleValue: 300 / 100 + 1 = 4.
            correctMarkObj.transform.localScale = Vector3.one * (max / correctMarkObj.rectTransform.sizeDelta.x + 1 * scaleValue);

            result = MatchResult.Correct;
        }
        return result;
    }

    private void LoadSprites()
    {
        Sprite bg;
        Singleton<ChallengeAssetManager>.Instance.GetSprite(out bg, out option_answer, out option_other);
        backGround.sprite = bg;
        backGround.color = Singleton<ChallengeAssetManager>.Instance.GetBgColor();
    }

    private void LoadChallengeItem(int count, int column, Vector2 size, int key)
    {
        for (int i = 0; i < count; i++)
        {
            var image = Singleton<ChallengeAssetManager>.Instance.SpawnItems(content);
            int flip = UnityEngine.Random.Range(0, 2);
            image.transform.localScale = new Vector3(flip == 0 ? -1 : 1, 1, 1);
            if (i >= column)
            {
                int curRow = i / column;
                // Odd rows shift left by half a cell, truncated to int, and each row from the
                // second rises by coverSize of a cell per row index; row 2 with 150 high cells
                // rises 90, so rows overlap.
                int offect = i / column % 2 == 0 ? 0 : (int)(size.x / 2);
                _action += () => image.rectTransform.anchoredPosition =
                    new Vector2(image.rectTransform.anchoredPosition.x - offect,
                    image.rectTransform.anchoredPosition.y + size.y * coverSize * curRow);
            }

            // Comparing with i + 1 places the answer at item index key - 1.
            if (key == i + 1)
            {
                image.sprite = option_answer;
                answerImage = image;
            }
            else
            {
                image.sprite = option_other;
            }
        }
    }
	
	public void SetAnswer(Sprite optionAnswer, Sprite optionOther)
    {
        option_answer = optionAnswer;
        option_other = optionOther;
    }

    public void SetDifficulty(float scale)
    {
        scaleValue = scale;
        // Clamps to minScale, so 0.1 becomes 0.25.
        scaleValue = scaleValue < minScale ? minScale : scaleValue;
    }

    private void ShowResult()
    {
        isEnding = true;
        answerImage.color = Color.red;
        // Red fades to white over 0.8 s for three yoyo loops after a 0.5 s delay, about 2.9 s in
        // all, before the timeout event fires.
        answerImage.DOColor(Color.white, 0.8f).SetLoops(3, LoopType.Yoyo).SetDelay(0.5f).OnComplete(() =>
        {
            GameEvents.ChallengeTimeOutEvent.Invoke();
        });
    }

    /// <summary>
    /// Rings the odd item with the story's area hint; it goes with the answer mark and this grid.
    /// </summary>
    public void ShowHint()
    {
        // Parented under answer, which Init moved onto the answer image, and sized to that image.
        var hint = Instantiate(Resources.Load<AreaHintAnim>("Prefabs/Effects/AreaHint"), answer);
        hint.GetComponent<RectTransform>().sizeDelta = answerImage.rectTransform.sizeDelta;
    }

    private Vector2 GetOptionSize(Vector2 size)
    {
        // Scales the longer side to maxSize and keeps the aspect: bounds differing by under 0.1
        // become 300 × 300, and 2 × 1 becomes 300 × 150.
        if (Mathf.Abs(size.x - size.y) < 0.1f)
        {
            size = new Vector2(maxSize, maxSize);
        }
        else if (size.x > size.y)
        {
            size = new Vector2(maxSize, size.y / size.x * maxSize);
        }
        else
        {
            size = new Vector2(size.x / size.y * maxSize, maxSize);
        }
        return size;
    }
}
