/*
 * Declares enums for lists, particle motion, direction, clue animation, missions and challenges;
 * aliases share values, such as PhotoList with Photo, and MissionType's None and Null with Normal.
 */
using FusionAd;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public enum ListType
{
    Photo = 0,
    PhotoList = Photo,
    Post = 1,
    PlayedHistory = 2,
};

public enum ParticleMoveType
{
    LeftUp, LeftUpSmall, RightUpSmall, Circle, LeftBottomUp, LeftBottomMove
}

public enum MoveDirection
{
    LeftToRight, RightToLeft
}

public enum OpeningClueAnim { Scale, Shake, Scale_Shake, Rotate, Telescope }

public enum MissionType
{
    Normal, Battle, Same, Night, Turns, Gray, None = Normal, Null = Normal
}

public enum ChallengeType
{
    None = 0,
    Diminishing = 1,
    Timing =2,
}
