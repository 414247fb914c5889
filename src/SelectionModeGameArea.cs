/*
 * Runs a multiple-choice level made of a fixed set of options. The options start blocked.
 * SetAnswer marks the correct one and SetPrefabs gives them all the same mark prefabs. A pick
 * comes back through the SelectionModeCorrect or SelectionModeWrong event, which blocks every
 * option and raises the game's win or fail event. IntroOption and CloseAll play the options' open
 * and close animations with completion callbacks.
 */
using System;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SelectionModeGameArea : LevelArea {
    public SelectionModeOption[] options;
    private int answers;

    void Start() {
        RegEvents();
        SetBlock(true);
    }

    void OnDestroy() {
        UnRegEvents();
    }

    private void RegEvents() {
        GameEvents.SelectionModeCorrect.AddListener(OnCorrect);
        GameEvents.SelectionModeWrong.AddListener(OnWrong);
    }

    private void UnRegEvents() {
        GameEvents.SelectionModeCorrect.RemoveListener(OnCorrect);
        GameEvents.SelectionModeWrong.RemoveListener(OnWrong);
    }


    public void SetAnswer(int answer) {
        // The answer number is 1-based, so SetAnswer(2) marks options[1], while IntroOption takes
        // a 0-based index.
        options[answer - 1].IsTheAnswer = true;
    }

    public void SetPrefabs(GameObject correctPrefab, GameObject wrongPrefab) {
        foreach (var option in options) {
            option.CorrectPrefab = correctPrefab;
            option.WrongPrefab = wrongPrefab;
        }
    }

    public void OnCorrect(SelectionModeOption selectedOption) {
        SetBlock(true);
        GameEvents.GameWinEvent.Invoke();
    }

    public void OnWrong(SelectionModeOption selectedOption) {
        SetBlock(true);
        GameEvents.GameFailEvent.Invoke();
    }

    public void IntroOption(int optionIndex, Action onComplete) {
        // An index at or past the end is ignored, and onComplete is not called.
        if (optionIndex < options.Length) {
            options[optionIndex].Open(onComplete);
        }
    }

    public void CloseAll(Action onComplete) {
        var isClosed = false;
        foreach (var option in options) {
            option.Close(() => {
                // All the callbacks share isClosed, so onComplete runs once, when the first option
                // finishes closing. With no options it never runs.
                if (!isClosed && onComplete != null) {
                    isClosed = true;
                    onComplete();
                }
            });
        }
    }

    public void SetBlock(bool isBlocked) {
        foreach (var option in options) {
            option.IsBlocked = isBlocked;
        }
    }
}
