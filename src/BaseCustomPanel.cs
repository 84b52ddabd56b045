/*
 * Base panel: Close destroys this GameObject at once; CloseAll defers to ScreenController.
 */
using UnityEngine;

public class BaseCustomPanel : MonoBehaviour
{
    public virtual void Close()
    {
        DestroyImmediate(gameObject);
    }

    public virtual void CloseAll()
    {
        ScreenController.Instance.CloseAll();
    }
}
