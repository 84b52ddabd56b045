/*
 * Drives an Animator for a walking character. It turns movement vectors into one of four direction
 * codes and writes the code to the Direction integer parameter. It also toggles the Walk, Stand
 * and IsDead bools and reports a sprite rotation for the current code. Parameter hashes are made
 * in Awake, so a subclass that overrides Awake must call base.Awake before using them.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationController : MonoBehaviour
{
    [SerializeField]
    protected Animator animator;

    protected static Vector2 ZERO = Vector2.zero;
    protected static Vector2 DOWN_DIRECTION = Vector2.down;
    /// <summary>
    /// RIGHT_DIRECTION holds Vector2.left and LEFT_DIRECTION holds Vector2.right. As a result, a
    /// move of (-1, 0) is coded RIGHT (3) and a move of (1, 0) is coded LEFT (1).
    /// </summary>
    protected static Vector2 RIGHT_DIRECTION = Vector2.left;
    protected static Vector2 LEFT_DIRECTION = Vector2.right;

    protected static Vector3 ATTACK_IMAGER_ROTATION_DOWN = new Vector3(0, 0, 0);
    protected static Vector3 ATTACK_IMAGER_ROTATION_RIGHT = new Vector3(0, 0, 0);
    /// <summary>
    /// The left and top codes flip the attack image 180 degrees about Y, while down and right leave
    /// it unrotated.
    /// </summary>
    protected static Vector3 ATTACK_IMAGER_ROTATION_LEFT = new Vector3(0, 180, 0);
    protected static Vector3 ATTACK_IMAGER_ROTATION_TOP = new Vector3(0, 180, 0);

    private const string WALK = "Walk";
    private const string STAND = "Stand";
    private const string IS_DEAD = "IsDead";
    private const string DIRECTIONAL_KEY = "Direction";

    protected int WALK_ID;
    protected int STAND_ID;
    protected int IS_DEAD_ID;
    protected int DIRECTIONAL_KEY_ID;

    /// <summary>
    /// Holds the last code sent to the Animator; it starts at 0, which is DOWN.
    /// </summary>
    private int valueToSet;

    protected const int TOP = 2;
    protected const int LEFT = 1;
    protected const int RIGHT = 3;
    protected const int DOWN = 0;

    public Vector2 CurrentDirection { get; internal set; }
    public Vector3 CurrentDirectionImageOffset
    {
        get
        {
            if (valueToSet == DOWN)
            {
                return ATTACK_IMAGER_ROTATION_DOWN;
            }
            else if (valueToSet == RIGHT)
            {
                return ATTACK_IMAGER_ROTATION_RIGHT;
            }
            else if (valueToSet == LEFT)
            {
                return ATTACK_IMAGER_ROTATION_LEFT;
            }
            return ATTACK_IMAGER_ROTATION_TOP;
        }
    }


    protected virtual void Awake()
    {
        CurrentDirection = Vector2.down;

        WALK_ID = Animator.StringToHash(WALK);
        STAND_ID = Animator.StringToHash(STAND);
        IS_DEAD_ID = Animator.StringToHash(IS_DEAD);
        DIRECTIONAL_KEY_ID = Animator.StringToHash(DIRECTIONAL_KEY);

    }

    public void StartAnimationDirection(Vector2 _direction)
    {
        // Zero input and a repeated direction are ignored. Stopping therefore keeps the last
        // facing, and the Animator is not set again.
        if(_direction == ZERO)
        {
            return;
        }

        if(CurrentDirection == _direction)
        {
            return;
        }

        CurrentDirection = _direction;
        SetMovementValueBasedOnDirection(CurrentDirection);
    }

    private void SetMovementValueBasedOnDirection(Vector2 _direction)
    {
        if (_direction == DOWN_DIRECTION)
        {
            valueToSet = DOWN;
        }
        else if (_direction == RIGHT_DIRECTION)
        {
            valueToSet = RIGHT;
        }
        else if (_direction == LEFT_DIRECTION)
        {
            valueToSet = LEFT;
        }
        else
        {
            // Any vector that is not exactly one of the three above counts as TOP, including
            // diagonals and non-unit vectors.
            valueToSet = TOP;
        }

        animator.SetInteger(DIRECTIONAL_KEY_ID, valueToSet);
    }

    public void StartMovement()
    {
        animator.SetBool(STAND_ID, false);
        animator.SetBool(WALK_ID, true);
    }

    public void StopMovement()
    {
        animator.SetBool(WALK_ID, false);
        animator.SetBool(STAND_ID, true);
    }

    public void IsDead()
    {
        animator.SetBool(WALK_ID, false);
        animator.SetBool(STAND_ID, true);
        animator.SetBool(IS_DEAD_ID, true);
    }
}
