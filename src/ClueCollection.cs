/*
 * Shows a collected clue as a prefab popup, animates it in, and animates it out after a tap, an
 * analyse request or a game timeout. The static Collect method creates the instance, stores the
 * completion callback and calls ShowClue, which fills the content, decides whether the check
 * button appears and starts the show animation. All three exit paths go through HideAnim. HideAnim
 * runs only once per instance, reports a bool through the callback and destroys the object when
 * the hide sequence ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ClueCollection : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private RawImage characterImage;
    [SerializeField] private Image clueImage;
    [SerializeField] private Text title;
    [SerializeField] private GameObject checkBtn;
    [SerializeField] private Text clueText;

    private float animDuration = 0.4f;
    private bool isHiding;
    /// <summary>
    /// Receives the popup's result: true if the clue counts as analysed, false otherwise.
    /// </summary>
    private System.Action<bool> onCompletion;
    /// <summary>
    /// Set by ShowClue when it marks a clue as analysed itself; it forces the completion result to
    /// true whatever exit path is taken.
    /// </summary>
    private bool isAnalysed;

    public static void Collect(Transform parent, int storyId, Sprite clueSprite, Clue clue
                               , System.Action<bool> completion)
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/ClueCollection"), parent);
        ClueCollection collection = obj.GetComponent<ClueCollection>();
        // The callback is stored before ShowClue runs, so it is in place before any exit path can
        // use it.
        collection.onCompletion = completion;
        collection.ShowClue(storyId, clueSprite, clue);
    }
    
    void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so a timeout while the popup is open
        // closes it with a false result.
        GameEvents.GameTimeoutEvent.AddListener(OnTimeout);
    }

    void OnDestroy()
    {
        GameEvents.GameTimeoutEvent.RemoveListener(OnTimeout);
    }

    public void ShowClue(int storyId, Sprite clueSprite, Clue clue)
    {
        // The character image is loaded only for positive story ids; otherwise it keeps whatever
        // texture the prefab has.
        if (storyId > 0)
            ShowClueCharacter(storyId);
        clueImage.sprite = clueSprite;
        clueText.text = clue.GetText();
        if (TestHelper.ShouldMiniGameMode())
        {
            // In mini game mode, a clue with no puzzle dialog or with "ImportantClueDialog" is
            // marked analysed and saved right away, with no check button. Any other clue shows the
            // check button only while it is not yet analysed. Outside this mode the button is
            // always hidden.
            if (string.IsNullOrEmpty(clue.PuzzleDialog) || clue.PuzzleDialog.Equals("ImportantClueDialog"))
            {
                checkBtn.gameObject.SetActive(false);
                if (!ClueRecodeManager.IsClueAnalysed(clue))
                {
                    isAnalysed = true;
                    clue.SetAnalyse(true);
                    ClueRecodeManager.Instance.SaveClueRecode(clue);
                }
            }
            else
            {
                checkBtn.gameObject.SetActive(!ClueRecodeManager.IsClueAnalysed(clue));
            }
        }
        else
        {
            checkBtn.gameObject.SetActive(false);
        }
        
        PlayAnim();
    }

    private void ShowClueCharacter(int storyId)
    {
        var tex = StoryAssetsManager.Instance.GetStoryClueCharacter(storyId);
        if (tex != null)
        {
            characterImage.texture = tex;
            characterImage.SetNativeSize();
        }
    }

    void PlayAnim()
    {
        // Start values: the character begins at a quarter of its size and the clue and title at a
        // fifth, with everything transparent. Every tween is joined, so all of them run in
        // parallel for animDuration, which is 0.4s.
        characterImage.transform.localScale = Vector2.one / 4f;
        clueImage.transform.localScale = Vector2.one / 5f;
        title.transform.localScale = Vector2.one / 5f;
        characterImage.SetAlpha(0f);
        clueImage.SetAlpha(0);
        title.SetAlpha(0f);
        clueText.SetAlpha(0f);
        canvasGroup.alpha = 0f;
        DOTween.Sequence()
            .Append(clueImage.transform.DOScale(1f, animDuration)
                .SetEase(Ease.OutFlash))
            .Join(clueImage.DOFade(1, animDuration)
                .SetEase(Ease.OutFlash))
            .Join(characterImage.transform.DOScale(1f, animDuration))
            .Join(characterImage.DOFade(1, animDuration))
            .Join(canvasGroup.DOFade(1, animDuration))
            .Join(title.transform.DOScale(1f, animDuration)
                .SetEase(Ease.OutBack))
            .Join(title.DOFade(1, animDuration)
                .SetEase(Ease.OutBack))
            .Join(clueText.DOFade(1, animDuration));
    }

    void HideAnim(bool isAnalyse)
    {
        // Tap, analyse and timeout can all arrive; only the first starts the hide, so the callback
        // is scheduled at most once from here.
        if (isHiding)
            return;
        isHiding = true;
        DOTween.Sequence()
            .Append(title.transform.DOScale(Vector2.zero, animDuration)
                .SetEase(Ease.InBack))
            .Join(title.DOFade(0, animDuration)
                .SetEase(Ease.InBack))
            .Join(clueText.DOFade(0, animDuration))
            .Join(clueImage.transform.DOScale(Vector2.zero, animDuration)
                .SetEase(Ease.InBack))
            .Join(clueImage.DOFade(0, animDuration)
                .SetEase(Ease.InBack))
            .Join(canvasGroup.DOFade(0, animDuration))
            .Insert(0.2f, characterImage.transform.DOScale(Vector2.zero, animDuration))
            .Insert(0.2f, characterImage.DOFade(0, animDuration))
            .OnComplete(() =>
            {
                Destroy(gameObject);
            });
        if (onCompletion != null)
        {
            // The callback fires at 0.4 - 0.2 = 0.2s, while the popup is still fading and before
            // it is destroyed.
            Timer.Schedule(animDuration - 0.2f, () =>
            {
                if (isAnalysed)
                {
                    onCompletion(true);
                    return;
                }
                onCompletion(isAnalyse);
            }, this);
        }
    }

    public void OnTap()
    {
        HideAnim(false);
    }

    public void OnAnalyse()
    {
        HideAnim(true);
    }

    private void OnTimeout()
    {
        HideAnim(false);
    }
}
