/*
 * Builds one chapter from a JSON node and copies its levels from a shared dictionary of LevelInfo
 * keyed by level id. The chapter Id comes from the node's position. Each copy is then given its
 * own order, mission type and clue flag, which leaves the shared entries unchanged.
 */
using System.Collections.Generic;
using SimpleJSON;
public class ChapterInfo
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string Question { get; set; }
    public string QuestionKey { get; set; }
    public int AnswerIndex { get; set; }
    public int StoryId { get; set; }
    public LevelInfo[] LevelList { get; set; }

    public string PuzzleDialog { get; set; }
    public string GameGuide { get; set; }

    public int AnswerCount { get; set; }
    /// <summary>
    /// A chapter is flexible only when answer_count is positive; a missing answer_count reads as 0,
    /// so that chapter is not flexible.
    /// </summary>
    public bool IsFlexibleMode => AnswerCount > 0;

    public static ChapterInfo ParseChapterInfo(Dictionary<int, LevelInfo> levelInfos, JSONNode jsonNode, int index)
    {
        // Ids are 1-based: the node at index 0 becomes chapter 1.
        int id = index + 1;
        string title = jsonNode["title"];
        string description = jsonNode["description"];
        string question = jsonNode["question"];
        string questionKey = jsonNode["question_key"];
        string gameGuide = jsonNode["game_guide"];
        int storyId = 0;
        if (jsonNode["story"].IsNumber)
        {
            storyId = jsonNode["story"].AsInt;
        }
        // -1 stands for a chapter whose answer_index is absent or not a number.
        int answerIndex = -1;
        if (jsonNode["answer_index"] && jsonNode["answer_index"].IsNumber)
        {
            answerIndex = jsonNode["answer_index"].AsInt;
        }
        int enableLevelCount = -1;
        UserStrategy.IsRetentionTestMode();

        // clue_levels holds 1-based level orders, which are compared against each copy's Order
        // below.
        var clueOrders = new List<int>();
        var clueLevelsArray = jsonNode["clue_levels"].AsArray;
        if (clueLevelsArray != null)
        {
            for (int i = 0; i < clueLevelsArray.Count; i++)
            {
                clueOrders.Add(clueLevelsArray[i].AsInt);
            }
        }
        string puzzleDialog = jsonNode["puzzle"];
        var levelsArray = jsonNode["levels"].AsArray;
        LevelInfo[] levelList = null;
        if (levelsArray != null)
        {
            int availableLength = levelsArray.Count;
            if (enableLevelCount > 0 && availableLength > enableLevelCount)
            {
                availableLength = enableLevelCount;
            }

            levelList = new LevelInfo[availableLength];
            for (int i = 0; i < availableLength; i++)
            {
                // Each levels entry is a pair of the mission type as an integer and the level id;
                // the id must be a key of levelInfos, or the dictionary indexer throws.
                JSONArray jsonArray = levelsArray[i].AsArray;
                MissionType missionType = (MissionType)jsonArray[0].AsInt;
                int levelId = jsonArray[1].AsInt;
                // The chapter edits a clone, so Order, MissionType and IsClue set here never reach
                // the shared LevelInfo in the dictionary.
                levelList[i] = (LevelInfo)levelInfos[levelId].Clone();
                levelList[i].Order = i + 1;
                levelList[i].MissionType = missionType;
                // Without clue_levels, IsClue keeps whatever value the cloned LevelInfo already
                // had.
                if (clueOrders.Count > 0)
                {
                    levelList[i].IsClue = clueOrders.Contains(levelList[i].Order);
                }
            }
        }

        return new ChapterInfo()
        {
            Id = id,
            Title = title,
            Description = description,
            Question = question,
            QuestionKey = questionKey,
            AnswerIndex = answerIndex,
            StoryId = storyId,
            LevelList = levelList,
            PuzzleDialog = puzzleDialog,
            GameGuide = gameGuide,
            AnswerCount = jsonNode["answer_count"].AsInt
        };
    }
}
