/*
 * Declares small enums for match results, online level kinds, quit targets, play modes and four
 * directions; NewModeMatchResult adds OutOfBounds, which moves AlreadyMatched from 2 to 3.
 */
using UnityEngine;

public enum MatchResult
{
    Correct = 0,
    Wrong = 1,
    AlreadyMatched = 2,    //already matched
}

enum NewModeMatchResult
{
    Correct = 0,
    Wrong = 1,          
    OutOfBounds = 2,
    AlreadyMatched = 3,    //already matched
}

public enum OnlineType
{
    CommonLevle = 0,
    ChallengeLevel = 1,
}

public enum QuitGameTargetType
{
    GoToList,
    GoHome
}

public enum GameplayMode
{
    Normal = 0,
    Battle,
}

public enum PointDirEnum
{
    up =0,
    down,
    left,
    right
}
