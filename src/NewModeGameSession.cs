/*
 * Wraps a level for play by turning each choice of its picture prefab into a NewModePictureAnswer;
 * Answers stays null when the prefab has no choices.
 */
using System;
using UnityEngine;

public class NewModeGameSession
{
    public NewModeGameLevel RawLevel { get; private set; }
    public NewModePictureAnswer[] Answers { get; private set; }

    public NewModeGameSession(NewModeGameLevel level)
    {
        RawLevel = level;

        if (level.PicturePrefab.choices != null)
        {
            Answers = Array.ConvertAll(level.PicturePrefab.choices, x => new NewModePictureAnswer(x));
        }
    }
}
