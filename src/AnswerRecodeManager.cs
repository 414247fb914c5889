/*
 * Keeps a list of recorded answer order values for each level id. The data is loaded once from a
 * JSON file under the persistent data path when the singleton is built. SaveAnswer appends the
 * current session's answers in memory and then rewrites the whole file. ResetAnswer removes a
 * level only in memory, so that removal reaches disk only with the next SaveAnswer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnswerRecodeManager : Singleton<AnswerRecodeManager>
{
    static string FileName = Application.persistentDataPath + "/" + "ABCSDE" + ".dat";
    private AnswerRecodeData answerRecodeData;

    public AnswerRecodeManager()
    {
        LoadCache();
    }

    public void SaveAnswer(GameSession gameSession)
    {
        // Saving the same level again extends its list rather than replacing it.
        answerRecodeData.RecodeLevelAnswer(gameSession.RawLevel.Id,
            gameSession.Answers.ToList().ConvertAll(x => x.Order));
        FileUtils.SaveJsonFile(FileName, answerRecodeData);
    }

    public List<int> GetLevelAnswers(int levelId)
    {
        List<int> results;
        // TryGetValue leaves results null when the level has no entry, so callers get null rather
        // than an empty list.
        answerRecodeData.levelAnswers.TryGetValue(levelId, out results);
        return results;
    }

    public void ResetAnswer(int levelId)
    {
        answerRecodeData.ResetAnswer(levelId);
    }

    void LoadCache()
    {
        answerRecodeData = FileUtils.LoadObjectToFile<AnswerRecodeData>(FileName);
        answerRecodeData = answerRecodeData ?? new AnswerRecodeData();
    }
}

public class AnswerRecodeData
{
    public Dictionary<int, List<int>> levelAnswers;

    public AnswerRecodeData()
    {
        levelAnswers = new Dictionary<int, List<int>>();
    }
    
    public void RecodeLevelAnswer(int levelId, List<int> answers)
    {
        if (levelAnswers.ContainsKey(levelId))
        {
            levelAnswers[levelId].AddRange(answers);
        }
        else
        {
            levelAnswers.Add(levelId, answers);
        }
    }

    public void ResetAnswer(int levelId)
    {
        if (levelAnswers.ContainsKey(levelId))
        {
            levelAnswers.Remove(levelId);
        }
    }
}
