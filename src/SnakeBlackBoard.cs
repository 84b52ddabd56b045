/*
 * Tuning values for snake AI held in mutable public fields; the one written as 250f * 250f is a
 * squared distance.
 */
using UnityEngine;

public class SnakeBlackBoard
{
    public SnakeBlackBoard()
    {
    }

    public float AIChanseToAutokill = 0.00005f;
    public float AIDistanceToBecomeAGGRESSIVE = 250f * 250f;
    public float PersentageOfTotalHealthToBecomeRetreat = 0.2f;
    public float AIDistanceToBecomeIDLE = 4000f;
    public float SentrySnakeDistanceToIgnoreMainSnake = 35000f;
}
