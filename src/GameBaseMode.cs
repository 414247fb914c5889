/*
 * Base for a game mode, with empty virtual hooks. Assigning a different session to GameSession
 * stores it and calls StartNewGameSession, while assigning the current one does nothing.
 */
using UnityEngine;

public class GameBaseMode : MonoBehaviour
{
    private NewModeGameSession gameSession;

    public NewModeGameSession GameSession
    {
        get { return gameSession; }
        set
        {
            if (gameSession == value)
            {
                return;
            }
            gameSession = value;

            StartNewGameSession(value);
        }
    }

    protected bool isClickBlocked;

    protected bool isCountingDown;

    public virtual void StartNewGameSession(NewModeGameSession session)
    {

    }

    public virtual void StartGame()
    {

    }

    public virtual void BlockClick(bool isBlocked)
    {
        // Blocking clicks also clears the countdown flag, and unblocking sets it again.
        isCountingDown = !isBlocked;
        isClickBlocked = isBlocked;
    }

    public virtual NewModeAnswerPosition ShowHint()
    {
        return null;
    }

    public virtual void HideHint()
    {

    }
}
