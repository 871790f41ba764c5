// Stands in for the FingerGestures library: only what the game's scripts call (its static finger events).
using UnityEngine;

/// <summary>
/// The game's scripts subscribe to the static finger events; the host raises them with the Fire methods.
/// </summary>
public static class FingerGestures
{
    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
    public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);

    public static event FingerDownEventHandler OnFingerDown;
    public static event FingerUpEventHandler OnFingerUp;
    public static event FingerMoveEventHandler OnFingerMove;

    public static void FireFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        FingerDownEventHandler handler = OnFingerDown;
        if (handler != null)
        {
            handler(fingerIndex, fingerPos);
        }
    }

    public static void FireFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        FingerUpEventHandler handler = OnFingerUp;
        if (handler != null)
        {
            handler(fingerIndex, fingerPos, timeHeldDown);
        }
    }

    public static void FireFingerMove(int fingerIndex, Vector2 fingerPos)
    {
        FingerMoveEventHandler handler = OnFingerMove;
        if (handler != null)
        {
            handler(fingerIndex, fingerPos);
        }
    }
}
