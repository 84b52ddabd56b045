/*
 * Applies one of two serialized RectTransform setups, chosen by orientation, to a UI element.
 * RectTransformLayoutModel holds one setup. RectTransformLayout applies the setup matching
 * UIRoot's current orientation in Awake, again on each UIRoot.OnChangeOrientation event,
 * optionally on every enable, and unsubscribes in OnDestroy.
 */
using UnityEngine;

[System.Serializable]
public class RectTransformLayoutModel
{
    public Vector2 anhorMin;
    public Vector2 anhorMax;
    public Vector2 offsetMin;
    public Vector2 offsetMax;
    public Vector2 position;
    public Vector2 size;
    public bool setPosition = false;
}
public class RectTransformLayout : MonoBehaviour
{
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private RectTransformLayoutModel horizontalLayout;
    [SerializeField] private RectTransformLayoutModel verticalLayout;
    [SerializeField] private bool updateOnEnable;

    protected virtual void Awake()
    {
        if (rectTransform == null) rectTransform = GetComponent<RectTransform>();
        // Needs UIRoot.Instance to exist before this Awake runs. Once subscribed, the handler is
        // also called while the component is disabled.
        SetupRectTransformLayoutModel(UIRoot.Instance.CurrentOrientation);
        UIRoot.OnChangeOrientation += SetupRectTransformLayoutModel;
    }

    private void OnEnable()
    {
        if (updateOnEnable)
        {
            SetupRectTransformLayoutModel(UIRoot.Instance.CurrentOrientation);
        }
    }
    private void OnDestroy()
    {
        // Without removing the handler, the static event would keep calling into this destroyed
        // component.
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

        // Anchors are written first because offsetMin, offsetMax and sizeDelta are measured
        // relative to them.
        rectTransform.anchorMin = currentLayout.anhorMin;
        rectTransform.anchorMax = currentLayout.anhorMax;
        if(currentLayout.setPosition)
        {
            rectTransform.localPosition = currentLayout.position;
            rectTransform.sizeDelta = currentLayout.size;
        }
        else
        {
            rectTransform.offsetMin = currentLayout.offsetMin;
            rectTransform.offsetMax = currentLayout.offsetMax;
        }
    }
}
