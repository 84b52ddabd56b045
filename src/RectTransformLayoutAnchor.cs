/*
 * Does the same orientation-driven layout switching as RectTransformLayout with the shared
 * RectTransformLayoutModel, except that in position mode it writes anchoredPosition instead of
 * localPosition.
 */
using UnityEngine;

public class RectTransformLayoutAnchor : MonoBehaviour
{
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private RectTransformLayoutModel horizontalLayout;
    [SerializeField] private RectTransformLayoutModel verticalLayout;
    [SerializeField] private bool updateOnEnable;

    protected virtual void Awake()
    {
        // Falls back to this object's own RectTransform when none is assigned in the inspector.
        if (rectTransform == null) rectTransform = GetComponent<RectTransform>();
        SetupRectTransformLayoutModel(UIRoot.Instance.CurrentOrientation);
        UIRoot.OnChangeOrientation += SetupRectTransformLayoutModel;
    }

    private void OnEnable()
    {
        if (updateOnEnable)
        {
            // With updateOnEnable set, each enable reapplies the current orientation. On first
            // activation this repeats the call that Awake just made.
            SetupRectTransformLayoutModel(UIRoot.Instance.CurrentOrientation);
        }
    }
    private void OnDestroy()
    {
        UIRoot.OnChangeOrientation -= SetupRectTransformLayoutModel;
    }

    protected virtual void SetupRectTransformLayoutModel(Orientation _newOrientation)
    {
        RectTransformLayoutModel currentLayout = null;
        switch (_newOrientation)
        {
            case Orientation.Landscape:
                currentLayout = horizontalLayout;
                break;
            case Orientation.Portrait:
                currentLayout = verticalLayout;
                break;
        }

        rectTransform.anchorMin = currentLayout.anhorMin;
        rectTransform.anchorMax = currentLayout.anhorMax;
        if(currentLayout.setPosition)
        {
            // anchoredPosition places the pivot relative to the anchors' reference point, so the
            // stored position stays tied to the anchors set just above.
            rectTransform.anchoredPosition = currentLayout.position;
            rectTransform.sizeDelta = currentLayout.size;
        }
        else
        {
            rectTransform.offsetMin = currentLayout.offsetMin;
            rectTransform.offsetMax = currentLayout.offsetMax;
        }
    }
}
