/*
 * Builds level records from JSON: Parse reads the id and answer count, then parses each entry of
 * "clues" with that id. Order, Author and MissionType keep their defaults for callers to set;
 * LevelManager assigns Author afterwards.
 */
using SimpleJSON;

public class LevelInfo : System.ICloneable
{
    public int Id { get; private set; }
    public int Order { get; set; }
    public bool IsClue { get; set; }
    public int AnswerCount { get; set; }
    public Clue[] Clues { get; private set; }
    public AuthorInfo Author { get; set; }

    public MissionType MissionType { get; set; }

    public static LevelInfo Parse(JSONNode node)
    {
        int id = node["id"].AsInt;
        int answerCount = node["answerCount"].AsInt;
        JSONArray _clues = node["clues"].AsArray;
        Clue[] _clueArray = new Clue[_clues.Count];

        for(int i = 0; i < _clues.Count; i++)
        {
            JSONNode cur = _clues[i];
            Clue clue = Clue.ParseClue(id, cur);

            _clueArray[i] = clue;
        }
            

        return new LevelInfo
        {
            Id = id,
            AnswerCount = answerCount,
            Clues = _clueArray,
            IsClue = true,
        };
    }

    public object Clone()
    {
        // MemberwiseClone is shallow, so a copy shares the Clues array and the Author object with
        // the source.
        return MemberwiseClone();
    }
}
