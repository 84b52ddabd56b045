/*
 * Sets an orthographic camera's size from the current screen orientation, choosing horizontalSize
 * or verticalSize. The size is applied on Awake and on every orientation change through UIRoot's
 * static event. When updateOnEnable is set, it is also applied on enable. OnDestroy removes the
 * handler so the static event no longer reaches this component.
 */
using UnityEngine;

public class CameraSizeController : MonoBehaviour
{
    [SerializeField] private float horizontalSize;
    [SerializeField] private float verticalSize;
    [SerializeField] private Camera cameraHolder;
    
    [SerializeField] private bool updateOnEnable = false;

    private void Awake()
    {
        if (cameraHolder == null)
        {
            cameraHolder = GetComponent<Camera>();
        }

        // Without a UIRoot instance no size is applied and the handler is never subscribed.
        if (UIRoot.Instance == null)
        {
            return;
        }
        SetupCamera(UIRoot.Instance.CurrentOrientation);

        UIRoot.OnChangeOrientation += SetupCamera;
    }

    private void OnEnable()
    {
        if (updateOnEnable)
        {
            if (UIRoot.Instance == null)
            {
                return;
            }
            SetupCamera(UIRoot.Instance.CurrentOrientation);
        }
    }

    private void OnDestroy()
    {
        UIRoot.OnChangeOrientation -= SetupCamera;
    }

    /// <summary>
    /// Any orientation other than Horizontal uses verticalSize.
    /// </summary>
    protected virtual void SetupCamera(Orientation _newOrientation)
    {
        cameraHolder.orthographicSize = _newOrientation == Orientation.Horizontal ? horizontalSize : verticalSize;
    }
}
