/*
 * Plays the intro effect for special level types. PlayEnterEffect chooses by MissionType, spawns
 * the matching performer prefab under the canvas and hands it two callbacks: nextStep, which
 * applies the change to the picture or game, and onComplete from the caller. The puzzle performer
 * also gets downContainer and the gray performer gets upContainer, while night mode places its
 * scan area under upContainer.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class SpecialLevelController : MonoBehaviour
{
    [SerializeField]
    private PuzzleMode puzzleModePrefab;

    [SerializeField]
    private RectTransform canvas;

    [SerializeField]
    private RectTransform gameArea;

    [SerializeField]
    private RectTransform upContainer;

    [SerializeField]
    private RectTransform downContainer;

    [SerializeField]
    private ScanArea scanAreaPrefab;

    [SerializeField, Space(29f)]
    private TurnPerformer turnPerformerPrefab;

    [SerializeField]
    private NightPerformer nightPerformerPrefab;

    [SerializeField]
    private PuzzlePerformer puzzlePerformerPrefab;

    [SerializeField]
    private GrayPerfomer grayPerfomerPrefab;

    private ScanArea scanArea;

    /// <summary>
    /// Returns true for Turns, Night, Battle and Gray and false for any other type, so the caller
    /// can tell whether the type was handled. Battle plays only when a puzzleMode is given.
    /// </summary>
    public bool PlayEnterEffect(GameArea game, MissionType type, PictureArea area, Action onComplete, PuzzleMode puzzleMode = null)
    {
        switch (type)
        {
            case MissionType.Turns:
                this.TurnEffect(delegate
                {
                    this.ExecuteTurn(area);
                }, onComplete);
                return true;
            case MissionType.Night:
                // Runs before the effect so that scanArea exists when nextStep calls Play on it.
                this.ExecuteNight(area);
                this.NightEffect(delegate
                {
                    this.scanArea.Play();
                }, onComplete);
                return true;
            case MissionType.Battle:
                if (puzzleMode != null)
                {
                    this.PuzzleEffect(puzzleMode.Show, onComplete);
                }
                return true;
            case MissionType.Gray:
                this.GrayEffect(delegate
                {
                    game.StartGrayMode(type);
                }, onComplete);
                return true;
            default:
                return false;
        }
    }

    private void PuzzleEffect(Action nextStep, Action onComplete)
    {
        PuzzlePerformer puzzlePerformer = UnityEngine.Object.Instantiate<PuzzlePerformer>(this.puzzlePerformerPrefab, this.canvas);
        puzzlePerformer.Play(nextStep, onComplete, this.downContainer);
    }

    private void GrayEffect(Action nextStep, Action onComplete)
    {
        GrayPerfomer perfomer = UnityEngine.Object.Instantiate<GrayPerfomer>(this.grayPerfomerPrefab, this.canvas);
        perfomer.Play(nextStep, onComplete, this.upContainer);
    }

    /// <summary>
    /// Scales X to -1 over 0.35 s, mirroring the picture horizontally.
    /// </summary>
    private void ExecuteTurn(PictureArea area)
    {
        area.transform.DOScaleX(-1f, 0.35f);
    }

    private void TurnEffect(Action nextStep, Action onComplete)
    {
        // Each call instantiates a new performer; nothing here destroys it.
        TurnPerformer turnPerformer = UnityEngine.Object.Instantiate<TurnPerformer>(this.turnPerformerPrefab, this.canvas);
        turnPerformer.Play(nextStep, onComplete);
    }

    private void ExecuteNight(PictureArea area)
    {
        // Each night run replaces the stored reference with a fresh instance under upContainer.
        this.scanArea = UnityEngine.Object.Instantiate<ScanArea>(this.scanAreaPrefab, this.upContainer);
        this.scanArea.Setup();
    }

    private void NightEffect(Action nextStep, Action onComplete)
    {
        NightPerformer nightPerformer = UnityEngine.Object.Instantiate<NightPerformer>(this.nightPerformerPrefab, this.canvas);
        nightPerformer.Play(nextStep, onComplete);
    }
}
