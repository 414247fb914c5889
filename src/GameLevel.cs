/*
 * Loads a level's picture prefabs and builds a play session from them. GameSession reads answer
 * positions from the prefabs' diff items and trims them to a per-chapter count in FiltrateAnswer.
 * It then saves the result through AnswerRecodeManager. Clue answers come first; the rest are
 * picked so that none lies within 160 units of another, and none was recorded earlier for the
 * level unless that record had to be reset.
 */
using System.Linq;
using UnityEngine;
public class GameLevel
{
    public int Id { get; private set; }
    public int LevelOrder { get; private set; }
    public PictureArea PicturePrefab { get; private set; }
    public PictureArea PicturePrefabB { get; private set; }
    public int AnswerCount { get; private set; } = 5;
    public LevelInfo LevelInfo { get; private set; }

    public MissionType MissionType => this.LevelInfo.MissionType;

    public static GameLevel LoadLevel(ChapterInfo chapterInfo, LevelInfo levelInfo)
    {
        var level = new GameLevel();
        level.Id = levelInfo.Id;
        level.LevelOrder = levelInfo.Order;

        // Same levels need two prefabs, "a" and "b"; other types load one and leave PicturePrefabB
        // null.
        if (levelInfo.MissionType == MissionType.Same)
        {
            level.PicturePrefab = StoryAssetsManager.Instance.GetSamePictureAreaPrefab(levelInfo.Id, "a");
            level.PicturePrefabB = StoryAssetsManager.Instance.GetSamePictureAreaPrefab(levelInfo.Id, "b");
        }
        else
        {
            level.PicturePrefab = StoryAssetsManager.Instance.GetPictureAreaPrefab(levelInfo.Id);
        }
        level.LevelInfo = levelInfo;
        return level;
    }
}

public class GameSession
{
    public GameLevel RawLevel { get; private set; }

    public PictureAnswer[] Answers { get; private set; }
    public PictureAnswer[] AnswersB { get; private set; }

    public GameSession(GameLevel level)
    {
        this.RawLevel = level;

        // 初始化答案集合
        int answerArrayLength = level.PicturePrefab.diffItems.Length;
        this.Answers = new PictureAnswer[answerArrayLength];

        bool isSame = level.MissionType == MissionType.Same;
        for (int i = 0; i < answerArrayLength; i++)
        {
            DiffItem item = level.PicturePrefab.diffItems[i];
            // Each answer keeps its diff item's anchored position and its index in diffItems.
            this.Answers[i] = new PictureAnswer(item.GetComponent<RectTransform>().anchoredPosition, i);

            // 非半同半异模式时，需要把异的Item设置为隐藏
            if (!isSame)
            {
                item.gameObject.SetActive(false);
            }
        }

        // 半同半异时需要存储图B的答案集合
        if (isSame)
        {
            answerArrayLength = level.PicturePrefabB.diffItems.Length;
            this.AnswersB = new PictureAnswer[answerArrayLength];
            for (int i = 0; i < answerArrayLength; i++)
            {
                DiffItem item = level.PicturePrefabB.diffItems[i];
                this.AnswersB[i] = new PictureAnswer(item.GetComponent<RectTransform>().anchoredPosition, i);
            }
        }
        // FiltrateAnswer replaces Answers with the chosen subset before it is saved; AnswersB is
        // never filtered.
        FiltrateAnswer(level);
        AnswerRecodeManager.Instance.SaveAnswer(this);
    }

    void FiltrateAnswer(GameLevel level)
    {
        var hasClueLevel = level.LevelInfo.IsClue;
        var cacheAnswers = AnswerRecodeManager.Instance.GetLevelAnswers(level.Id);
        var chapter = LevelManager.Instance.GetCurrentChapter();
        // The default cap is 5. In non-flexible chapters with more than 4 answers, chapter 1
        // allows 3 and chapter 2 allows 4; with 4 or fewer they allow all. Chapter 1 with 7
        // answers gives 3, and with 4 answers gives 4. The Min then caps it at the answer count,
        // so 3 answers under cap 5 gives 3.
        int maxCount = 5;
        if (!chapter.IsFlexibleMode)
        {
            if (chapter.Id == 1)
            {
                maxCount = Answers.Length > 4 ? 3 : Answers.Length;
            }
            else if (chapter.Id == 2)
            {
                maxCount = Answers.Length > 4 ? 4 : Answers.Length;
            }
        }
        maxCount = Mathf.Min(Answers.Length, maxCount);
        PictureAnswer[] answers = new PictureAnswer[maxCount];
        int answerIdx = 0;
        if (hasClueLevel)
        {
            // Clue Order is 1-based, so clue order 2 takes Answers[1]; clue answers fill the first
            // slots.
            for (int i = 0; i < level.LevelInfo.Clues.Length; i++)
            {
                Clue clue = level.LevelInfo.Clues[i];
                answers[answerIdx++] = Answers[clue.Order - 1];
            }
        }
        void LoopSetupAnswer()
        {
            for (var i = 0; i < Answers.Length && answerIdx < maxCount; i++)
            {
                var localI = i;
                // Clue indices are skipped, since the clue pass already placed them.
                if (level.LevelInfo.Clues.Any(x => localI == x.Order - 1))
                {
                    continue;
                }
                // An answer already chosen is at distance 0 from itself, so it fails the 160-unit
                // test and can't be added twice, even on the retry.
                if (IsAvailableAnswer(answers, cacheAnswers, i))
                {
                    answers[answerIdx++] = Answers[i];
                }
            }
        }
        LoopSetupAnswer();
        // If the cache left too few candidates, the level's record is reset and the search runs
        // once more from answerIdx, this time with no cache.
        if (answerIdx < maxCount)
        {
            AnswerRecodeManager.Instance.ResetAnswer(level.Id);
            cacheAnswers?.Clear();
            LoopSetupAnswer();
        }
        // If still short, the array is cut to the answers found, so Answers can hold fewer than
        // maxCount.
        if (answerIdx < maxCount)
        {
            System.Array.Resize(ref answers, answerIdx);
        }
        Answers = answers;
    }
    /// <summary>
    /// 查询当前随机列表中是否有同屏的全周围随机位置，如有则判断不可用
    /// </summary>
    private bool IsAvailableAnswer(PictureAnswer[]availableAnswers, System.Collections.Generic.List<int> cacheAnswers, int answerOrder)
    {
        // Cached indices are never available. Any other index is available when no chosen non-null
        // answer lies closer than 160 units. A candidate at (100, 100) is about 141 from a chosen
        // (0, 0) and is rejected, while one at (200, 0) is accepted.
        if (!(cacheAnswers?.Contains(answerOrder) == true))
        {
            var result = System.Array.Find(availableAnswers, x => x != null && Vector2.Distance(x.Position, Answers[answerOrder].Position) < 160f);
            if (availableAnswers.Length == 0 || result == null)
            {
                return true;
            }
        }
        return false;
    }
}
