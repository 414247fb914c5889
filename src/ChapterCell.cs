/*
 * Shows one chapter in a chapter list: its title, its cover, its lock state and, in score mode,
 * its answer progress and best class. Clicks go to the chapter's level list, or straight into the
 * first level of the current chapter. SetChapterInfo must run first, because SetProgress and
 * OnClick read the stored chapterInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChapterCell : MonoBehaviour
{
    public Image frameImage;
    public RawImage coverImage;
    public Text chapterText;
    public Button cellButton;
    public CanvasGroup lockedMask;
    public Image lockPart1;
    public Image lockPart2;
    public ParticleSystem particleUnlock;

    [SerializeField] GameObject proGroup;
	[SerializeField] GameObject classGroup;
	[SerializeField] Text proTxt;
	[SerializeField] ProgressBar progressBar;
	[SerializeField] Image classImg;
    [SerializeField] Image proImg;
	[SerializeField] Image answerImg;
	[SerializeField] Sprite[] classSprites;
	[SerializeField] Sprite[] proSprites;
	[SerializeField] Sprite[] answerSprites;

    ChapterInfo chapterInfo;

    public void SetChapterInfo(ChapterInfo chapterInfo, Texture2D cover)
    {
        this.chapterInfo = chapterInfo;

        chapterText.text = chapterInfo.Title;
        coverImage.texture = cover;

		bool isLocked = true;
		// A chapter opens once the one before it is passed. With PassedChapter 2, chapters up to 3
		// are unlocked and chapter 4 is locked.
		if (LevelManager.Instance.PassedChapter + 1 < chapterInfo.Id){
			isLocked = true;
		}else{
			isLocked = false;
		}
		SetLocked(isLocked);

		SetProgress(isLocked);
    }

	void SetProgress(bool isLocked)
	{
		// The bar object is always hidden here, though its value is still set below.
		progressBar.gameObject.SetActive(false);
		
		if (!TestHelper.ShouldScoreMode())
		{
			classGroup.gameObject.SetActive(false);
			proGroup.gameObject.SetActive(false);
            return;
		}

		proGroup.gameObject.SetActive(!isLocked);
		// Passed means a later chapter has been passed, or this is the latest one and its passed
		// level count reaches the length of the level list.
		bool isPassed = (LevelManager.Instance.PassedChapter > chapterInfo.Id - 1) 
			|| (LevelManager.Instance.PassedChapter == chapterInfo.Id - 1 && LevelManager.Instance.PassedLevel >= chapterInfo.LevelList.Length);
		classGroup.gameObject.SetActive(isPassed);
		if (!isLocked){
			int count = ChapterProgressManager.Instance.GetChapterAnswerCount(chapterInfo.Id);
			int total = ChapterProgressManager.Instance.GetChapterTotalAnswerCount(chapterInfo.Id);
			bool isDone = (count >= total);

			proTxt.text = $"{count}/{total}";
			// Example: 3 of 4 answers gives 0.75 and the not-done sprites; the text turns white
			// only when done.
			progressBar.SetValue(new ProgressPlusData(){value = (float) count/total});
			answerImg.sprite = isDone ? answerSprites[1] : answerSprites[0];
            proImg.sprite = isDone ? proSprites[1] : proSprites[0];
			proTxt.color = isDone ? Color.white : proTxt.color;
			string maxClassName;
			int maxClassGrade = ChapterProgressManager.Instance.GetChapterClass(chapterInfo.Id, out maxClassName);
			// A grade of -1 hides the class badge, even for a passed chapter.
			if (maxClassGrade == -1){
				classGroup.gameObject.SetActive(false);
				return;
			}
			// A grade past the sprite array keeps whatever sprite the image already has.
			if (maxClassGrade < classSprites.Length){
				classImg.sprite = classSprites[maxClassGrade];
			}
		}
	}

    void SetLocked(bool locked)
    {
        cellButton.interactable = !locked;
        lockedMask.gameObject.SetActive(locked);
    }

    public void Lock()
    {
        SetLocked(true);
    }

    public void PlayUnlockAnimation()
    {
        // The lock lifts and flips, and the mask fades, before the particles and the frame bounce.
        // The button stays non-interactive until OnComplete unlocks it.
        DOTween.Sequence().Append(
            lockPart2.rectTransform.DOAnchorPosY(lockPart2.rectTransform.anchoredPosition.y + 28f, 0.5f).SetEase(Ease.OutExpo)
        ).Append(
            lockPart2.rectTransform.DORotate(new Vector3(0f, 180f, 0f), 0.5f)
        ).Append(
            lockedMask.DOFade(0f, 0.5f)
        ).AppendCallback(() => {
            particleUnlock.gameObject.SetActive(true);
        }).Append(
            frameImage.rectTransform.DOScale(1.08f, 0.25f)
        ).Append(
            frameImage.rectTransform.DOScale(1f, 0.35f).SetEase(Ease.OutBounce)
        ).OnComplete(() => {
            SetLocked(false);
        });
    }

    public void SetChapterFrame(Sprite frameSprite)
    {
        frameImage.sprite = frameSprite;
    }

    public void OnClick()
    {
		// On level 1 of the current chapter, the tap opens that level directly instead of the
		// level list.
		if (LevelManager.Instance.CurrentLevel == 1 && LevelManager.Instance.CurrentChapter == chapterInfo.Id)
		{
			SceneNavigator.GotoLevel(LevelManager.Instance.CurrentChapter, LevelManager.Instance.CurrentLevel);
		}
		else
		{
			SceneNavigator.GotoLevelList(chapterInfo.Id);	
		}

        FirebaseAnalyticsUtil.recordUserBehavior("Chapter_click");
    }
}
