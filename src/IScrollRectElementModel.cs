/*
 * A scroll list element that rebinds to a new model at given x and y positions, or hides.
 */
using UnityEngine;


public interface IScrollRectElementModel<T>
{
    void InvalidateModel(T newModel, float newXPosition, float newYPosition);
    void Hide();
    float Height { get; }
    float Width { get; }
    GameObject GameObject { get; }
    T GetModel { get; }
}
