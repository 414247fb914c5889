/*
 * Keeps the player's clue, chosen-answer and revealed-answer records in memory and persists them
 * to one JSON file under the persistent data path. Awake builds the path before loading, so the
 * file is read once at startup. Every Save method updates its own collection and then rewrites the
 * whole file from a ClueRecodeData snapshot of all three. The static queries read from the
 * singleton Instance, so they rely on that instance having woken up and loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClueRecodeManager : MonoSingleton<ClueRecodeManager>
{
    private static string FileName;
    /// <summary>
    /// Clues keyed by GetClueKey, so a later clue with the same level and order replaces the
    /// earlier one.
    /// </summary>
    private Dictionary<string, Clue> ClueRecode = new Dictionary<string, Clue>();
    /// <summary>
    /// Chosen answer index per chapter ID, at most one per chapter.
    /// </summary>
    private Dictionary<int, int> AnswerRecode = new Dictionary<int, int>();
    private List<int> ShowAnswerRecode = new List<int>();

    protected override void Awake()
    {
        base.Awake();

        FileName = Application.persistentDataPath + "/" + "Y2x1ZQ" + ".dat";
        LoadClueRecode();
    }

    public void SaveClueRecode(Clue clue)
    {
        var key = GetClueKey(clue);
        if (ClueRecode.ContainsKey(key))
        {
            ClueRecode[key] = clue;
        }
        else
        {
            ClueRecode.Add(key, clue);
        }

        var recodeToSave = new ClueRecodeData(ClueRecode, AnswerRecode, ShowAnswerRecode);
        FileUtils.SaveJsonFile(FileName, recodeToSave);
    }

    public void SaveAnswerRecode(int chapterId, int answer)
    {
        if (AnswerRecode.ContainsKey(chapterId))
        {
            AnswerRecode[chapterId] = answer;
        }
        else
        {
            AnswerRecode.Add(chapterId, answer);
        }

        var recodeToSave = new ClueRecodeData(ClueRecode, AnswerRecode, ShowAnswerRecode);
        FileUtils.SaveJsonFile(FileName, recodeToSave);
    }

    public void SaveShowAnswerRecode(int chapterId)
    {
        // Chapter IDs are added once, so repeated calls only rewrite the file.
        if (!ShowAnswerRecode.Contains(chapterId))
        {
            ShowAnswerRecode.Add(chapterId);
        }

        var recodeToSsav = new ClueRecodeData(ClueRecode, AnswerRecode, ShowAnswerRecode);
        FileUtils.SaveJsonFile(FileName, recodeToSsav);
    }

    public static bool IsShowAnswer(int chapterId)
    {
        return Instance.ShowAnswerRecode.Contains(chapterId);
    }

    public static bool IsClueAnalysed(Clue clue)
    {
        return Instance.ClueAnalysed(clue);
    }

    public static bool GetAnswer(int chapterId, out int answer)
    {
        return Instance.AnswerRecode.TryGetValue(chapterId, out answer);
    }

    private bool ClueAnalysed(Clue clue)
    {
        var key = GetClueKey(clue);
        // A clue counts as analysed only if a clue with the same key was saved and that stored
        // copy reports IsAnalysed.
        return ClueRecode.ContainsKey(key) && ClueRecode[key].IsAnalysed;
    }

    private void LoadClueRecode()
    {
        ClueRecode.Clear();
        AnswerRecode.Clear();
        var recode = FileUtils.LoadObjectToFile<ClueRecodeData>(FileName);
        if (recode?.clueList != null && recode.clueList.Count > 0)
        {
            foreach (var clue in recode.clueList)
            {
                var key = GetClueKey(clue);
                // Every clue read back from the file is marked analysed, whatever flag it was
                // saved with.
                clue.SetAnalyse(true);
                if (ClueRecode.ContainsKey(key))
                {
                    ClueRecode[key] = clue;
                }
                else
                {
                    ClueRecode.Add(key, clue);
                }
            }
        }

        if (recode?.answerList != null && recode.answerList.Count > 0)
        {
            foreach (var answer in recode.answerList)
            {
                // Entries have the form chapterId_answer written by ClueRecodeData; for example
                // "4_2" becomes chapter 4 with answer 2.
                var list = answer.Split('_');
                // An entry with a non-number or no underscore throws here and is skipped, and the
                // rest of the load goes on.
                try
                {
                    var chapterId = int.Parse(list[0]);
                    var answerIndex = int.Parse(list[1]);
                    if (AnswerRecode.ContainsKey(chapterId))
                    {
                        AnswerRecode[chapterId] = answerIndex;
                    }
                    else
                    {
                        AnswerRecode.Add(chapterId, answerIndex);
                    }
                }
                catch (System.Exception)
                {
                    // ignored
                }
            }
        }

        if (recode?.showAnswerList != null && recode.showAnswerList.Count > 0)
        {
            ShowAnswerRecode.AddRange(recode.showAnswerList);
        }
    }

    /// <summary>
    /// File-shaped copy of the three collections: clues as a plain list, answers as
    /// chapterId_answer strings and revealed chapters as a list of ints.
    /// </summary>
    private class ClueRecodeData
    {
        public readonly List<Clue> clueList;
        public readonly List<string> answerList;
        public readonly List<int> showAnswerList;

        public ClueRecodeData(Dictionary<string, Clue> clueRecode, Dictionary<int, int> answerRecode, List<int> showAnswerRecode)
        {
            clueList = new List<Clue>();
            answerList = new List<string>();
            showAnswerList = new List<int>();

            foreach (var recode in clueRecode)
            {
                clueList.Add(recode.Value);
            }

            foreach (var recode in answerRecode)
            {
                answerList.Add(recode.Key + "_" + recode.Value);
            }

            showAnswerList.AddRange(showAnswerRecode);
        }
    }

    private string GetClueKey(Clue clue)
    {
        // Level ID and order joined by an underscore, so level 3, order 5 gives "3_5".
        return clue.LevelId + "_" + clue.Order;
    }
}
