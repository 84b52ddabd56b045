/*
 * Gives the radar the transform of a snake's head actor, or null when the snake is missing, dead
 * or has no head.
 */
using UnityEngine;

public class MarkerHolderBaseSnake : IMarkerHolder
{
	private BaseSnake baseSnake; 

    public MarkerHolderBaseSnake(BaseSnake _baseSnake)
    {
		baseSnake = _baseSnake;
    }

    public Transform GetHolderTransform
    {
        get
        {
			if (baseSnake == null || baseSnake.IsDead || baseSnake.HeadActor == null)
            {
                return null;
            }
			return baseSnake.HeadActor.Transform;
        }
    }
}
