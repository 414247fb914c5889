/*
 * Holds the game's shared signals as static UnityEvent fields, grouped by area: any code can call
 * AddListener on one and Invoke it, and each typed event hands its value to every listener. Being
 * static, each event and its listeners last for the whole run rather than one scene, so a listener
 * added by a scene object stays registered until RemoveListener takes it off.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Game-wide events between controllers, game areas and dialogs.
/// </summary>
public static class GameEvents
{
    // Level play
    public static UnityEvent GameStartEvent = new UnityEvent();
    public static UnityEvent GamePauseEvent = new UnityEvent();
    public static UnityEvent GameResumeEvent = new UnityEvent();
    public static UnityEvent GameWinEvent = new UnityEvent();
    public static UnityEvent GameFailEvent = new UnityEvent();
    public static UnityEvent GameTimeoutEvent = new UnityEvent();
    /// <summary>
    /// The added time goes out as a float, while GameCountDownEvent below carries an int, so one
    /// handler can't serve both.
    /// </summary>
    public static UnityEvent<float> GameAddTimeEvent = new UnityEvent<float>();
    public static UnityEvent<int> GameCountDownEvent = new UnityEvent<int>();
    public static UnityEvent<int> ClickMatchedEvent = new UnityEvent<int>();
    public static UnityEvent<AnswerPosition> ClickMatchedPositionEvent = new UnityEvent<AnswerPosition>();
    public static UnityEvent ClickWrongEvent = new UnityEvent();
    public static UnityEvent PlayHintVideoOnEndEvent = new UnityEvent();
    public static UnityEvent CreateBlockEvent = new UnityEvent();
    public static UnityEvent OpeningOutEvent = new UnityEvent();
    public static UnityEvent<bool> ReliveTimerDialogResume = new UnityEvent<bool>();

    // Picture zoom and pan
    public static UnityEvent<float> ImageScaleEvent = new UnityEvent<float>();
    /// <summary>
    /// Pivot and anchor are separate events with the same Vector2 payload, so a listener on one
    /// does not hear the other.
    /// </summary>
    public static UnityEvent<Vector2> ImagePivotEvent = new UnityEvent<Vector2>();
    public static UnityEvent<Vector2> ImageAnchorEvent = new UnityEvent<Vector2>();

    // Wallet
    public static UnityEvent<int> CoinChangeEvent = new UnityEvent<int>();
    public static UnityEvent<int> EnergyChangeEvent = new UnityEvent<int>();
    public static UnityEvent<int> EnergyCountDownChangeEvent = new UnityEvent<int>();

    // Home
    public static UnityEvent HomeAnimEndEvent = new UnityEvent();

    // Challenge mode
    public static UnityEvent<float> ChallengeTimeLimitEvent = new UnityEvent<float>();
    public static UnityEvent<float> ChallengeTimeLeftEvent = new UnityEvent<float>();
    public static UnityEvent ChallengeTimeOutEvent = new UnityEvent();
    public static UnityEvent ChallengeFailEvent = new UnityEvent();
    public static UnityEvent ChallengeReviveEvent = new UnityEvent();
    /// <summary>
    /// Correct and wrong picks carry the same SelectionModeOption type, so one method taking that
    /// option can listen to both.
    /// </summary>
    public static UnityEvent<SelectionModeOption> SelectionModeCorrect = new UnityEvent<SelectionModeOption>();
    public static UnityEvent<SelectionModeOption> SelectionModeWrong = new UnityEvent<SelectionModeOption>();

    // Level editor
    public static UnityEvent<Vector2> AnswerBuildEvent = new UnityEvent<Vector2>();
    /// <summary>
    /// Building an answer passes a Vector2 but removing one passes an int, so each needs its own
    /// handler.
    /// </summary>
    public static UnityEvent<int> AnswerRemoveEvent = new UnityEvent<int>();
    public static UnityEvent<string> PicSelectionEvent = new UnityEvent<string>();
    public static UnityEvent<string> ImageCompressedEvent = new UnityEvent<string>();
}
