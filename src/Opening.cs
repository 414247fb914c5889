/*
 * Plays a chapter intro: a scene image fades in, the characters appear one after another, and then
 * the title and dialog box animate in. After ten seconds or a skip, everything animates out and
 * the object is destroyed. The static Show loads a prefab named from the chapter's story id and
 * passes on the title and description, then Start runs the in animation. PlayOutAnim is guarded by
 * isPlayingOutAnim, so the timeout and OnSkip cannot both run it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Opening : MonoBehaviour
{
    public Image background;

    public Image sceneImg;

    public RectTransform titleRectT;

    public Text title;

    public OpeningCharacter[] characters;

    public RectTransform dialog;

    public Text dialogTxt;

    public GameObject telescopePrefab;

    private float titleInitPosY;

    private OpeningCharacter currentCharacter;

    private ChapterInfo chapterInfo;

    private Action onComplete;

    private bool isPlayingOutAnim;

    private bool isSkiped;

    /// <summary>
    /// Returns false when the chapter has no description or no prefab exists at the path; story id
    /// 7 gives Prefabs/Opening/C007.
    /// </summary>
    public static bool Show(Transform parent, int chapter, int level, Action onComplete)
    {
        ChapterInfo chapterConfig = LevelManager.Instance.GetChapter(chapter);
        if (!string.IsNullOrEmpty(chapterConfig.Description))
        {
            var path = $"Prefabs/Opening/C{chapterConfig.StoryId:000}";
            GameObject openingPrefab = Resources.Load<GameObject>(path);
            if (openingPrefab == null)
            {
                return false;
            }
            var opening = Instantiate(openingPrefab, parent);
            return opening.GetComponent<Opening>().Show(chapterConfig, level, onComplete);
        }
        return false;
    }

    private void Start()
    {
        // Captured before PlayAnim moves the title off its resting place, so DialogAnim can slide
        // it back.
        titleInitPosY = titleRectT.anchoredPosition.y;
        PlayAnim();
        if (telescopePrefab)
        {
            OpeningTelescope.Show(telescopePrefab, delegate
            {
            });
        }
    }

    public bool Show(ChapterInfo chapterInfo, int level, Action onComplete)
    {
        this.chapterInfo = chapterInfo;
        this.onComplete = onComplete;
        title.text = chapterInfo.Title;
        dialogTxt.text = chapterInfo.Description;
        return true;
    }

    private void PlayAnim()
    {
        UnityUtil.SetAlpha(sceneImg, 0f);
        titleRectT.anchoredPosition = new Vector2(titleRectT.anchoredPosition.x, titleRectT.sizeDelta.y);
        RectTransform dialogTxtRectT = dialogTxt.GetComponent<RectTransform>();
        // The dialog box height becomes the text height plus this padding, set 0.1 s later by the
        // timer.
        float dialogTextPadding = 210f;
        Timer.Schedule(0.1f, delegate
        {
            dialog.sizeDelta = new Vector2(dialog.sizeDelta.x, dialogTxtRectT.sizeDelta.y + dialogTextPadding);
        }, this);
        dialog.transform.localScale = new Vector2(dialog.transform.localScale.x, 0f);
        // The title and dialog stay hidden until every character has been shown.
        DOTween.Sequence().Append(sceneImg.DOFade(1f, 0.35f)).AppendCallback(delegate
        {
            ShowCharacters(DialogAnim);
        });
    }

    private void DialogAnim()
    {
        // The title drops in and the dialog opens, then a 10 s hold runs before the out animation.
        DOTween.Sequence().Append(titleRectT.DOAnchorPosY(titleInitPosY, 0.3f).SetEase(Ease.OutBack))
            .Append(dialog.DOScaleY(1f, 0.25f).SetEase(Ease.OutCubic))
            .AppendInterval(10f)
            .OnComplete(PlayOutAnim);
    }

    private void PlayOutAnim()
    {
        if (!isPlayingOutAnim)
        {
            isPlayingOutAnim = true;
            GameEvents.OpeningOutEvent.Invoke();
            DOTween.Sequence().Append(dialog.DOScaleY(0f, 0.25f).SetEase(Ease.InCubic)).AppendInterval(0.1f)
                .Append(titleRectT.DOAnchorPosY(0f + titleRectT.rect.height, 0.3f).SetEase(Ease.Flash).SetEase(Ease.InBack))
                .AppendCallback(HideCharacters)
                .AppendInterval(0.65f)
                .Append(CustomUtil.DoGroupFade(gameObject, 0f, 0.8f))
                .OnComplete(delegate
                {
                    // The object is destroyed and the callback run only when a callback was given.
                    if (onComplete != null)
                    {
                        Destroy(gameObject);
                        onComplete();
                    }
                });
        }
    }

    public void OnSkip()
    {
        if (!isSkiped && !isPlayingOutAnim)
        {
            isSkiped = true;
            PlayOutAnim();
        }
    }

    /// <summary>
    /// Starts at -1 so the first increment selects character 0.
    /// </summary>
    private int showCharacterIndex = -1;

    /// <summary>
    /// Each character's completion callback calls this again, which chains the characters in order.
    /// A skip stops the chain, so the passed onComplete never runs.
    /// </summary>
    private void ShowCharacters(Action onComplete)
    {
        if (isSkiped)
        {
            return;
        }
        showCharacterIndex++;
        if (showCharacterIndex < characters.Length)
        {
            currentCharacter = characters[showCharacterIndex];
            currentCharacter.Show(showCharacterIndex, delegate
            {
                ShowCharacters(onComplete);
            });
        }
        else if (onComplete != null)
        {
            onComplete();
        }
    }

    private void HideCharacters()
    {
        foreach (OpeningCharacter openingCharacter in characters)
        {
            openingCharacter.PlayOutAnim(null);
        }
    }
}
