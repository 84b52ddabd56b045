/*
 * Raises static game-flow events for start, end, pause and continue, and each method invokes its
 * event only when a handler is subscribed.
 */
using UnityEngine;

public class GameFlowManager
{
    /// <summary>
    /// The events are static, so subscribers stay attached across game mode instances until they
    /// unsubscribe.
    /// </summary>
    public static event Callbacks.EmptyCallback EventStartGame;
    public static event Callbacks.EmptyCallback EventEndGame;
    public static event Callbacks.EmptyCallback EventPauseGame;
    public static event Callbacks.EmptyCallback EventContinueGame;

    public static void StartGame()
    {
        if (EventStartGame != null)
            EventStartGame();
    }

    public static void EndGame()
    {
        if (EventEndGame != null)
            EventEndGame();
    }

    public static void PauseGame()
    {
        if (EventPauseGame != null)
            EventPauseGame();
    }

    public static void ContinueGame()
    {
        if (EventContinueGame != null)
            EventContinueGame();
    }
}
