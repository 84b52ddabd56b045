/*
 * Turns arrow-key releases and single-finger swipes into direction events raised through
 * MovementTraked. A static Instance lets other objects find it: Awake publishes it and OnDestroy
 * clears it, so callers must check it for null after destruction. Update polls the keys first and
 * then the touch, and can raise several events in one frame.
 */
using System;
using UnityEngine;

internal static class InputMovementDirectionMethods
{
    /// <summary>
    /// Maps each direction to its unit vector; any value outside the four named cases falls back to
    /// up.
    /// </summary>
    public static Vector2 GetVector(this InputMovementDirection _direction)
    {
        switch (_direction)
        {
            case InputMovementDirection.Up:
                return Vector2.up;
            case InputMovementDirection.Down:
                return Vector2.down;
            case InputMovementDirection.Left:
                return Vector2.left;
            case InputMovementDirection.Right:
                return Vector2.right;
            default:
                return Vector2.up;
        }
    }
}

public class InputManager : MonoBehaviour
{
    public static InputManager Instance;
    [SerializeField]
    private Vector2 moveThresholdSkipInPercientes;

    /// <summary>
    /// Invoked once per detected direction, so a diagonal swipe or two keys released together
    /// produce two invocations in the same frame.
    /// </summary>
    public event Action<InputMovementDirection> MovementTraked;

    private Vector2 _startPosition;
    Vector2 delataMoved;

    private void OnDestroy()
    {
        Instance = null;
    }

    void Awake()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            RaiseMovementTracked(InputMovementDirection.Up);
        }
        if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            RaiseMovementTracked(InputMovementDirection.Down);
        }
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            RaiseMovementTracked(InputMovementDirection.Left);
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            RaiseMovementTracked(InputMovementDirection.Right);
        }

        // Only single-touch input counts; with two fingers down nothing is tracked and the stored
        // start position is kept.
        if (Input.touchCount == 1)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                _startPosition = Input.touches[0].position;
            }
            // Fires on every Moved frame as well as on Ended, and the delta is always measured
            // from the touch's start, so a held swipe keeps raising the same direction each frame.
            if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Ended)
            {
                delataMoved = VectorNormalizer.GetNormalize(Input.touches[0].position - _startPosition);
                // Per-axis dead zone: a component whose magnitude is under the serialized
                // threshold is zeroed. For example, a threshold of (0.2, 0.2) and a delta of (0.5,
                // 0.15) leave (0.5, 0) and raise Right only.
                if (Mathf.Abs(delataMoved.x) < moveThresholdSkipInPercientes.x)
                {
                    delataMoved.x = 0;
                }
                if (Mathf.Abs(delataMoved.y) < moveThresholdSkipInPercientes.y)
                {
                    delataMoved.y = 0;
                }
                if (delataMoved.x > 0.1f)
                {
                    RaiseMovementTracked(InputMovementDirection.Right);
                }
                if (delataMoved.x < -0.1f)
                {
                    RaiseMovementTracked(InputMovementDirection.Left);
                }
                if (delataMoved.y > 0.1f)
                {
                    RaiseMovementTracked(InputMovementDirection.Up);
                }
                if (delataMoved.y < -0.1f)
                {
                    RaiseMovementTracked(InputMovementDirection.Down);
                }
            }
        }
    }

    private void RaiseMovementTracked(InputMovementDirection _direction)
    {
        // Skips the call when nobody is subscribed.
        if (MovementTraked != null)
        {
            MovementTraked(_direction);
        }
    }
}
