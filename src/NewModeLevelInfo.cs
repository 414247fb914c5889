/*
 * Turns one level's JSON node into a NewModeLevelInfo through Parse, reading the scalar settings
 * and copying clues, options and answer texts into arrays. Order and Author are not touched by
 * Parse and are left for callers to set through their public setters.
 */
using SimpleJSON;

public class NewModeLevelInfo
{
    public int Id { get; private set; }
    public int Order { get; set; }
    public Clue[] Clues { get; private set; }
    public string Tip { get; private set; }
    public string Question { get; private set; }
    public int Answer { get; private set; }
    public string[] AnswerText { get; private set; }
    public string[] Options { get; private set; }
    public LevelGameType GameType { get; private set; }
    public int StoryDuration { get; private set; }
    public AuthorInfo Author { get; set; }

    public static NewModeLevelInfo Parse(JSONNode node)
    {
        int id = node["id"].AsInt;
        // The integer is cast straight to LevelGameType, so a number with no matching member still
        // passes through as an enum value.
        LevelGameType gameType = (LevelGameType)node["type"].AsInt;
        // A missing or non-numeric storyDuration falls back to 10.
        int storyDuration = node["storyDuration"].IsNumber ? node["storyDuration"].AsInt : 10;

        JSONArray cluesList = node["clues"].AsArray;
        Clue[] allClues = new Clue[cluesList.Count];
        for (int i = 0; i < cluesList.Count; i++)
        {
            JSONNode clueNode = cluesList[i];
            // Each clue is parsed with the level's id passed along with its node.
            allClues[i] = Clue.ParseClue(id, clueNode);
        }

        JSONArray opList = node["options"].AsArray;
        string[] opsArray = new string[opList.Count];
        for (int i = 0; i < opList.Count; i++)
        {
            opsArray[i] = (string)opList[i];
        }

        JSONArray answerTextList = node["answerText"].AsArray;
        string[] answerTextArray = new string[answerTextList.Count];
        for (int i = 0; i < answerTextList.Count; i++)
        {
            answerTextArray[i] = (string)answerTextList[i];
        }

        // The object initializer can reach the private setters from inside the class; Order and
        // Author keep their defaults, 0 and null.
        return new NewModeLevelInfo
        {
            Id = id,
            Clues = allClues,
            Tip = node["tip"],
            Question = node["question"],
            Answer = node["answer"].AsInt,
            AnswerText = answerTextArray,
            Options = opsArray,
            GameType = gameType,
            StoryDuration = storyDuration
        };
    }
}
