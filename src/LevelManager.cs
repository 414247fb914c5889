/*
 * Holds one lazily created LevelManager that loads level, chapter, author and new-mode JSON from
 * Resources, restores saved progress from PlayerPrefs and moves it forward as levels are won.
 * Progress is a current chapter and level, which are 1-based positions within a chapter, plus
 * PassedChapter and PassedLevel. PassedLevel counts levels cleared inside chapter PassedChapter +
 * 1. Each mutator writes the changed keys back to PlayerPrefs and saves right away.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SimpleJSON;


/// <summary>
/// 关卡管理者
/// </summary>
public class LevelManager
{
    private static LevelManager instance;
    private bool isTried;
    //chapters
    public Dictionary<int, LevelInfo> levelInfos = new Dictionary<int, LevelInfo>();
    public Dictionary<int, ChapterInfo> chapterInfos = new Dictionary<int, ChapterInfo>();
    public Dictionary<int, NewModeLevelInfo> newModeLevelInfos = new Dictionary<int, NewModeLevelInfo>();

    /// <summary>
    /// Created on first access; the constructor loads every config and reads saved progress.
    /// </summary>
    public static LevelManager Instance
    {
        get
        {
            if (instance == null)
                instance = new LevelManager();
            return instance;
        }
    }

    private LevelManager()
    {
        // Configs must load before the saved values are checked, because the checks need
        // ChapterCount and the current chapter's LevelList.
        LoadLevelConfig();
        LoadNewModeLevelConfig();
        PassedLevel = PlayerPrefs.GetInt("passed_lvl");
        CurrentLevel = PlayerPrefs.GetInt("current_lvl", 1);
        PassedChapter = PlayerPrefs.GetInt("passed_chapter");
        CurrentChapter = PlayerPrefs.GetInt("current_chapter", 1);
        NewModeCurrentLevel = PlayerPrefs.GetInt("new_mode_current_lvl", 1);

        // Saved progress that points past the data is repaired. Example: with 4 chapters, a saved
        // chapter 5 resets to chapter 1, level 1.
        if(CurrentChapter > ChapterCount)
        {
            CurrentChapter = 1;
            CurrentLevel = 1;
        } else
        {
            ChapterInfo curChapter = GetCurrentChapter();
            int levelListLen = curChapter.LevelList.Length;
            // A saved level beyond the chapter's length moves to level 1 of the next chapter,
            // marking the old chapter passed. Example: chapter 2 has 10 levels and the saved level
            // is 11, so progress becomes chapter 3, level 1 with PassedChapter 2 and PassedLevel
            // 0. The last chapter is left unchanged.
            if(CurrentLevel > levelListLen && CurrentChapter < ChapterCount)
            {
                // 章节存档手动编辑器不良行为修正主要是防止玩家修改存档文件后导致进度错误
                
                if (PassedChapter < CurrentChapter)
                {
                    PassedChapter = CurrentChapter;
                    PassedLevel = 0;
                }

                CurrentChapter++;

                CurrentLevel = 1;
            }
        }

        PlatformUtils.RecordMaxPassedLevel(GetPassedDisplayLevel());
        PlatformUtils.RecordMaxLevelCount(LevelCount);
    }

    /// <summary>
    /// 关卡数量
    /// </summary>
    /// <value>数量</value>
    public int LevelCount
    {
        get;
        private set;
    }

    /// <summary>
    /// 当前已通关的关卡
    /// </summary>
    /// <value>关卡数</value>
    public int PassedLevel
    {
        get;
        private set;
    }

    /// <summary>
    /// 当前关卡
    /// </summary>
    /// <value>关卡ORDER编号</value>
    public int CurrentLevel
    {
        get;
        private set;
    }

    /// <summary>
    /// 章节数量
    /// </summary>
    public int ChapterCount
    {
        get;
        set;
    }

    /// <summary>
    /// 当前章节号
    /// </summary>
    public int CurrentChapter
    {
        get;
        private set;
    }

    public int PassedChapter
    {
        get;
        private set;
    }

    public int NewModeCurrentLevel
    {
        get;
        private set;
    }

    public void LoadLevelConfig()
    {
        //作者信息
        Dictionary<int, AuthorInfo> authors = new Dictionary<int, AuthorInfo>();
        // Authors are keyed by LevelId; a later entry with the same id replaces an earlier one.
        JSONNode authorNodes = JSON.Parse(Resources.Load<TextAsset>("authors").text).AsArray;
        for (int i = 0; i < authorNodes.Count; i++)
        {
            AuthorInfo author = AuthorInfo.Parse(authorNodes[i]);
            authors[author.LevelId] = author;
        }

        //线索信息
        JSONArray levels = JSON.Parse(Resources.Load<TextAsset>("levels").text)["levels"].AsArray;
        for (int i = 0; i < levels.Count; i++)
        {
            LevelInfo level = LevelInfo.Parse(levels[i]);
            if (level != null)
            {
                levelInfos[level.Id] = level;

                //作者信息
                if (authors.ContainsKey(level.Id))
                {
                    level.Author = authors[level.Id];
                }
            }
        }
        // Counts distinct level ids, so duplicates in the JSON count once.
        LevelCount = levelInfos.Count;

        //章节信息
        JSONArray chapters = JSON.Parse(Resources.Load<TextAsset>("chapters").text)["chapters"].AsArray;
        for (int i = 0; i < chapters.Count; i++)
        {
            JSONNode chapter = chapters[i];
            ChapterInfo chpaterInfo = ChapterInfo.ParseChapterInfo(this.levelInfos, chapter, i);
            if (chpaterInfo != null)
            {
                chapterInfos[chpaterInfo.Id] = chpaterInfo;
            }
        }
        ChapterCount = chapterInfos.Count;
    }

    public void TryLoadScoreModeChapterConfig()
    {
    }
    //新模式关卡
    public void LoadNewModeLevelConfig()
    {
        // New-mode levels are stored by id; NEW_MODE_LEVELS decides their play order.
        JSONArray levels = JSON.Parse(Resources.Load<TextAsset>("newmode_levels").text)["levels"].AsArray;
        for (int i = 0; i < levels.Count; i++)
        {
            NewModeLevelInfo level = NewModeLevelInfo.Parse(levels[i]);
            if (level != null)
            {
                newModeLevelInfos[level.Id] = level;
            }
        }
    }

    string[] failureTitles;
    string[] FailureTitles //失败后的文案
    {
        get
        {
            // Built on first use and reused afterwards.
            if (failureTitles == null)
            {
                failureTitles = new string[] {
                "Why don't you believe me?",
                "I’m concentrated on our love. OK?",
                "How can I fall in love with others?",
                "Is our love so fragile?",
                "We're gonna be together forever!",
                "You do me wrong.",
                "I am so upset!",
                "You should apologize to me!",
                "I can't betray our feelings.",
                "Leave me alone!"
            };
            }
            return failureTitles;
        }
    }

    public string GetRandomFailureTitle()
    {
        // The integer Random.Range excludes its upper bound, so every index from 0 to Length - 1
        // can be picked.
        int index = Random.Range(0, FailureTitles.Length);
        return FailureTitles[index];
    }

    string[] winTitles;
    string[] WinTitles
    {
        get
        {
            if (winTitles == null)
            {
                winTitles = new string[] {
                "I wouldn't lie to you again!",
                "Please forgive me!",
                "I am so sorry.",
                "It's all my fault.",
                "My darling, I’m wrong.",
                "I feel very guilty.",
                "Sorry, I hurt your heart.",
                "Take a chance on me!",
                "Give me one more chance.",
                "Can we be as close as ever?",
                "I won't betray our love again.",
                "All explanations are pale.",
                "I didn't do it on pupose.",
                "Don't get angry, please!",
                "I sincerely apologize to you!"
                };
            }
            return winTitles;
        }
    }

    public string GetRandomWinTitle()
    {
        int index = Random.Range(0, WinTitles.Length);
        return WinTitles[index];
    }

    public void RecordNewModeLevel()
    {
        // The counter can reach NEW_MODE_LEVELS.Length + 1 and then stops. Example with 4 levels:
        // 4 becomes 5, and 5 stays 5, which IsNewModeLevelEnd reports as finished.
        if(NewModeCurrentLevel <= NEW_MODE_LEVELS.Length)
        {
            NewModeCurrentLevel++;
        }
        PlayerPrefs.SetInt("new_mode_current_lvl", NewModeCurrentLevel);
        PlayerPrefs.Save();
    }

    public void Win()
    {
        // Best progress only advances while playing the frontier chapter (PassedChapter + 1), so
        // replaying an earlier chapter leaves it unchanged.
        if(CurrentChapter == PassedChapter + 1 && PassedLevel < CurrentLevel)
        {
            PassedLevel = CurrentLevel;
            PlatformUtils.RecordMaxPassedLevel(GetDisplayLevel());
        }

        // Example: in a 10-level chapter, level 9 becomes level 10. Winning level 10 finishes the
        // chapter instead.
        if(CurrentLevel < chapterInfos[CurrentChapter].LevelList.Length)
        {
            CurrentLevel += 1;
        } else if (CurrentLevel == chapterInfos[CurrentChapter].LevelList.Length)
        {
            //章节存档手动编辑器不良行为修正主要是防止玩家修改存档文件后导致进度错误
            if (PassedChapter < CurrentChapter)
            {
                PassedChapter = CurrentChapter;
                PassedLevel = 0;
            }

            //过关后进入下一章节
            CurrentChapter++;

            //如果刚好是最后一关，则打开第一章的第一关。
            if (CurrentChapter > ChapterCount)
            {
                CurrentChapter = 1;
            } else
            {
                PlatformUtils.RecordNextChapterTitle(GetNextChapterTitle());
            }
            CurrentLevel = 1;

            //统计新关数量
            UserStrategy.RecordLeftClueCount(UserStrategy.GetCurChapterClueCount());
        }
        
        // All four progress keys are written on every win, even when only CurrentLevel changed.
        PlayerPrefs.SetInt("current_lvl", CurrentLevel);
        PlayerPrefs.SetInt("current_chapter", CurrentChapter);
        PlayerPrefs.SetInt("passed_lvl", PassedLevel);
        PlayerPrefs.SetInt("passed_chapter", PassedChapter);
        PlayerPrefs.Save();
    }
    
    public bool TryUnlockNextChapter(int chapter)
    {
        // Returns true only when chapter is beyond PassedChapter. It then resets PassedLevel to 0
        // for the newly opened frontier chapter.
        if(PassedChapter < chapter)
        {
            PassedChapter = chapter;
            PassedLevel = 0;
            PlayerPrefs.SetInt("passed_lvl", PassedLevel);
            PlayerPrefs.SetInt("passed_chapter", PassedChapter);
            PlayerPrefs.Save();
            return true;
        }

        return false;
    }

    public void SetCurrentLevel(int chapterOrder, int levelOrder)
    {
        // The chapter is set first so the level order is read within it. Each value is saved only
        // if it changed.
        SetCurrentChapter(chapterOrder);
        if (CurrentLevel != levelOrder)
        {
            CurrentLevel = levelOrder;
            PlayerPrefs.SetInt("current_lvl", CurrentLevel);
            PlayerPrefs.Save();
        }
    }

    public void SetPassedLevel(int chapter, int level)
    {
        // Applies only to the frontier chapter. It replaces PassedLevel even with a smaller value.
        if (chapter == PassedChapter + 1)
        {
            PassedLevel = level;
            PlayerPrefs.SetInt("passed_lvl", PassedLevel);
            PlayerPrefs.Save();
        }
    }

    public void SetCurrentChapter(int chapterOrder)
    {
        if (CurrentChapter != chapterOrder)
        {
            CurrentChapter = chapterOrder;
            PlayerPrefs.SetInt("current_chapter", CurrentChapter);
            PlayerPrefs.Save();
        }
    }

    public GameLevel GetLevel(ChapterInfo chapterInfo, LevelInfo levelInfo)
    {
        return GameLevel.LoadLevel(chapterInfo, levelInfo);
    }

    public GameSession CreateSession(ChapterInfo chapterInfo, LevelInfo levelInfo)
    {
        return new GameSession(GetLevel(chapterInfo, levelInfo));
    }

    public NewModeGameLevel GetNewModeLevel(NewModeLevelInfo levelInfo)
    {
        return NewModeGameLevel.LoadLevel(levelInfo);
    }

    public NewModeGameSession CreateNewModeSession(NewModeLevelInfo levelInfo)
    {
        return new NewModeGameSession(GetNewModeLevel(levelInfo));
    }

    public ChapterInfo GetCurrentChapter()
    {
        return GetChapter(CurrentChapter);
    }

    public ChapterInfo GetChapter(int chapter)
    {
        if (chapterInfos.ContainsKey(chapter))
            return chapterInfos[chapter];
        return null;
    }

    public LevelInfo GetLevelInfo(ChapterInfo chapterInfo, int levelOrder)
    {
        // levelOrder is 1-based; values outside 1 to LevelList.Length return null.
        if(levelOrder > 0 && levelOrder <= chapterInfo.LevelList.Length)
        {
            return chapterInfo.LevelList[levelOrder - 1];
        }
        return null;
    }

    public NewModeLevelInfo GetNewModeLevelInfo(int levelOrder)
    {
        // Maps a 1-based play order to a level id through NEW_MODE_LEVELS, then looks that id up.
        if(levelOrder > 0 && levelOrder <= NEW_MODE_LEVELS.Length)
        {
            int levelId = NEW_MODE_LEVELS[levelOrder - 1];
            return newModeLevelInfos[levelId];
        }
        return null;
    }

    public LevelInfo GetCurrentLevelInfo()
    {
        return GetLevelInfo(GetChapter(CurrentChapter), CurrentLevel);
    }

    public int GetDisplayLevel()
    {
        return GetLevelOrderInGame(CurrentChapter, CurrentLevel);
    }

    public int GetPassedDisplayLevel()
    {
        // Uses the frontier chapter. Example: PassedChapter 1, with chapter 1 holding 10 levels,
        // and PassedLevel 3 gives 13.
        return GetLevelOrderInGame(PassedChapter + 1, PassedLevel);
    }

    //按照给定的章节和本章的关序号显示在游戏中相应的关序号
    public int GetLevelOrderInGame(int chapter, int level)
    {
        // Adds up the LevelList lengths of the first chapter - 1 dictionary entries in enumeration
        // order, then adds level. Example: chapters of 10 and 12 levels, with chapter 3 and level
        // 4, give 10 + 12 + 4 = 26. Chapter 1 gives just level.
        int ret = 0;
        int step = chapter - 1;
        foreach(KeyValuePair<int, ChapterInfo> entry in chapterInfos)
        {
            if (step <= 0)
                break;
            --step;
            ret += entry.Value.LevelList.Length;
        }
        ret += level;
        return ret;
    }

    public string GetNextChapterTitle()
    {
        ChapterInfo curChapterInfo = GetCurrentChapter();
        if (curChapterInfo != null)
            return curChapterInfo.Title;
        // An empty string is returned when the current chapter number has no entry.
        return "";
    }

    public bool IsNewModeLevelEnd()
    {
        return NewModeCurrentLevel > NEW_MODE_LEVELS.Length;
    }

    /// <summary>
    /// Gives the order of new-mode levels as ids into newModeLevelInfos; its length sets the
    /// new-mode level count.
    /// </summary>
    static int[] NEW_MODE_LEVELS = new int[] { 48, 50, 66, 49 };
}
