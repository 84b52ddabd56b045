/*
 * Drives one reel: a vertical strip of items moved through its anchored y. The position wraps
 * within a loop whose height is the item count times 196 pixels. StartRoll lets Update speed the
 * strip toward lower y, up to maxSpeed. StopRoll, run as a coroutine, waits until the strip is at
 * least one item from the target, eases it onto that item, then starts a bounce that fades the
 * item's name in. SetCurrentElementId jumps straight to an item with no animation.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using System.Collections;
using UnityEngine.UI;

public class RollElementView : MonoBehaviour
{
    private enum RollState
    {
        Stop,
        StartRolling,
    }

    /// <summary>
    /// Negative, so rolling always moves the strip toward lower y.
    /// </summary>
    private const float ROLL_VELOCITY_PIXELS_IN_SECONDS = -60f;
    private const float ELEMENT_HEIGHT = 196f;

    [SerializeField]
    private AnimationCurve animationCurve;
    [SerializeField]
    private float maxSpeed;
    [SerializeField]
    private RectTransform rootRectTransform;
    [SerializeField]
    private List<RollItemElementView> rollItemElementsList;
    [SerializeField]
    private TextMeshProUGUI elementName;

    private int currentElementId;
    private float   rollMaxHeight;
    private RollState rollState;
    private float currentRollSpeedPixelsInSecond;

    private Vector2 positionVector = new Vector2();

    private void Awake()
    {
        positionVector = new Vector2();
        // For example, 10 items give a 1960-pixel loop, with item n at y = n * 196.
        rollMaxHeight = rollItemElementsList.Count * ELEMENT_HEIGHT;
    }

    public RollItemElementView GetItemElementByIndex(int itemIndex)
    {
        if (itemIndex < rollItemElementsList.Count)
        {
            return rollItemElementsList[itemIndex];
        }

        return null;
    }

    public void SetCurrentElementId(int _currentElement, bool isActive = false)
    {
        rollState = RollState.Stop;
        currentRollSpeedPixelsInSecond = 0;
        currentElementId = _currentElement;
        // Stops any roll and jumps to the item, so id 3 puts the strip at y 588.
        MoveRollElementToNewPosition(currentElementId * ELEMENT_HEIGHT);

        if (isActive)
        {
            elementName.color = Color.white;
            elementName.text = rollItemElementsList[currentElementId].ItemName;
        }
        else
        {
            elementName.color = new Color(1f, 1f, 1f, 0f);
            elementName.text = string.Empty;
        }
    }

    public void StartRoll()
    {
        elementName.color = new Color(1f, 1f, 1f, 0f);
        elementName.text = string.Empty;
        currentRollSpeedPixelsInSecond = 0;
        rollState = RollState.StartRolling;
    }

    public IEnumerator StopRoll(int _itemIndex)
    {
        currentElementId = _itemIndex;
        float startPosition = rootRectTransform.anchoredPosition.y;
        float endPosition = currentElementId * ELEMENT_HEIGHT;
        // Waits while the strip is within one item height of the target, so the ease always starts
        // at least one item away. Update keeps rolling the strip in the meantime.
        while(Mathf.Abs(endPosition - startPosition) < ELEMENT_HEIGHT)
        {
            startPosition = rootRectTransform.anchoredPosition.y;
            endPosition = currentElementId * ELEMENT_HEIGHT;
            yield return 0;
        }
        rollState = RollState.Stop;
        currentRollSpeedPixelsInSecond = 0;

        // A target above the current position is moved one loop lower so the ease keeps heading
        // toward lower y, and the move helper wraps the result. For example, from 400 to item 3
        // (588) on a 1960 loop, the target becomes -1372.
        if (startPosition < endPosition)
        {
            endPosition = endPosition - rollMaxHeight;
        }

        float i = 0.0f;
        float time = PublicVariables.ROLL_STOP_TIME_IN_SECONDS_FOR_ELEMENT;
        // i goes from 0 to 1 over the stop time. Mathf.Lerp clamps a last step that overshoots 1,
        // and the exact end position is set after the loop.
        float rate = 1.0f / time;
        while (i < 1.0)
        {
            i += Time.deltaTime * rate;
            float lerpValue = Mathf.Lerp(startPosition, endPosition, i);
            MoveRollElementToNewPosition(lerpValue);
            yield return 0;
        }

        MoveRollElementToNewPosition(endPosition);

        StartCoroutine(BounceAnimation(endPosition));
    }

    private IEnumerator BounceAnimation(float endPosition)
    {
        float i = 0.0f;
        float time = PublicVariables.ROLL_BOUNCE_TIME_IN_SECONDS_FOR_ELEMENT;
        float rate = 1.0f / time;
        // The bounce subtracts the curve value, times a random radius of 49 to 98 pixels, from the
        // end position, while the name's alpha rises from 0 along with i.
        float bounceRadius = Random.Range(49f, 98f);
        elementName.text = rollItemElementsList[currentElementId].ItemName;
        Color elementColor = new Color(1f, 1f, 1f, 0f);
        elementName.color = elementColor;
        while (i < 1.0)
        {
            i += Time.deltaTime * rate;
            float animValue = animationCurve.Evaluate(i);
            float lerpValue = endPosition - (animValue * bounceRadius);
            elementColor.a = i;
            elementName.color = elementColor;
            MoveRollElementToNewPosition(lerpValue);
            yield return 0;
        }
        elementColor.a = 1;
    }

    private void Update()
    {
        switch (rollState)
        {
            case RollState.Stop:
                break;
            case RollState.StartRolling:
                // Speed grows by -60 times the fixed step each frame and is added per frame, not
                // scaled by time. The cap limits the speed's magnitude to that of maxSpeed.
                currentRollSpeedPixelsInSecond += ROLL_VELOCITY_PIXELS_IN_SECONDS * Time.fixedUnscaledDeltaTime;
                if (Mathf.Abs(currentRollSpeedPixelsInSecond) >= Mathf.Abs(maxSpeed))
                {
                    currentRollSpeedPixelsInSecond = -Mathf.Abs(maxSpeed);
                }

                float newPosition = rootRectTransform.anchoredPosition.y + currentRollSpeedPixelsInSecond;
                MoveRollElementToNewPosition(newPosition);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Wraps a position into the loop. A negative value gets one loop added, and a value above the
    /// loop keeps only the remainder. On a 1960 loop, -100 becomes 1860 and 2000 becomes 40.
    /// </summary>
    private void MoveRollElementToNewPosition(float newPosition)
    {
        if(newPosition < 0)
        {
            newPosition = rollMaxHeight + newPosition;
        }

        if (newPosition > rollMaxHeight)
        {
            newPosition = newPosition % rollMaxHeight;
        }
        positionVector.Set(0, newPosition);
        rootRectTransform.anchoredPosition = positionVector;
    }
}
