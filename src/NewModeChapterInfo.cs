/*
 * Builds a chapter from one JSON node and resolves its level ids against a map of already-parsed
 * levels. The chapter id is the node's position plus one. A story value that is missing or not a
 * number falls back to 0.
 */
using System.Collections.Generic;
using SimpleJSON;

public class NewModeChapterInfo {
    public int Id { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public int StoryId { get; set; }

    public NewModeLevelInfo[] LevelList { get; set; }

    public static NewModeChapterInfo ParseChapterInfo(Dictionary<int, NewModeLevelInfo> levelInfos,
        JSONNode jsonNode, int index) {
        var id = index + 1;
        var title = (string) jsonNode["title"];
        var description = (string) jsonNode["description"];
        var storyId = 0;
        if (jsonNode["story"].IsNumber) {
            storyId = jsonNode["story"].AsInt;
        }
        var levelArrayNode = jsonNode["levels"].AsArray;
        NewModeLevelInfo[] levelInfoArray = null;
        if (levelArrayNode != null) {
            levelInfoArray = new NewModeLevelInfo[levelArrayNode.Count];
            for (var i = 0; i < levelArrayNode.Count; i++) {
                var levelId = levelArrayNode[i].AsInt;
                // The dictionary indexer throws KeyNotFoundException for an id the map lacks.
                // Order holds the level's 1-based position in this chapter, so the third id listed
                // gets 3.
                levelInfoArray[i] = levelInfos[levelId];
                levelInfoArray[i].Order = i + 1;
            }
        }

        return new NewModeChapterInfo {
            Id = id, Title = title, Description = description, StoryId = storyId, LevelList = levelInfoArray
        };
    }
}
