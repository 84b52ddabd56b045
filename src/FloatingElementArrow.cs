/*
 * Marks an arrow and holds the rect that FloatPanel measures to place itself beside it.
 */
using UnityEngine;

public class FloatingElementArrow : MonoBehaviour
{
	[SerializeField] public RectTransform offsetRectTransform;
}
